using UnityEngine;

/// <summary>
/// Moves this object along the camera line by one unit per scroll notch, away on scroll up.
/// </summary>
public class TestScroll : MonoBehaviour
{
    // Start is called before the first frame update
    Camera cam;
    void Start()
    {
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {

        transform.position = Vector3.MoveTowards(transform.position, cam.transform.position, -Input.mouseScrollDelta.y);
    }
}

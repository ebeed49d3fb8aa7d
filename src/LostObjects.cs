using UnityEngine;

/// <summary>
/// Trigger volume that catches pieces falling off the stage and returns them to their parent's
/// position with motion cleared.
/// </summary>
public class LostObjects : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        other.GetComponent<Rigidbody>().velocity = Vector3.zero;
        other.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        // Assumes the entering collider has a Rigidbody and a parent; anything else throws here.
        other.transform.position = other.transform.parent.position;
    }
}

/*
 * Spins this object about its own Y axis while A or D is held, easing out once released, and keeps
 * the camera aimed at look. Its public limits, keys and speeds are also read by the drag
 * components as shared settings.
 */
using UnityEngine;

public class CameraControls : MonoBehaviour
{
    public Camera cam;
    public float cameraMoveSpeed;
    public float maxCamSpeed;
    public float speed;
    public float minDistance;
    public float maxDistance;
    public float maxX;
    public float maxY;
    public float maxZ;
    public float minY;
    public GameObject look;
    public KeyCode RotateKey = KeyCode.LeftShift;
    public KeyCode pushKey = KeyCode.LeftControl;
    private float CamSpeed;
    void Start()
    {
        Cursor.lockState = CursorLockMode.Confined;
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.A))
        {
            CamSpeed = Mathf.Clamp(CamSpeed+cameraMoveSpeed, -maxCamSpeed, maxCamSpeed);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            CamSpeed = Mathf.Clamp(CamSpeed - cameraMoveSpeed, -maxCamSpeed, maxCamSpeed);
        }
        else
        {
            // With no key held, the speed decays by a quarter each frame (1, 0.75, 0.56, and so
            // on) until it is within 0.1 of zero, where it snaps to 0.
            if (CamSpeed > 0.1f || CamSpeed < -0.1f)
            {
                CamSpeed = CamSpeed * 0.75f;
            }
            else
            {
                CamSpeed = 0;
            }
        }

        cam.transform.LookAt(look.transform.position);
        transform.Rotate(new Vector3(0, CamSpeed, 0) * Time.deltaTime);
    }

}

/*
 * Lets the player pick up a rigidbody with the mouse: a plain drag slides it across the view
 * inside a box, the rotate key or right button turns it, and the push key or scroll wheel moves it
 * along the camera line. Start copies the box, keys, speed and distance band from the scene's
 * CameraControls, so one must exist. Pressing makes the body kinematic, and OnMouseUp hands it
 * back to physics.
 */
using UnityEngine;


public class DragPhysicsObject : MonoBehaviour
{
    
    public float speed;
    public float minDistance;
    public float maxDistance;
    public KeyCode rotateKey;
    public KeyCode pushKey;
    public float rotationScaler = 1f;
    public float rotLockScaler = 0.25f;
    public float rotationSpeed = 10;

    private Vector3 mousePos;
    private Vector3 mouseDrag;
    private Vector3 rotationAxis;
    private Rigidbody rb;
    private Camera cam;
    private float maxX;
    private float minY;
    private float maxY;
    private float maxZ;
    private float mouseDelta;
    private bool dragged;

    private CameraControls camControls;

    Vector3 lastMousePos;
    Vector3 positionLastPost;

    private void Start()
    {
        rotationSpeed = 1f;
        camControls = FindObjectOfType<CameraControls>();
        maxX = camControls.maxX;
        minY = camControls.minY;
        maxY = camControls.maxY;
        maxZ = camControls.maxZ;
        rotateKey = camControls.RotateKey;
        pushKey = camControls.pushKey;
        speed = camControls.speed;
        cam = Camera.main;
        rb = GetComponent<Rigidbody>();
        minDistance = camControls.minDistance;
        maxDistance = camControls.maxDistance;
    }
    private void Update()
    {
        mouseDelta = Input.mouseScrollDelta.y;
        lastMousePos = Input.mousePosition;
        if ((Input.GetKeyUp(rotateKey) || Input.GetKeyUp(pushKey)) && dragged)
        {
            // Letting go of rotate or push hands the dragged piece back to physics even while the
            // button is still held.
            OnMouseUp();
        }
        // OnMouseDrag sets dragged and this line clears it each frame, so the key-release check
        // above only acts during a reported drag.
        dragged = false;
    }
    private Vector3 getMousePos()
    {
        return Camera.main.WorldToScreenPoint(this.transform.position);
    }

    private void OnMouseDown()
    {
        rb.isKinematic = true;
        // Offset of the cursor from the object's screen point; its z is minus the object's screen
        // depth, so subtracting it from the cursor later restores both the grab offset and that
        // depth.
        mousePos = Input.mousePosition - getMousePos();
    }

    private void OnMouseDrag()
    {
        dragged = true;

        if (Input.GetKey(rotateKey) || Input.GetKey(KeyCode.Mouse1))
        {
            rotationAxis = Input.mousePosition - lastMousePos;

            float xDist = Vector3.Magnitude(new Vector3(rotationAxis.x,0,0));
            float yDist = Vector3.Magnitude(new Vector3(0, rotationAxis.y, 0));

            // Only the dominant axis of cursor motion is scaled by rotationScaler; vertical motion
            // pitches and horizontal motion yaws, in world space. A move of (10, 2) pixels gives
            // Euler (2, 10 × rotationScaler, 0) times the frame factor.
            if (xDist > yDist)
            {
                transform.Rotate(new Vector3(rotationAxis.y, (rotationAxis.x * rotationScaler), 0) * (Time.deltaTime * rotationSpeed), Space.World);
            }
            else if (yDist > xDist)
            {
                transform.Rotate(new Vector3((rotationAxis.y * rotationScaler), (rotationAxis.x), 0) * (Time.deltaTime * rotationSpeed), Space.World);
            }
            else
            {
                transform.Rotate(new Vector3(rotationAxis.y, (rotationAxis.x), 0) * (Time.deltaTime * rotationSpeed), Space.World);
            }
            
            lastMousePos = Input.mousePosition;
            mousePos = Input.mousePosition - getMousePos();
            
        }
        else if (Input.GetKey(pushKey) || mouseDelta != 0)
        {
            float move = -(Input.mousePosition.y - lastMousePos.y)*(Time.deltaTime*speed);
            if (mouseDelta != 0)
            {
                // Scroll replaces the key motion with one unit per notch; scrolling up gives a
                // negative move.
                move = -(mouseDelta);
            }
            // A positive move steps toward the camera and a negative one steps away. The step is
            // kept only if the new distance stays above minDistance when approaching or below
            // maxDistance when retreating.
            Vector3 newPos = Vector3.MoveTowards(transform.position, cam.transform.position, move);

            if (move > 0 && Vector3.Distance(newPos, cam.transform.position)>minDistance)
            {
                transform.position = newPos;
            }
            else if (move < 0 && Vector3.Distance(newPos, cam.transform.position) < maxDistance)
            {
                transform.position = newPos;
            }
            mousePos = Input.mousePosition - getMousePos();

        }  
        else
        {
            rb.isKinematic = true;
            mouseDrag.x = Mathf.Clamp(cam.ScreenToWorldPoint(Input.mousePosition - mousePos).x, -maxX, maxX);
            mouseDrag.y = Mathf.Clamp(cam.ScreenToWorldPoint(Input.mousePosition - mousePos).y, minY, maxY);
            mouseDrag.z = Mathf.Clamp(cam.ScreenToWorldPoint(Input.mousePosition - mousePos).z, -maxZ, maxZ);
            transform.position = mouseDrag;
        }
      
    }

    

    private void OnMouseUp()
    {
        rb.isKinematic = false;
    }
}

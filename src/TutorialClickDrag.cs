/*
 * Same mouse handling as DragPhysicsObject, but each mode is gated by the tutorial stage. Rotation
 * works only at stages 2 and 5, and pushing or scrolling only at 3, 4 and 5; at other stages those
 * inputs fall through to a plain drag. Start needs both a CameraControls and a Tutorial in the
 * scene.
 */
using UnityEngine;

public class TutorialClickDrag : MonoBehaviour
{

    public float speed;
    public float minDistance;
    public float maxDistance;
    private int stage;
    private float maxX;
    private float minY;
    private float maxY;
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
        // Read only here, so a piece keeps the stage that was current when it started.
        stage = FindObjectOfType<Tutorial>().difficulty;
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
            // Releasing rotate or push hands the dragged piece back to physics.
            OnMouseUp();
        }
        // Cleared every frame after the release check, so that check only acts in a frame where
        // OnMouseDrag reported a drag.
        dragged = false;
    }
    private Vector3 getMousePos()
    {
        return Camera.main.WorldToScreenPoint(this.transform.position);
    }

    private void OnMouseDown()
    {
        rb.isKinematic = true;
        // Cursor offset from the object's screen point; its z is the negative screen depth, so the
        // plain drag keeps that depth and the grab offset.
        mousePos = Input.mousePosition - getMousePos();
    }

    private void OnMouseDrag()
    {
        dragged = true;

        // For example, holding the rotate key at stage 1 fails this test, and the piece is simply
        // dragged.
        if ((Input.GetKey(rotateKey) || Input.GetKey(KeyCode.Mouse1)) && (stage == 2 || stage == 5))
        {
            rotationAxis = Input.mousePosition - lastMousePos;

            float xDist = Vector3.Magnitude(new Vector3(rotationAxis.x, 0, 0));
            float yDist = Vector3.Magnitude(new Vector3(0, rotationAxis.y, 0));

            // Scales only the dominant axis by rotationScaler: a move of (2, 10) pixels gives
            // Euler (10 × rotationScaler, 2, 0) times Time.deltaTime × rotationSpeed, applied in
            // world space.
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
        else if ((Input.GetKey(pushKey) || mouseDelta != 0) && (stage == 3 || stage == 4 || stage == 5))
        {
            float move = -(Input.mousePosition.y - lastMousePos.y) * (Time.deltaTime * speed);
            if (mouseDelta != 0)
            {
                // Scroll replaces the key motion with one unit per notch; scrolling up moves the
                // piece away.
                move = -(mouseDelta);
            }
            Vector3 newPos = Vector3.MoveTowards(transform.position, cam.transform.position, move);

            // Moves are kept only while the distance to the camera stays above minDistance when
            // approaching or below maxDistance when retreating.
            if (move > 0 && Vector3.Distance(newPos, cam.transform.position) > minDistance)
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

using UnityEngine;

/// <summary>
/// Holding Space freezes all rigidbodies; the timer drains while frozen and refills at 1/difficulty
/// per second, up to pauseTimer, otherwise.
/// </summary>
public class PauseTime : MonoBehaviour
{
    [SerializeField] private float pauseTimer = 5f;
    public float difficulty;
    private float timer;
    public bool toggle;
    // Start is called before the first frame update
    void Start()
    {
        timer = pauseTimer;
    }

    // Update is called once per frame
    void Update()
    {

        if (toggle)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            // A difficulty of zero makes this divide by zero.
            timer = Mathf.Min(timer + Time.deltaTime/difficulty, pauseTimer);
        }

        if (timer < 0)
        {
            // Once the timer runs out physics is forced back on every frame until Space is
            // released.
            StopMovement(false);
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Called with the new toggle value, so press pauses and release resumes.
            StopMovement(!toggle);
            toggle = !toggle;
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            StopMovement(!toggle);
            toggle = !toggle;
        }


    }

    public void StopMovement(bool pause)
    {
        Rigidbody[] allRigidbodies = FindObjectsOfType<Rigidbody>();

        foreach (Rigidbody rb in allRigidbodies)
        {
            rb.isKinematic = pause;
        }
    }
}

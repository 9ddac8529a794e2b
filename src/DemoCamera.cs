/*
 * Moves its object along a local direction every frame, then hands off to the next camera in a
 * chain. After the set time it deactivates itself, activates the next camera and snaps back to its
 * start position, so a loop of cameras replays the same paths.
 */
using UnityEngine;

public class DemoCamera : MonoBehaviour
{
    [Tooltip("Camera to activate after this one")]
    public DemoCamera nextCamera;

    [Tooltip("Local space motion direction")]
    public Vector3 motionDir = Vector3.forward;
    [Tooltip("Speed the camera should move at in units per second")]
    public float speed = 1.0f;
    [Tooltip("Time this camera should be active before moving to the next")]
    public float time = 5.0f;

    private Vector3 startPos;

    private float timer;

    // Use this for initialization
    void Start()
    {
        timer = 0;
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // With no nextCamera, the timer keeps growing and the object keeps moving.
        timer += Time.deltaTime;
        transform.Translate(motionDir * speed * Time.deltaTime, Space.Self);
        if (timer > time && nextCamera != null)
        {
            gameObject.SetActive(false);
            nextCamera.gameObject.SetActive(true);

            // This runs after deactivation, so the object is back at startPos when it is next
            // activated.
            timer = 0;
            transform.position = startPos;
        }
    }
}

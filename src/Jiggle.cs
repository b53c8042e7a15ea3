/*
 * Makes an object trail its parent with springy motion. Each frame, the drift of the last position
 * from the starting offset pulls the velocity back by accByDistance. The velocity is then damped
 * by velocityLose per second and integrated into a new position. That position is kept within
 * maxDistance of the parent, and velocity is zeroed whenever the limit is hit.
 */
using UnityEngine;

public class Jiggle : MonoBehaviour
{
    public Transform parent;
    Vector3 startRelativePosition;
    Vector3 offset;
    public float maxDistance;
    public float accByDistance;
    [Range(0,1)]
    public float velocityLose;
    Vector3 velocity;
    Vector3 relativePosition;
    Vector3 lastFramePosition;
    Vector3 targetPosition;

    // Start is called before the first frame update
    void Start()
    {
        lastFramePosition = transform.position;
        startRelativePosition = transform.position - parent.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Uses last frame's world position, so parent motion shows up as offset and drives the
        // spring.
        relativePosition = lastFramePosition - parent.position;
        offset = relativePosition - startRelativePosition;
        velocity += -offset * accByDistance ;
        // With velocityLose 0.5 and 0.02 seconds per frame, 99% of the velocity is kept each
        // frame.
        velocity *= (1-velocityLose * Time.deltaTime);
        targetPosition = lastFramePosition + velocity * Time.deltaTime;
        if ((targetPosition - parent.position).magnitude > maxDistance)
        { 
            // Pulls the point back onto the sphere, so with maxDistance 1 a point 2 units out
            // moves to 1 unit along the same line.
            targetPosition = parent.position + (targetPosition - parent.position).normalized * maxDistance;
            velocity = Vector3.zero;
        }
        transform.position = targetPosition;
        lastFramePosition = transform.position;
    }
}

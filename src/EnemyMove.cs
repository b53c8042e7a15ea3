/*
 * Makes an enemy wander: it moves in a random horizontal direction for a random time between min
 * and max, then stands still for stopTime, and repeats. Velocity is eased toward the target at acc
 * per second, and the current vertical velocity is kept.
 */
using UnityEngine;

public class EnemyMove : MonoBehaviour
{
    public float moveSpeed;
    public float moveMinTime;
    public float moveMaxTime;
    public float stopTime;
    public float acc;
    float moveTimer;
    Vector3 moveDirection;

    Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        RandomDirection();
        moveTimer = Random.Range(moveMinTime, moveMaxTime);
    }

    // Update is called once per frame
    void Update()
    {
        if (moveTimer > 0)
        {
            moveTimer -= Time.deltaTime;
            if (moveTimer <= 0)
            {
                // A zero direction means the enemy is stopped, so the stop ends with a new
                // direction. Otherwise the enemy begins a stop.
                if (moveDirection == Vector3.zero)
                {
                    moveTimer = Random.Range(moveMinTime, moveMaxTime);
                    RandomDirection();
                }
                else
                {
                    moveDirection = Vector3.zero;
                    moveTimer = stopTime;
                }
            }
        }
        // The target includes the current vertical speed, so only horizontal motion is steered.
        rb.velocity = Vector3.MoveTowards(rb.velocity, moveDirection * moveSpeed + Vector3.up * rb.velocity.y, acc * Time.deltaTime);

    }

    void RandomDirection()
    {
        moveDirection = Random.insideUnitSphere;
        // If the random point falls on the vertical axis, the result is zero, which Update treats
        // as a stop.
        moveDirection.y = 0;
        moveDirection.Normalize();
    }
}

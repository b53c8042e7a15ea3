/*
 * Keeps a ball either locked to the player's ball point as a kinematic body or flying as a physics
 * body whose horizontal speed is eased back into the game manager's min–max range. Shoot releases
 * the ball and launches it with an upward kick, and StartFollowPlayer hands it back to the player.
 * Start reads layer masks from the game manager, so that instance must already exist on the first
 * frame. On contact the ball damages enemies, spawns a hit effect on walls or ground, and costs
 * the player health on the back wall.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class Ball : MonoBehaviour
{
    public GameObject hitWallParticle;
    bool FollowPlayer;
    Rigidbody rb;
    Vector3 velocity;
    LayerMask enemyLayer;
    LayerMask wallLayer;
    LayerMask GroundLayer;
    LayerMask backWallLayer;
    /// <summary>
    /// Post-shot cooldown in seconds. Update counts it down to exactly zero, and Shoot only acts at
    /// zero.
    /// </summary>
    [HideInInspector]
    public float waveBouceTimer;

    public void StartFollowPlayer()
    {
        FollowPlayer = true;
    }
    public void Shoot(Vector3 direction, float speed)
    {
        // MoveTowards lands exactly on zero, so this equality works and blocks repeat hits for 0.2
        // seconds.
        if (waveBouceTimer == 0)
        {

            FollowPlayer = false;
            rb.isKinematic = false;
            rb.velocity = direction * speed;
            // Adds 9 units per second upward on top of the requested speed, so every shot lofts.
            rb.velocity += Vector3.up * 9;
            waveBouceTimer = 0.2f;
            Debug.Log("HitBall!");

        }
    }
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        enemyLayer = GameManager.Instance.LayerManager.Enemylayer;
        wallLayer = GameManager.Instance.LayerManager.WallLayer;
        GroundLayer = GameManager.Instance.LayerManager.GroundLayer;
        backWallLayer = GameManager.Instance.LayerManager.BackWallLayer;
    }

    // Update is called once per frame
    void Update()
    {
        if (waveBouceTimer > 0)
        {
            waveBouceTimer = Mathf.MoveTowards(waveBouceTimer, 0, Time.deltaTime);
        }
        if (FollowPlayer)
        {
            // The ball is made kinematic with no velocity so physics does not fight the position
            // copy each frame.
            rb.velocity = Vector3.zero;
            if (!rb.isKinematic)
            {
                rb.isKinematic = true;
            }
            transform.position = GameManager.Instance.Player.BallPoint.position;
        }
        else
        {
            // Speed limits apply only in the horizontal plane. The vertical part is restored
            // afterwards, so gravity acts freely.
            velocity = rb.velocity;
            velocity.y = 0;
            // A small z is multiplied by five, so 0.4 becomes 2. A z of exactly 0 stays 0.
            if (Mathf.Abs(velocity.z) < 1)
            {
                velocity.z *= 5;
            }
            if (velocity.magnitude > GameManager.Instance.ballMaxSpeed)
            {
                // The speed is eased, not clamped. With max 20 and acc 40, a ball at 25 loses 2
                // per frame at 0.05 seconds per frame.
                velocity = Vector3.MoveTowards(velocity, velocity.normalized * GameManager.Instance.ballMaxSpeed, GameManager.Instance.ballAcc * Time.deltaTime);
            }
            else if (velocity.magnitude < GameManager.Instance.ballMinSpeed)
            {
                // A zero velocity normalizes to zero, so a ball that has stopped stays stopped.
                velocity = Vector3.MoveTowards(velocity, velocity.normalized * GameManager.Instance.ballMinSpeed, GameManager.Instance.ballAcc * Time.deltaTime);
            }
            velocity.y = rb.velocity.y;
            rb.velocity = velocity;
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        if ((enemyLayer & (1 << collision.gameObject.layer)) != 0)
        {
            // Assumes every object on an enemy layer carries an Enemy component.
            collision.gameObject.GetComponent<Enemy>().Damage(10);
        }
        // The union is unchanged only when the layer's bit is already in the wall or ground mask,
        // so this is a membership test.
        if ((wallLayer | GroundLayer) == (wallLayer | GroundLayer | (1 << collision.gameObject.layer)))
        {
            Instantiate(hitWallParticle, transform.position, transform.rotation);
        }
        if ((backWallLayer & (1 << collision.gameObject.layer)) != 0)
        {
            GameManager.Instance.Damage(1);
        }
    }
}

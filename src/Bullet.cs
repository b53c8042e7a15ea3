/*
 * Moves a projectile at a fixed speed along whatever direction physics gives it, keeps it facing
 * its motion, and lets it be reflected. Init flattens the direction to horizontal and sets speed,
 * damage and whether the bullet hurts the player. TurnBack reverses the z direction, speeds the
 * bullet up and moves it to the BackedBullet layer, after which it damages enemies. A bullet
 * survives one wall bounce and is destroyed with a particle on the second bounce, on hitting an
 * enemy while not hurting the player, or when a reflected bullet moves toward negative z.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class Bullet : MonoBehaviour
{

    Rigidbody rb;
    int damage;
    float speed;
    public float maxSpeed;
    private Vector3 direction;
    public GameObject deadParticle;
    [HideInInspector]
    public bool backed;
    bool bounced;
    bool hurtPlayer = true;
    bool firstFrame;

    private void Awake()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
    }
    // Update is called once per frame
    void Update()
    {

        // Rescaling every frame holds the magnitude at speed after bounces. A zero velocity stays
        // zero.
        rb.velocity = speed * rb.velocity.normalized;
        transform.rotation = Quaternion.LookRotation(rb.velocity.normalized, Vector3.up);
        if (backed)
        {
            if (rb.velocity.z < 0 && backed)
            {
                DestroyBullet();
            }
        }
       

    }
    public void Init(bool _hurtPlayer, Vector3 _direction, float _speed, int _damage)
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        direction = _direction;
        direction.y = 0;
        direction.Normalize();
        hurtPlayer = _hurtPlayer;
        speed = _speed;
        damage = _damage;
        // A bullet spawned harmless to the player counts as already reflected. TurnBack then skips
        // the flip, and the negative-z check applies at once.
        backed = !_hurtPlayer;
        rb.velocity = direction * speed;
    }

    public void TurnBack(Vector3 moveDirection,bool _back)
    {
        if (!backed)
        {
            hurtPlayer = false;
            // z is negated, then 8% of moveDirection is blended in. For example, (0,0,-1) with
            // move (1,0,0) becomes (0.08,0,0.92), which normalizes to about (0.087,0,0.996).
            direction.z = -direction.z;
            direction = 0.08f * moveDirection + 0.92f * direction;
            direction = direction.normalized;
            // Speed triples but is capped, so 10 becomes 25 when maxSpeed is 25.
            speed = Mathf.Clamp(speed * 3, 0, maxSpeed);
            // Adds one z-scale, which doubles the bullet's local length.
            transform.localScale = transform.localScale + Vector3.forward * 1 * transform.localScale.z;
            gameObject.layer = LayerMask.NameToLayer("BackedBullet");
            rb.velocity = direction * speed;
            backed = true;
        }
        // When _back is false the bullet is destroyed, whether or not it was just reflected.
        if (!_back)
        {
            DestroyBullet();
            return;
        }


    }

    private void OnCollisionEnter(Collision other)
    {
        // Membership test against the wall and back-wall masks. The first contact only marks the
        // bounce.
        if ((GameManager.Instance.LayerManager.WallLayer | (GameManager.Instance.LayerManager.BackWallLayer)) == (GameManager.Instance.LayerManager.WallLayer | (GameManager.Instance.LayerManager.BackWallLayer) | (1 << other.gameObject.layer)))
        {
            if (bounced)
            {
                DestroyBullet();
                return;
            }
            else
            {
                bounced = true;
            }
        }
        else if (!hurtPlayer)
        {
            // Only bullets that no longer hurt the player damage enemies, using the damage given
            // to Init.
            if ((GameManager.Instance.LayerManager.Enemylayer & (1 << other.gameObject.layer)) != 0)
            {
                other.gameObject.GetComponent<Enemy>().Damage(damage);
                DestroyBullet();
            }
        }
    }

    void DestroyBullet()
    {
        Instantiate(deadParticle, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}

/*
 * Tracks an enemy's health, registers the enemy with the level info at Start, and flashes an
 * emissive colour when the enemy is hit. Damage sets the flash to full and subtracts health, and
 * Update fades the flash back toward black at hitCoolSpeed per second. At zero health the enemy
 * reports the kill, adds score, starts the stop-time count, shakes the camera and spawns a death
 * effect. It then destroys itself 0.04 seconds later.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Enemy : MonoBehaviour
{
    [SerializeField]
    GameObject deadParticle;
    [SerializeField]
    GameObject damageParticle;
    [SerializeField]
    Renderer renderer;
    [SerializeField]
    int materialIndex;
    Material mat;
    [SerializeField]
    string emiName;
    [SerializeField]
    Color emiColor;
    [SerializeField]
    float emiIntensity;
    [SerializeField]
    float hitCoolSpeed;
    float hit;
    public int health = 10;
    public int score = 10;
    bool dead;
    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance.LevelInfo.AddEnemy();
        // Selects which material's emission is driven. Because hit starts at 0, the colour begins
        // black.
        mat = renderer.materials[materialIndex];
        mat.SetColor(emiName, Color.Lerp(Color.black, emiColor * emiIntensity, hit));
    }

    // Update is called once per frame
    void Update()
    {
        if (hit > 0)
        {
            hit = Mathf.MoveTowards(hit, 0, hitCoolSpeed * Time.deltaTime);
            mat.SetColor(emiName, Color.Lerp(Color.black, emiColor * emiIntensity, hit));
        }
    }

    public void Damage(int damage)
    {
        // The dead flag ignores hits during the destroy delay, so each kill is counted and scored
        // once.
        if (!dead)
        {
            hit = 1;
            // With the default health of 10, a single 10-damage ball hit kills the enemy.
            health -= damage;
            if (health <= 0)
            {
                dead = true;
                GameManager.Instance.LevelInfo.KillOneEnemy();
                GameManager.Instance.AddScore(score);
                GameManager.Instance.TimeManager.StartCountStopTime();
                ProCamera2DShake.Instance.Shake("HitShake");
                Instantiate(deadParticle, transform.position + Vector3.up * 0.5f, transform.rotation);
                Invoke("DestroyBody",0.04f);
            }
            else
            {
                Instantiate(damageParticle, transform.position + Vector3.up * 0.5f, transform.rotation);
            }
        }
    }

    void DestroyBody()
    {
        Destroy(gameObject);
    }
}

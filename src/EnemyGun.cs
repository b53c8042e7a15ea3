/*
 * Fires bursts: after a random wait between the min and max charge times, the gun loads maxCharge
 * volleys and fires one every shootTime until they run out. Each volley spawns a bullet at every
 * muzzle and sets it to hurt the player. Because shootTimer is not counted down between bursts,
 * only the first burst fires at once, and every later volley waits shootTime.
 */
using UnityEngine;

public class EnemyGun : MonoBehaviour
{
    public int maxCharge;
    public float minChargeTime;
    public float maxChargeTime;
    public float shootTime;
    public Transform[] muzzle;
    public Bullet bullet;
    public int bulletDamage;
    public float bulletSpeed;
    int charge;
    float shootTimer;
    float chargeTimer;
    // Start is called before the first frame update
    void Start()
    {
        charge = 0;
        chargeTimer = Random.Range(minChargeTime, maxChargeTime);

    }

    // Update is called once per frame
    void Update()
    {
        if (charge > 0)
        {
            if (shootTimer > 0)
            {
                shootTimer = Mathf.MoveTowards(shootTimer, 0, Time.deltaTime);
            }
            else
            {
                // Fires only while the gun is below a height of 0.4 and the game is in the playing
                // state. Otherwise the charge is kept and retried next frame.
                if (transform.position.y < 0.4f&& GameManager.Instance.GameState == gameStates.playering)
                {
                    Shoot();
                    charge--;
                    shootTimer = shootTime;
                }
            }
        }
        else
        {
            chargeTimer = Mathf.MoveTowards(chargeTimer, 0, Time.deltaTime);
            // MoveTowards reaches zero exactly, so this equality triggers the reload.
            if (chargeTimer == 0)
            {
                charge = maxCharge;
                chargeTimer = Random.Range(minChargeTime, maxChargeTime);
            }
        }
    }

    void Shoot()
    {
        for (int i = 0; i < muzzle.Length; i++)
        {
            Bullet b = Instantiate(bullet, muzzle[i].position, muzzle[i].rotation);
            b.Init(true, muzzle[i].forward, bulletSpeed, bulletDamage);
        }
    }
}

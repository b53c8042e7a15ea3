/*
 * Moves the player's rigidbody from mouse movement each frame and swings a racket on left click. A
 * swing opens a short window during which Waving checks a sphere around the player every frame,
 * sending balls away into the +z half or, when charged and a GameManager flag allows it, turning
 * bullets back. Each hit starts a TimeManager hit-stop, shakes the camera and spawns a particle.
 * Bullet contact calls GameManager.Damage(1) unless a swing window is open.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Player : MonoBehaviour
{
    [SerializeField] Transform ballPoint;
    [SerializeField] Animator racketAnimator;
    [SerializeField] TrailRenderer racketTrail;
    [SerializeField] GameObject waveHitParticle;
    [SerializeField] GameObject deadParticle;
    [SerializeField] GameObject readyParticle;
    [SerializeField] ParticleSystem chargeParticle;
    [SerializeField] AudioSource waveAudioSource;
    [SerializeField] AudioClip[] waveClips;
    Rigidbody rb;
    Vector2 axisInput;
    /// <summary>
    /// Length in seconds of the swing window, during which the racket checks for hits and bullet
    /// contact causes no damage.
    /// </summary>
    const float collisionTime = 0.2f;
    float collisionTimer;
    Vector3 targetDirection;
    Vector3 targetPosition;
    Collider[] col;
    Ball ballTemp;
    Bullet bulletTemp;
    float lr;//LeftRightValue
    float attackTimer;
    LayerMask racketCheckLayer;
    float chargePowerTimer;
    bool charged = true;

    public Transform BallPoint { get { return ballPoint; } }
    public void SetTargetPosition(Vector3 pos){ targetPosition = pos; }

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        targetPosition = transform.position;
        col = new Collider[5];
        chargePowerTimer = GameManager.Instance.chargePowerTime;
    }

    void Update()
    {
        UpdateInput();
        UpdateLR();
        if(attackTimer > 0){
            attackTimer = Mathf.MoveTowards(attackTimer, 0, Time.deltaTime);
        }
        // Horizontal velocity is the scaled mouse rate times speed and sensitivity, while the
        // current vertical velocity is kept so gravity still acts.
        rb.velocity = (Vector3.right * axisInput.x + Vector3.forward * axisInput.y) * (GameManager.Instance.speed * GameManager.Instance.SettingManager.Senstivity) + Vector3.up * rb.velocity.y;
        // A swing starts only when no window is open and the cooldown of 1/attackSpeed seconds has
        // run out, e.g. 0.5 s at attackSpeed 2.
        if(Input.GetMouseButtonDown(0) && collisionTimer == 0 && attackTimer == 0){
            attackTimer = 1 / GameManager.Instance.attackSpeed;
            StartWave();
        }
        if(collisionTimer > 0){
            // Clamping lands the timer exactly on 0, which the equality checks here and in the
            // click test rely on.
            collisionTimer = Mathf.Clamp(collisionTimer - Time.deltaTime, 0, collisionTime);
            Waving();
            if(collisionTimer == 0){
                racketTrail.Clear();
                racketTrail.enabled = false;
            }
        }
    }

    void UpdateInput(){
        axisInput.x = Input.GetAxis("Mouse X");
        axisInput.y = Input.GetAxis("Mouse Y");
        if(Time.deltaTime != 0){
            // Dividing the per-frame mouse delta by deltaTime and multiplying by 0.02 gives a rate
            // scaled to a 50 fps frame, e.g. a delta of 0.1 over 0.01 s gives 0.2. This is skipped
            // when deltaTime is 0, as under a zero timeScale, to avoid dividing by zero.
            axisInput = (axisInput / Time.deltaTime) * 0.02f;
        }
    }

    void StartWave(){
        racketAnimator.SetTrigger("Wave");       
        collisionTimer = collisionTime;
        racketTrail.Clear();
        racketTrail.enabled = true; 
        // waveClips must hold at least one clip, since the int overload of Random.Range excludes
        // its upper bound.
        waveAudioSource.clip = waveClips[Random.Range(0, waveClips.Length)];
        waveAudioSource.Play();
    }

    void Waving(){
        if(charged && (GameManager.Instance.canBackBullet || GameManager.Instance.canDestroyBullet)){
            // Bullets are searched for only while charged and with at least one bullet ability on;
            // otherwise only balls are found.
            racketCheckLayer = GameManager.Instance.LayerManager.BallLayer | GameManager.Instance.LayerManager.BulletLayer;
        }else{
            racketCheckLayer = GameManager.Instance.LayerManager.BallLayer;
        }
        col = Physics.OverlapSphere(transform.position, GameManager.Instance.racketSize, racketCheckLayer);
        for(int i = 0; i < col.Length; i++){
            if(charged && (GameManager.Instance.canBackBullet || GameManager.Instance.canDestroyBullet)){
                // OR-ing the object's layer bit into BulletLayer leaves the mask unchanged only if
                // that bit was already in it.
                if(GameManager.Instance.LayerManager.BulletLayer == (GameManager.Instance.LayerManager.BulletLayer | (1 << col[i].gameObject.layer))){
                    BackBullet(col[i].GetComponent<Bullet>());
                    continue;
                }
            }
            // Any collider not handled as a bullet is expected to carry a Ball component.
            ballTemp = col[i].GetComponent<Ball>();
            if(ballTemp.waveBouceTimer == 0){
                // The shot direction is the player-to-ball offset plus half the player's velocity,
                // flattened, with z made non-negative. For example, offset (1,0,-2) and velocity
                // (2,0,0) give (2,0,-2), then (2,0,2), which normalises to about (0.71,0,0.71).
                targetDirection = col[i].transform.position - transform.position;
                targetDirection += 0.5f * rb.velocity;
                targetDirection.y = 0;
                if(targetDirection.z < 0){
                    targetDirection.z = -targetDirection.z;
                }
                targetDirection = targetDirection.normalized;
                ballTemp.Shoot(targetDirection, GameManager.Instance.ballShootSpeed);
                GameManager.Instance.TimeManager.StartCountStopTime();
                ProCamera2DShake.Instance.Shake("HitShake");
                Instantiate(waveHitParticle, col[i].transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero));
            }
        }
    }

    void UpdateLR(){
        // lr eases towards 0 when moving right and towards 1 otherwise, including standing still,
        // at 5 per second, so a full switch takes 0.2 s.
        if(rb.velocity.x > 0){
            lr = Mathf.MoveTowards(lr, 0f, 5 * Time.deltaTime);
        }else{
            lr = Mathf.MoveTowards(lr, 1f, 5 * Time.deltaTime);
        }
        racketAnimator.SetFloat("LR", lr);
    }

    public void Dead(){
        Instantiate(deadParticle, transform.position + Vector3.up * 0.5f, transform.rotation);
        gameObject.SetActive(false);
    }

    public void OnCollisionEnter(Collision collision){
        if(GameManager.Instance.LayerManager.BulletLayer == (GameManager.Instance.LayerManager.BulletLayer | (1 << collision.gameObject.layer))){
            // Contact while a swing window is open causes no damage.
            if(!(collisionTimer > 0)){
                GameManager.Instance.Damage(1);
            }
        }
    }

    void BackBullet(Bullet bullet){
        // A bullet already marked backed is skipped, so overlapping it on later frames of the same
        // swing does nothing.
        if(!bullet.backed){
            // The return direction is the player's velocity with z made non-negative and is not
            // normalised. Standing still gives a zero vector.
            targetDirection = rb.velocity;
            if(targetDirection.z < 0){
                targetDirection.z = -targetDirection.z;
            }
            bullet.TurnBack(targetDirection, GameManager.Instance.canBackBullet);
            GameManager.Instance.TimeManager.StartCountStopTime();
            ProCamera2DShake.Instance.Shake("HitShake");
            Instantiate(waveHitParticle, bullet.transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero));
        }
    }
}

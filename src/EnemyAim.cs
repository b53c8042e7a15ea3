using UnityEngine;

public class EnemyAim : MonoBehaviour
{
    public bool randomAimOrNot;
    public float AimSpeed;
    // Start is called before the first frame update
    void Start()
    {
        // When random aim is on, about half the enemies switch aiming off and keep their spawn
        // rotation.
        if (randomAimOrNot && Random.Range(0, 100) > 50)
        {
            enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.Player != null)
        {
            // Turns at most AimSpeed degrees per second toward the player.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation((GameManager.Instance.Player.transform.position - transform.position).normalized, Vector3.up), AimSpeed * Time.deltaTime);
        }
    }
}

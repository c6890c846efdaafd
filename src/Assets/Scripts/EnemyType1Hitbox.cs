/*
 * Handles the player touching a stompable enemy. Contact from above bounces the player and counts
 * a hit, and once hits exceed lives the enemy is destroyed with dust. Any other contact kills the
 * player.
 */
using UnityEngine;

public class EnemyType1Hitbox : MonoBehaviour
{
    public GameObject death_dust;
    public int lives;
    private float height;
    private int hits = 0;

    void Start()
    {
        height = GetComponent<BoxCollider2D>().size.y / 2;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player") {
            // Counts as from above when the player's center is more than half this collider's
            // height higher than this enemy's center.
            bool from_above = col.transform.position.y - transform.position.y > height;
            if (from_above)
            {
                Rigidbody2D rb = col.gameObject.GetComponent<Rigidbody2D>();
                PlayerController p = col.gameObject.GetComponent<PlayerController>();
                Vector2 vel = rb.velocity;
                // The second stomp (hits still 1) doubles the bounce; for example, jump_speed 10
                // gives 10, then 20, then 10.
                vel.y = p.jump_speed * (hits == 1 ? 2 : 1);
                // Clearing trick_played and setting head lets the player's flip trick register
                // again during the bounce.
                p.head = true;
                p.trick_played = false;
                rb.velocity = vel;
                rb.angularVelocity = 370 * Random.Range(-1f, 1f);
                hits += 1;
                if (hits > lives)
                {
                    Destroy(transform.gameObject);
                    Instantiate(death_dust, transform.position, Quaternion.identity);
                }
                p.kill_sound.Play();
                // Kicks the shake rig downward; CameraShakeController springs it back.
                p.shake_controller.transform.localPosition = new Vector2(0, -0.4f);
            } else
            {
                col.gameObject.GetComponent<PlayerController>().die();
            }
        }
    }
}

/*
 * Dies on player contact from any side: it destroys itself, plays the player's kill sound, spawns
 * dust and kicks the camera shake 0.2 units down.
 */
using UnityEngine;

public class EnemyType2Hitbox : MonoBehaviour
{
    public GameObject death_dust;

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag != "Player")
            return;
        PlayerController p = col.gameObject.GetComponent<PlayerController>();
        Destroy(transform.gameObject);
        p.kill_sound.Play();
        Instantiate(death_dust, transform.position, Quaternion.identity);
        p.shake_controller.transform.localPosition = new Vector2(0, -0.2f);
    }
}

/*
 * Keeps progress in statics: last is one past the highest checkpoint number reached, and pos is
 * the respawn point. Checkpoints numbered below last start red. The player's first touch saves and
 * reddens one.
 */
using UnityEngine;

public class CheckpointController : MonoBehaviour
{
    public static int last;
    public static Vector2 pos;
    public int number;
    public bool active;
    public AudioSource save_sound;
    private SpriteRenderer spr;

    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
        active = last > number;
        spr.color = active ? Color.red : Color.white;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player" && !active)
        {
            // Touching an earlier checkpoint only recolors it and keeps the later save.
            if (last <= number)
            {
                pos = transform.position;
                last = number + 1;
            }
            if (!active)
            {
                spr.color = Color.red;
                save_sound.Play();
                active = true;
            }
        }
    }
}

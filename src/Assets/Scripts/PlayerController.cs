/*
 * Drives the player. Update tracks the peak height, handles jumps, detects a flip trick and kills
 * below y -50. FixedUpdate sets horizontal velocity and gravity scale. Landing resets the jump
 * state. Enemy hitboxes read jump_speed and the sounds and set head and trick_played.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    public float move_speed;
    public float jump_speed;
    /// <summary>
    /// grav[0] applies while rising with up held or after a head jump, grav[1] while falling, and
    /// grav[2] while rising otherwise.
    /// </summary>
    public float[] grav;
    public int jumps_count;
    public int trick_states = 3;
    private Rigidbody2D rb;
    private int jumps = 0;
    private float jump_time;
    private bool jump_time_set = false;
    /// <summary>
    /// head marks an airborne stretch started by the vertical axis or a stomp. It allows the trick
    /// and keeps grav[0] while rising.
    /// </summary>
    public bool head = false;
    private bool pressed = false;
    public AudioSource jump_sound;
    public AudioSource trick_sound;
    public AudioSource kill_sound;
    public AudioSource land_sound;
    public AudioSource death_sound;
    public bool trick_played = false;
    private float max_height;
    public InterfaceController int_controller;
    public CameraShakeController shake_controller;
    private int trick_state = 0;
    private bool jump_effect = false;
    private bool land_effect = false;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        max_height = Mathf.Max(max_height, transform.position.y);
        jump();
        bool left = Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A);
        bool right = Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D);
        if (left || right)
        {
            transform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
        }
        if (head && !trick_played)
        {
            // The trick counts once the body is turned more than 150 degrees from upright, once
            // until landing clears trick_played.
            float angle = Vector2.Angle(Vector2.up, transform.up);
            if (angle > 150)
            {
                trick_played = true;
                trick_sound.Play();
            }
        }
        if (transform.position.y < -50)
            die();
    }

    void FixedUpdate()
    {
        move();
        gravity();
    }

    void move()
    {
        float dir = Input.GetAxisRaw("Horizontal");
        Vector3 vel = rb.velocity;
        vel.x = dir * move_speed;
        rb.velocity = vel;
    }

    void jump()
    {
        // any holds while the vertical axis is up; up is true only on the press frame. pressed
        // lets a held axis jump once per landing.
        bool any = Input.GetAxisRaw("Vertical") > 0;
        bool up = Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W);
        Vector2 scale = transform.localScale;
        Vector2 size = new Vector2(scale.x * 0.7f, scale.y / 2);
        // A box under the feet, 0.7 of the width and half the height, is tested against layer mask
        // 256, which is layer 8 alone.
        bool floor = Physics2D.OverlapBox(((Vector2)transform.position) - Vector2.up * scale.y / 2, size, 0, 256);
        if (floor)
        {
            // Only a body that is not moving up counts as landed, so the jump frame does not reset
            // the counters.
            if (rb.velocity.y <= 0)
            {
                jumps = 0;
                jump_time_set = false;
                head = false;
                trick_played = false;
                trick_state = 0;
                pressed = false;
                if (max_height - transform.position.y > 0.3f && !land_effect)
                {
                    StartCoroutine(landEffect());
                    land_sound.Play();
                }
                max_height = transform.position.y;
            }
        }
        else if (!jump_time_set)
        {
            // Records when the player left the ground, once per airborne stretch, for the 0.2 s
            // late-jump window.
            jump_time = Time.time;
            jump_time_set = true;
        }
        if (up || (any && !pressed))
        {
            // A jump is allowed on the floor, while jumps remain, or when falling within 0.2 s of
            // leaving the ground; for example, 0.1 s after walking off a ledge it jumps even with
            // jumps_count 0.
            if (floor || jumps < jumps_count
            || (rb.velocity.y < 0 && jump_time_set && Time.time - jump_time < 0.2f))
            {
                Vector3 vel = rb.velocity;
                vel.y = jump_speed;
                // When riding a platform, the jump adds the platform's upward speed. The parent
                // must carry a PlatformController.
                if (transform.parent != null)
                {
                    PlatformController plat = transform.parent.GetComponent<PlatformController>();
                    Vector2 dir = plat.target - plat.start;
                    dir.Normalize();
                    vel.y += Mathf.Max(0, dir.y) * plat.speed;
                }
                rb.velocity = vel;
                jumps += 1;
                if (any)
                    head = true;
                transform.rotation = Quaternion.AngleAxis(0, Vector2.up);
                jump_sound.Play();
                if (!jump_effect)
                    StartCoroutine(jumpEffect());
                pressed = true;
            }
        }
    }

    void gravity()
    {
        if (rb.velocity.y < 0)
        {
            rb.gravityScale = grav[1];
        }
        else if (Input.GetAxisRaw("Vertical") <= 0 && !head)
        {
            rb.gravityScale = grav[2];
        }
        else
        {
            rb.gravityScale = grav[0];
        }
    }

    public void die()
    {
        // A fall below -50 skips the upward pop; any other death pops the body up at 10.
        if (transform.position.y > -50)
        {
            Vector2 vel = rb.velocity;
            vel.y = 10f;
            rb.velocity = vel;
        }
        // With the collider and this script off, the body drops through the level drawn on top,
        // and the camera stops following.
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().sortingOrder = 100;
        enabled = false;
        death_sound.Play();
        Camera.main.transform.parent.GetComponent<CameraController>().enabled = false;
        int_controller.StartCoroutine(int_controller.die());
    }

    IEnumerator jumpEffect()
    {
        jump_effect = true;
        float time = 0.2f;
        float start = Time.time;
        while (true)
        {
            float factor = (Time.time - start) / time;
            if (factor > 1)
                factor = 1;
            // Jump stretch goes from 0.7 wide and 1.1 tall back to 1 by 1 over 0.2 s; the flag
            // stops runs from overlapping.
            Vector2 scale = transform.localScale;
            scale.x = 0.7f + 0.3f * factor;
            scale.y = 1.1f - 0.1f * factor;
            transform.localScale = scale;
            if (factor == 1)
                break;
            yield return new WaitForEndOfFrame();
        }
        jump_effect = false;
    }

    IEnumerator landEffect()
    {
        land_effect = true;
        float time = 0.2f;
        float start = Time.time;
        while (true)
        {
            float factor = (Time.time - start) / time;
            if (factor > 1)
                factor = 1;
            Vector2 scale = transform.localScale;
            // Land squash is the reverse: it starts 1.1 wide and 0.7 tall.
            scale.y = 0.7f + 0.3f * factor;
            scale.x = 1.1f - 0.1f * factor;
            transform.localScale = scale;
            if (factor == 1)
                break;
            yield return new WaitForEndOfFrame();
        }
        land_effect = false;
    }
}

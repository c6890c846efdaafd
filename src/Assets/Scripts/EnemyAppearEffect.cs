/*
 * Switches an enemy between two looks by player distance. Inside appear_dist it stops
 * EnemyMovementController and shows state1. Outside it resumes at speed 0.5 and shows state0. Each
 * switch runs a 0.2-second scale animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAppearEffect : MonoBehaviour
{
    public SpriteRenderer state0;
    public SpriteRenderer state1;
    public float appear_dist;
    public Transform player;

    private EnemyMovementController move;
    private bool state = false;
    private bool pass = false;

    void Start()
    {
        // Squared once so that Update can compare it with sqrMagnitude. It must happen before the
        // first Update.
        appear_dist *= appear_dist;
        move = GetComponent<EnemyMovementController>();
    }

    void Update()
    {
        if ((player.position - transform.position).sqrMagnitude < appear_dist)
        {
            if (!pass && !state)
                StartCoroutine(appear());
        } else
        {
            if (!pass && state)
                StartCoroutine(disappear());
        }

    }

    IEnumerator appear()
    {
        move.speed = 0f;
        pass = false;
        // Set before any yield so that the next Update does not start this coroutine again.
        state = true;
        state0.enabled = false;
        state1.enabled = true;
        float time = 0.2f;
        float start = Time.time;
        while (true)
        {
            float factor = (Time.time - start) / time;
            if (factor > 1)
                factor = 1;
            Vector2 scale = transform.localScale;
            // Scale eases from 0.4 wide and 1.2 tall to 1 by 1 over 0.2 s; for example, at 0.1 s
            // the factor is 0.5, giving 0.7 by 1.1.
            scale.y = 1.2f - 0.2f * factor;
            scale.x = 0.4f + 0.6f * factor;
            transform.localScale = scale;
            if (factor == 1)
                break;
            yield return new WaitForEndOfFrame();
        }
        pass = false;
    }

    IEnumerator disappear()
    {
        move.speed = 0.5f;
        pass = false;
        state = false;
        state0.enabled = true;
        state1.enabled = false;
        float time = 0.2f;
        float start = Time.time;
        while (true)
        {
            float factor = (Time.time - start) / time;
            if (factor > 1)
                factor = 1;
            Vector2 scale = transform.localScale;
            // Only width animates here, from 1.5 down to 1; height keeps whatever value it last
            // had.
            scale.x = 1.5f - 0.5f * factor;
            transform.localScale = scale;
            if (factor == 1)
                break;
            yield return new WaitForEndOfFrame();
        }
        pass = false;
    }
}

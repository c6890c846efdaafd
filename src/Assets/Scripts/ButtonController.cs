/*
 * Works as a pressable switch. On the first physics step that any 2D trigger collider overlaps it,
 * it plays the click, fires action and shows state1. Each exit starts a half-second cooldown that
 * restores state0 and rearms it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ButtonController : MonoBehaviour
{
    public Sprite state0;
    public Sprite state1;
    public UnityEvent action;
    public AudioSource click_sound;
    private SpriteRenderer spr;
    private bool pressed = false;

    void Start()
    {
        spr = this.GetComponent<SpriteRenderer>();
    }

    void OnTriggerStay2D(Collider2D col)
    {
        // The flag makes ongoing contact fire only once. It clears only after an exit's cooldown,
        // so contact that is still present then fires again.
        if (!pressed)
        {
            if (!click_sound.isPlaying)
                click_sound.Play();
            action.Invoke();
            spr.sprite = state1;
            pressed = true;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        StartCoroutine(cooldown());
    }

    IEnumerator cooldown()
    {
        yield return new WaitForSeconds(0.5f);
        pressed = false;
        spr.sprite = state0;
    }
}

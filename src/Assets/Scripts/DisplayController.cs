/*
 * Each changeState call shows the next sprite and wraps to index 0 after the last;
 * PasswordController reads state.
 */
using UnityEngine;

public class DisplayController : MonoBehaviour
{
    public Sprite[] states;
    public int state = 0;
    private SpriteRenderer spr;

    void Start()
    {
        spr = this.GetComponent<SpriteRenderer>();
    }

    public void changeState()
    {
        state = (state + 1) % states.Length;
        spr.sprite = states[state];
    }
}

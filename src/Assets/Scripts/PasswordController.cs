/*
 * action compares each display's state with the password entry at the same index. On the first
 * full match it invokes action_ once, and later calls do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class PasswordController : MonoBehaviour
{
    public DisplayController[] displays;
    public int[] password;
    private bool activated = false;
    public UnityEvent action_;

    public void action()
    {
        if (!activated)
        {
            bool matches = true;
            // The loop runs over displays, so password needs at least as many entries.
            for (int i = 0; i < displays.Length; i++)
            {
                if (displays[i].state != password[i])
                {
                    matches = false;
                    break;
                }
            }
            if (matches)
            {
                action_.Invoke();
                activated = true;
            }
        }
    }
}

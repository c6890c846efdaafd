/*
 * Runs the pause and death screens. Escape toggles pause: it zeroes the time scale and flips each
 * listed behaviour's enabled flag and each body's simulated flag. After death, any key reloads the
 * scene. Every frame the shade and the pause label ease toward their targets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InterfaceController : MonoBehaviour
{
    public Transform player;
    public MonoBehaviour[] bhs;
    public Rigidbody2D[] rbs;
    public AudioSource[] sounds;
    public AudioSource background_music;
    public Material shade;
    public SpriteRenderer[] labels;
    public float pause_pitch;
    public float pause_shade;
    public bool paused = false;
    public bool dead = false;

    void Update()
    {
        if (!dead && Input.GetKeyDown(KeyCode.Escape))
        {
            paused = !paused;
            Time.timeScale = paused ? 0 : 1;
            // Flipping rather than setting means the listed items must start unpaused; null
            // entries are skipped.
            foreach (MonoBehaviour b in bhs)
            {
                if (b != null)
                    b.enabled = !b.enabled;
            }
            foreach (Rigidbody2D rb in rbs)
            {
                if (rb != null)
                    rb.simulated = !rb.simulated;
            }
        }
        else if (Input.anyKeyDown && dead)
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        // Each frame closes 30% of the remaining gap, so the fade speed depends on frame rate; for
        // example, toward 0.6 from 0 it reads 0.18, then 0.306.
        float target = Mathf.Lerp(shade.GetFloat("_Shade"), paused ? pause_shade : 0, 0.3f);
        shade.SetFloat("_Shade", target);
        Color labelcol = labels[2].color;
        float alpha = Mathf.Lerp(labelcol.a, paused && !dead ? 1f : 0f, 0.3f);
        labelcol.a = alpha;
        labels[2].color = labelcol;
    }

    public IEnumerator die()
    {
        background_music.Stop();
        // paused darkens the shade; dead blocks Escape, hides the pause label and makes any key
        // restart.
        paused = true;
        dead = true;
        float time = 1f;
        float start = Time.time;
        while (true)
        {
            float factor = (Time.time - start) / time;
            if (factor > 1)
                factor = 1;
            // labels[0] slides from y 14 to 6 over one second, then labels[1] fades in over
            // another second.
            Vector3 pos = new Vector3(0, 14f - 8f * factor, labels[0].transform.localPosition.z);
            labels[0].transform.localPosition = pos;
            if (factor == 1)
                break;
            yield return new WaitForEndOfFrame();
        }
        time = 1f;
        start = Time.time;
        while (true)
        {
            float factor = (Time.time - start) / time;
            if (factor > 1)
                factor = 1;
            Color col = labels[1].color;
            col.a = factor;
            labels[1].color = col;
            if (factor == 1)
                break;
            yield return new WaitForEndOfFrame();
        }
    }
}

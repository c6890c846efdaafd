/*
 * Runs an ending sequence. It shows the explosion, switches music, pushes the body, disables the
 * interface controller and zeroes global gravity. It then fades the shade over three seconds and
 * loads build index 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExplosionEffect : MonoBehaviour
{
    public GameObject explosion;
    public AudioSource music_source;
    public AudioClip music;
    public Rigidbody2D rb;
    public InterfaceController int_controlller;

    public void startExploding()
    {
        StartCoroutine(explode());
    }

    IEnumerator explode()
    {
        explosion.SetActive(true);
        music_source.clip = music;
        music_source.Play();
        // Keeps the music source alive through the scene load so the track continues.
        DontDestroyOnLoad(music_source.gameObject);
        rb.velocity = new Vector2(-1f, -0.4f);
        int_controlller.enabled = false;
        Physics2D.gravity = new Vector2();
        float time = 3f;
        float start = Time.time;
        while (true)
        {
            float factor = (Time.time - start) / time;
            if (factor > 1)
                factor = 1;
            // Squaring eases the fade in; at 1.5 s the shade is 0.25, not 0.5.
            factor *= factor;
            int_controlller.shade.SetFloat("_Shade", factor);
            if (factor == 1)
                break;
            yield return new WaitForEndOfFrame();
        }
        SceneManager.LoadScene(4);
    }

}

/*
 * Handles level changes. On start it moves the player to the checkpoint and, outside build index
 * 0, fades it in over one second. teleport fades it out and darkens the shade over two seconds,
 * clears the checkpoint statics and loads the scene; calls made during the fade are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TeleportController : MonoBehaviour
{
    public Material player_mat;
    public Material shade_mat;
    public AudioSource teleport_sound;
    public InterfaceController int_controlller;
    private bool is_teleporting = false;

    void Start()
    {
        transform.position = CheckpointController.pos;
        player_mat.SetFloat("_Cutoff", 0);
        if (SceneManager.GetActiveScene().buildIndex != 0)
            StartCoroutine(appear());
    }

    public void teleport(int scene)
    {
        if (!is_teleporting)
            StartCoroutine(disappear(scene));
    }

    IEnumerator disappear(int scene)
    {
        is_teleporting = true;
        teleport_sound.Play();
        int_controlller.enabled = false;
        float time = 2f;
        float start = Time.time;
        
        while (true)
        {
            float factor = (Time.time - start) / time;
            if (factor > 1)
                factor = 1;
            // Cutoff runs to 2 while the shade runs to 1; for example, at 1 s they are 1 and 0.5.
            player_mat.SetFloat("_Cutoff", factor * 2);
            shade_mat.SetFloat("_Shade", factor);
            if (factor == 1)
                break;
            yield return new WaitForEndOfFrame();
        }
        // Reset so that the next scene starts at the origin with no checkpoints reached.
        CheckpointController.last = 0;
        CheckpointController.pos = new Vector2();
        SceneManager.LoadScene(scene);
        is_teleporting = false;
    }

    IEnumerator appear()
    {
        teleport_sound.Play();
        float time = 1f;
        float start = Time.time;

        while (true)
        {
            float factor = (Time.time - start) / time;
            if (factor > 1)
                factor = 1;
            player_mat.SetFloat("_Cutoff", 1 - factor);
            if (factor == 1)
                break;
            yield return new WaitForEndOfFrame();
        }
    }
}

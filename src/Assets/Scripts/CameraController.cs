/*
 * On start, puts the camera at the saved checkpoint, two units higher. Each physics step then
 * moves it a fixed fraction toward point and keeps its own depth.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform point;
    public float factor;

    void Start()
    {
        Vector3 pos = transform.position;
        pos.x = CheckpointController.pos.x;
        pos.y = CheckpointController.pos.y + 2;
        transform.position = pos;
    }

    void FixedUpdate()
    {
        if (point != null)
        {
            Vector3 next = Vector3.Lerp(transform.position, point.position, factor);
            next.z = transform.position.z;
            transform.position = next;
        }
    }
}

/*
 * Springs the local offset back to zero. Each physics step runs STEPS substeps that pull the
 * velocity toward the origin in proportion to the distance and damp it by friction.
 */
using UnityEngine;

public class CameraShakeController : MonoBehaviour
{
    public Vector2 vel;
    public float k;
    public int STEPS;
    public float friction;

    void FixedUpdate()
    {
        for (int i = 0; i < STEPS; i++)
        {
            float force = transform.localPosition.magnitude * k;
            Vector2 pull = -transform.localPosition.normalized;
            pull *= force;
            vel += pull / STEPS;
            transform.localPosition += (Vector3)vel / STEPS;
            vel *= 1 - friction / STEPS;
        }
    }
}

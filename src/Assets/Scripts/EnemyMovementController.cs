/*
 * Patrols along local x toward target at speed units per second and swaps the ends on arrival, so
 * it ping-pongs. The gizmo draws the range relative to the parent.
 */
using UnityEngine;

public class EnemyMovementController : MonoBehaviour
{
    public float speed;
    public float start;
    public float target;

    void FixedUpdate()
    {
        Vector2 pos = transform.localPosition;
        pos.x = Mathf.MoveTowards(pos.x, target, speed * Time.fixedDeltaTime);
        transform.localPosition = pos;
        // Exact equality works because MoveTowards returns target itself once it is within one
        // step.
        if (pos.x == target)
        {
            float old_start = start;
            start = target;
            target = old_start;
        }
    }

    void OnDrawGizmos()
    {
        Vector2 p1 = new Vector2(transform.parent.position.x + start, transform.position.y);
        Vector2 p2 = new Vector2(transform.parent.position.x + target, transform.position.y);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(p1, p2);
    }
}

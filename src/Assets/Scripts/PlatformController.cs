/*
 * Moves a platform back and forth in world space, swapping start and target on arrival. A touching
 * player becomes its child so that it rides along.
 */
using UnityEngine;

public class PlatformController : MonoBehaviour
{
    public float speed;
    public Vector2 start;
    public Vector2 target;

    void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, target, speed * Time.fixedDeltaTime);
        if ((Vector2)transform.position == target)
        {
            Vector2 old_start = start;
            start = target;
            target = old_start;
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Only an unparented player is taken, and only this platform's own child is released, so a
        // player riding another platform stays with it.
        if (col.gameObject.tag == "Player" && col.transform.parent == null)
            col.transform.parent = transform;
    }

    void OnCollisionExit2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player" && col.transform.parent == transform)
            col.transform.parent = null;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(start, target);
    }
}

// Stands in for the Unity engine: its frame loop, time, input, 2D physics of axis-aligned boxes, events and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The host calls Frame once a frame, 50 frames a game second, with the keys held in it.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        internal static readonly List<Object> dying = new();
        internal static int frame;
        static readonly List<(MonoBehaviour owner, IEnumerator body, int frame, float until)> routines = new();

        /// <summary>
        /// FixedUpdate and one physics step run exactly once per Frame, or not at all while
        /// timeScale is 0, whereas Unity runs as many fixed steps as the elapsed time calls for.
        /// </summary>
        public static void Frame(params KeyCode[] held)
        {
            Input.before = Input.held;
            Input.held = new(held);
            SceneManager.Load();
            frame++;
            foreach (MonoBehaviour b in Scripts().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour b in Scripts().Where(b => b.enabled))
                    Send(b, "FixedUpdate");
                Physics2D.Step();
            }
            foreach (MonoBehaviour b in Scripts().Where(b => b.enabled && b.started))
                Send(b, "Update");
            foreach (var r in routines.ToArray())
            {
                if (!r.owner)
                    routines.Remove(r);
                else if (r.frame < frame && Time.time >= r.until)
                {
                    routines.Remove(r);
                    Run(r.owner, r.body);
                }
            }
            Time.time += Time.fixedDeltaTime * Time.timeScale;
            foreach (Object o in dying)
            {
                o.destroyed = true;
                objects.Remove(o as GameObject);
            }
            dying.Clear();
        }

        /// <summary>
        /// Only WaitForSeconds delays a coroutine here; any other yielded value, WaitForEndOfFrame
        /// included, resumes it in the next Frame, while Unity resumes WaitForEndOfFrame at the end
        /// of the same frame.
        /// </summary>
        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
                routines.Add((owner, body, frame, body.Current is WaitForSeconds w ? Time.time + w.seconds : 0));
        }

        static List<MonoBehaviour> Scripts() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // Messages are found by name, public or not, as Unity does.
        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    public static class Time
    {
        public static float time;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        A, D, S, W, Space, Escape, UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new(), before = new();

        public static bool anyKeyDown => held.Except(before).Any();

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);

        /// <summary>
        /// Any axis name but Horizontal reads the vertical keys here, while Unity's axes come from
        /// the project's input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow)
            : Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);

        static float Axis(KeyCode key, KeyCode other) => held.Contains(key) || held.Contains(other) ? 1 : 0;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public bool simulated = true;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new();

        /// <summary>
        /// The angle argument is ignored here, unlike Unity, which rotates the box by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            Boxes().Find(b => (layerMask >> b.gameObject.layer & 1) == 1 && Gap(point, size, b) is var g && g.x >= 0 && g.y >= 0);

        static List<BoxCollider2D> Boxes() => Engine.objects.Where(o => o.activeSelf)
            .Select(o => o.GetComponent<BoxCollider2D>()).Where(b => b != null && b.enabled).ToList();

        static Vector2 Size(BoxCollider2D box) => new Vector2(box.size.x * box.transform.localScale.x, box.size.y * box.transform.localScale.y);

        // How far two boxes overlap on each axis; 0 where they touch.
        static Vector2 Gap(Vector2 centre, Vector2 size, BoxCollider2D b)
        {
            Vector2 d = centre - (Vector2)b.transform.position;
            return (size + Size(b)) / 2 - new Vector2(Math.Abs(d.x), Math.Abs(d.y));
        }

        /// <summary>
        /// Rotation plays no part in collisions here, unlike Unity, and only a body's first
        /// BoxCollider2D is moved out of others.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<BoxCollider2D> boxes = Boxes();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new();
            foreach (GameObject o in Engine.objects.Where(o => o.activeSelf).ToList())
            {
                Rigidbody2D rb = o.GetComponent<Rigidbody2D>();
                if (rb == null || !rb.simulated)
                    continue;
                Transform t = o.transform;
                rb.velocity += gravity * rb.gravityScale * dt;
                t.position += (Vector3)(rb.velocity * dt);
                t.rotation = Quaternion.AngleAxis(rb.angularVelocity * dt, Vector3.forward) * t.rotation;
                BoxCollider2D box = o.GetComponent<BoxCollider2D>();
                if (!boxes.Contains(box))
                    continue;
                foreach (BoxCollider2D other in boxes)
                {
                    Vector2 d = t.position - other.transform.position;
                    Vector2 gap = Gap(t.position, Size(box), other);
                    if (other == box || gap.x < 0 || gap.y < 0)
                        continue;
                    now.Add((box, other));
                    if (box.isTrigger || other.isTrigger)
                        continue;
                    // pushed out along the shallower axis, losing its speed into the other box
                    Vector3 p = t.position;
                    Vector2 v = rb.velocity;
                    if (gap.x < gap.y)
                    {
                        p.x += d.x < 0 ? -gap.x : gap.x;
                        v.x = v.x * d.x < 0 ? 0 : v.x;
                    }
                    else
                    {
                        p.y += d.y < 0 ? -gap.y : gap.y;
                        v.y = v.y * d.y < 0 ? 0 : v.y;
                    }
                    t.position = p;
                    rb.velocity = v;
                }
            }
            foreach (var pair in now.Except(contacts))
                Tell(pair, "Enter");
            foreach (var pair in contacts.Except(now))
                Tell(pair, "Exit");
            foreach (var pair in now)
                Tell(pair, "Stay");
            contacts = now;
        }

        // Sends OnCollision...2D or OnTrigger...2D to the scripts of both objects.
        static void Tell((BoxCollider2D a, BoxCollider2D b) pair, string kind)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            // OnCollisionStay2D is never sent by this stub, though Unity sends it every physics
            // step while two colliders touch.
            if (!trigger && kind == "Stay")
                return;
            foreach (var (self, other) in new[] { pair, (pair.b, pair.a) })
            {
                object arg = trigger ? other : new Collision2D { gameObject = other.gameObject };
                foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, (trigger ? "OnTrigger" : "OnCollision") + kind + "2D", arg);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        private static Scene active;
        private static int pending = -1;

        // The host builds the scene here.
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        // Between frames every object not kept leaves, and the scene asked for is built.
        internal static void Load()
        {
            if (pending < 0)
                return;
            foreach (GameObject o in Engine.objects.Where(o => !o.kept).ToList())
            {
                o.destroyed = true;
                Engine.objects.Remove(o);
            }
            active.buildIndex = pending;
            pending = -1;
            sceneLoaded?.Invoke(active);
        }
    }
}

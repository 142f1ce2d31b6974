// Stand-in for Unity's 2D physics: bodies move by their velocity each fixed step, and trigger
// contacts between circle and box colliders (capsules as boxes) send OnTriggerEnter2D, Stay2D
// and Exit2D. There are no solid contacts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Only velocity is kept. The fixed step moves the body by velocity times the step, with no
        /// gravity, drag or mass, while Unity's Rigidbody2D falls under gravity by default.
        /// </summary>
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        internal Vector2 Center => transform.TransformPoint(offset);
        internal virtual Vector2 HalfSize => Vector2.zero;
        internal virtual float Radius => -1;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius
        {
            get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { var s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f; } }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { var s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Engine.SceneObjects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.Radius < 0 && b.Radius >= 0) (a, b) = (b, a);
            Vector2 ca = a.Center, cb = b.Center;
            if (a.Radius >= 0 && b.Radius >= 0) return (ca - cb).magnitude < a.Radius + b.Radius;
            Vector2 h = b.HalfSize;
            if (a.Radius >= 0)
            {
                var closest = new Vector2(Mathf.Clamp(ca.x, cb.x - h.x, cb.x + h.x), Mathf.Clamp(ca.y, cb.y - h.y, cb.y + h.y));
                return (ca - closest).magnitude < a.Radius;
            }
            Vector2 g = a.HalfSize;
            return Mathf.Abs(ca.x - cb.x) < g.x + h.x && Mathf.Abs(ca.y - cb.y) < g.y + h.y;
        }

        static bool Covers(Collider2D c, Vector2 p)
        {
            Vector2 d = p - c.Center;
            if (c.Radius >= 0) return d.magnitude <= c.Radius;
            return Mathf.Abs(d.x) <= c.HalfSize.x && Mathf.Abs(d.y) <= c.HalfSize.y;
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Engine.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
                rb.transform.position += (Vector3)(rb.velocity * dt);
            var cols = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if ((ra == null && rbb == null) || (ra != null && ra == rbb)) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            foreach (var p in contacts.Where(p => !now.Contains(p)).ToList()) { contacts.Remove(p); Tell(p, "OnTriggerExit2D"); }
            foreach (var p in now)
                Tell(p, contacts.Add(p) ? "OnTriggerEnter2D" : "OnTriggerStay2D");
        }

        static void Tell((Collider2D a, Collider2D b) p, string message)
        {
            Send(p.a, p.b, message);
            Send(p.b, p.a, message);
        }

        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy) return;
            // Only enabled MonoBehaviours on the collider's own object get the message here. Unity
            // also sends trigger messages to disabled MonoBehaviours and to the object that holds
            // the attached Rigidbody2D.
            foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (mb.enabled) Engine.Send(mb, message, other);
        }

        /// <summary>Ends the contacts of a collider that is deactivated or destroyed.</summary>
        internal static void Drop(Collider2D c)
        {
            foreach (var p in contacts.Where(p => p.Item1 == c || p.Item2 == c).ToList())
            {
                contacts.Remove(p);
                Send(p.Item1 == c ? p.Item2 : p.Item1, c, "OnTriggerExit2D");
            }
        }

        /// <summary>With a zero direction: the first collider, trigger or not, that covers the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Colliders().FirstOrDefault(c => Covers(c, origin)) };
    }
}

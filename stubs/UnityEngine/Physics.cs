// Stand-in for Unity's 2D physics (UnityEngine): axis-aligned boxes, ray and line queries, plain bodies, triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal bool Solid { get { return isEnabled && !destroyed && gameObject.Live; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        public override Bounds bounds
        {
            get
            {
                // Rotation is ignored here, so a turned box keeps its unturned width and height;
                // in Unity the bounds grow to enclose the rotated box.
                Vector3 s = transform.lossyScale;
                float sx = Math.Abs(s.x), sy = Math.Abs(s.y);
                Vector3 p = transform.position;
                return new Bounds(new Vector3(p.x + offset.x * sx, p.y + offset.y * sy, p.z), new Vector3(size.x * sx, size.y * sy, 0));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool fixedAngle;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();

        static IEnumerable<Collider2D> Colliders() { return World.Find(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.isEnabled); }

        /// <summary>
        /// No layer mask is taken and layers are never checked, so a collider on the Ignore Raycast
        /// layer is hit here; in Unity the default mask leaves that layer out.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            return RaycastAll(origin, direction, distance).FirstOrDefault();
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
        {
            return Raycast(start, end - start, (end - start).magnitude);
        }

        /// <summary>Every box the ray crosses within distance, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                Bounds b = c.bounds;
                float enter = 0, exit = distance;
                Vector2 normal = -d;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y;
                    float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(v) < 1e-9f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                    if (t1 > enter)
                    {
                        enter = t1;
                        normal = axis == 0 ? new Vector2(v > 0 ? -1 : 1, 0) : new Vector2(0, v > 0 ? -1 : 1);
                    }
                    exit = Math.Min(exit, t2);
                    if (enter > exit) miss = true;
                }
                if (miss) continue;
                hits.Add(new RaycastHit2D
                {
                    collider = c, point = origin + d * enter, normal = normal, distance = enter
                });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        static bool HasBody(Collider2D c)
        {
            for (Transform t = c.transform; t != null; t = t.parent) if (t.gameObject.GetComponent<Rigidbody2D>() != null) return true;
            return false;
        }

        /// <summary>OnTriggerEnter2D/OnTriggerExit2D to both objects when a trigger pair starts or stops overlapping.</summary>
        internal static void SendTriggers()
        {
            var boxes = Colliders().ToList();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider2D a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !(HasBody(a) || HasBody(b))) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add(Tuple.Create(a, b));
                }
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
            {
                contacts.Remove(pair);
                Deliver(pair.Item1, pair.Item2, "OnTriggerExit2D");
                Deliver(pair.Item2, pair.Item1, "OnTriggerExit2D");
            }
            // Only enter and exit messages are sent. In Unity, OnTriggerStay2D also arrives each
            // physics step while a pair keeps overlapping.
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList())
            {
                if (!pair.Item1.Solid || !pair.Item2.Solid) continue;
                contacts.Add(pair);
                Deliver(pair.Item1, pair.Item2, "OnTriggerEnter2D");
                Deliver(pair.Item2, pair.Item1, "OnTriggerEnter2D");
            }
        }

        static void Deliver(Collider2D to, Collider2D other, string message)
        {
            if (to.destroyed || !to.gameObject.Live) return;
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToList()) World.Send(b, message, other);
        }
    }
}

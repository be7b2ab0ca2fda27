// Stand-in for the game engine (UnityEngine): physics with axis-aligned boxes only (no rotation): colliders,
// rigidbodies, gravity, triggers, collision enter/stay/exit, raycasts. Not the real engine's physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>World box from the object's position and lossy scale.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Abs(transform.lossyScale));
        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; !(t is null); t = t.parent) { var r = t.go.GetComponent<Rigidbody>(); if (!(r is null)) return r; } return null; }
        }
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public override Bounds bounds
        {
            get { var s = transform.lossyScale; return new Bounds(transform.position + Vector3.Scale(center, s), Abs(Vector3.Scale(size, s))); }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public override Bounds bounds
        {
            get
            {
                // The sphere is treated as a cube whose side is 2 × radius × the largest scale
                // axis, so its corners touch things a Unity sphere would miss. For example, radius
                // 0.5 with scale (1, 2, 1) gives a cube of side 2.
                var s = Abs(transform.lossyScale); float d = 2 * radius * Math.Max(s.x, Math.Max(s.y, s.z));
                return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), new Vector3(d, d, d));
            }
        }
    }

    /// <summary>
    /// No mesh is read here: the box comes from the object's position and lossy scale, where Unity
    /// uses the mesh's extent.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        [NonSerialized] internal Vector3? moveTo;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>A force applied during one fixed step: velocity += force / mass * fixedDeltaTime.</summary>
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
        /// <summary>Sets the position at the next physics step.</summary>
        public void MovePosition(Vector3 position) => moveTo = position;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        const float Touch = 0.01f;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        internal static void Clear() { touching.Clear(); triggers.Clear(); }

        static IEnumerable<T> Live<T>() where T : Component =>
            Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>());

        static List<Collider> Colliders() => Live<Collider>().Where(c => c.enabled).ToList();

        static bool Moving(Rigidbody r) => !(r is null) && !r.isKinematic;

        /// <summary>One fixed step: move the bodies, push solid overlaps apart, then send the messages.</summary>
        internal static void Step(float dt)
        {
            foreach (var r in Live<Rigidbody>().ToList())
            {
                if (r.moveTo.HasValue) { r.transform.position = r.moveTo.Value; r.moveTo = null; }
                if (r.isKinematic) continue;
                var v = r.velocity;
                if (r.useGravity) v += gravity * dt;
                v *= 1f / (1f + r.drag * dt);
                r.velocity = v;
                r.transform.position += v * dt;
            }

            var cols = Colliders();
            var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            var seenTouch = new HashSet<(Collider, Collider)>();
            var seenTrig = new HashSet<(Collider, Collider)>();
            var events = new List<(Collider a, Collider b, string msg)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra is null && rb is null) || ReferenceEquals(ra, rb)) continue;
                    Collider a = cols[i], b = cols[j];
                    var key = a.id < b.id ? (a, b) : (b, a);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Moving(ra) && !Moving(rb)) continue;
                    Bounds A = a.bounds, B = b.bounds;
                    var o = Overlap(A, B);
                    if (trigger)
                    {
                        if (o.x <= 0 || o.y <= 0 || o.z <= 0) continue;
                        seenTrig.Add(key);
                        if (triggers.Add(key)) events.Add((a, b, "OnTriggerEnter"));
                        continue;
                    }
                    if (o.x < -Touch || o.y < -Touch || o.z < -Touch) continue;
                    if (o.x > 0 && o.y > 0 && o.z > 0) Push(A, B, o, ra, rb);
                    seenTouch.Add(key);
                    events.Add((a, b, touching.Add(key) ? "OnCollisionEnter" : "OnCollisionStay"));
                }
            foreach (var k in touching.Where(k => !seenTouch.Contains(k)).ToList()) { touching.Remove(k); events.Add((k.Item1, k.Item2, "OnCollisionExit")); }
            foreach (var k in triggers.Where(k => !seenTrig.Contains(k)).ToList()) { triggers.Remove(k); events.Add((k.Item1, k.Item2, "OnTriggerExit")); }

            foreach (var (a, b, msg) in events)
            {
                bool trig = msg.StartsWith("OnTrigger");
                Deliver(a, msg, trig ? (object)b : Hit(a, b, msg));
                Deliver(b, msg, trig ? (object)a : Hit(b, a, msg));
            }
        }

        static Vector3 Overlap(Bounds A, Bounds B) => Vector3.Min(A.max, B.max) - Vector3.Max(A.min, B.min);

        /// <summary>Pushes the moving body (or both, half each) out along the axis of least overlap.</summary>
        static void Push(Bounds A, Bounds B, Vector3 o, Rigidbody ra, Rigidbody rb)
        {
            int k = o.x <= o.y && o.x <= o.z ? 0 : o.y <= o.z ? 1 : 2;
            float s = A.center[k] >= B.center[k] ? 1 : -1;
            bool ma = Moving(ra), mb = Moving(rb);
            float share = ma && mb ? 0.5f : 1f;
            if (ma) Shift(ra, k, s, o[k] * share);
            if (mb) Shift(rb, k, -s, o[k] * share);
        }

        static void Shift(Rigidbody r, int axis, float sign, float amount)
        {
            var p = r.transform.position; p[axis] += sign * amount; r.transform.position = p;
            var v = r.velocity;
            if (v[axis] * sign < 0) { v[axis] = 0; r.velocity = v; }
        }

        /// <summary>As in the engine, the collision that ends (OnCollisionExit) carries no contact points.</summary>
        static Collision Hit(Collider self, Collider other, string msg)
        {
            var ra = self.attachedRigidbody; var rb = other.attachedRigidbody;
            // The contact point is the midpoint between the two objects' positions, and the normal
            // is left zero. Unity reports points on the touching surfaces together with their
            // normals.
            var point = other.Dead ? self.transform.position : (self.transform.position + other.transform.position) * 0.5f;
            return new Collision
            {
                collider = other,
                relativeVelocity = (ra?.velocity ?? Vector3.zero) - (rb?.velocity ?? Vector3.zero),
                contacts = msg == "OnCollisionExit" ? new ContactPoint[0]
                    : new[] { new ContactPoint { thisCollider = self, otherCollider = other, point = point } },
            };
        }

        /// <summary>To the collider's object, and to its rigidbody's object when that is a parent.</summary>
        static void Deliver(Collider c, string msg, object arg)
        {
            if (c.Dead) return;
            c.go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            var r = c.attachedRigidbody;
            if (!(r is null) && !ReferenceEquals(r.go, c.go) && !r.Dead) r.go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The nearest enabled collider of an active object that the ray crosses within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default(RaycastHit);
            float best = float.MaxValue;
            foreach (var c in Colliders())
                if (Enter(ray, c.bounds, distance, out float t) && t < best)
                {
                    best = t;
                    hit = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
                }
            return !(hit.collider is null);
        }

        static bool Enter(Ray r, Bounds b, float max, out float t)
        {
            float lo = 0, hi = max;
            t = 0;
            for (int k = 0; k < 3; k++)
            {
                float o = r.origin[k], d = r.direction[k], mn = b.min[k], mx = b.max[k];
                if (Math.Abs(d) < 1e-9f) { if (o < mn || o > mx) return false; continue; }
                float t1 = (mn - o) / d, t2 = (mx - o) / d;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                lo = Math.Max(lo, t1); hi = Math.Min(hi, t2);
                if (lo > hi) return false;
            }
            // A ray that starts inside a box hits it at distance 0 here, whereas Unity's Raycast
            // does not detect colliders that contain the ray's origin.
            t = lo;
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c =>
            {
                var b = c.bounds;
                var p = Vector3.Max(b.min, Vector3.Min(b.max, position));
                return (p - position).sqrMagnitude <= radius * radius;
            }).ToArray();
    }
}

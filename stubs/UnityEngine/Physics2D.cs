// Stand-in for Unity's 2D physics: raycasts against edge/box/circle colliders, Rigidbody2D moved by velocity and gravity, stopped on the edges it meets and sliding along them (no solver), overlap messages, ignored layer pairs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

    public sealed class PhysicsMaterial2D : Object { }

    public struct RaycastHit2D
    {
        public Vector2 point, normal;
        public float fraction;
        public Collider2D collider;
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1, drag;
        public bool isKinematic;
        public RigidbodyInterpolation2D interpolation;
        Vector2 force;
        float torque;
        public Rigidbody2D() { Physics2D.bodies.Add(this); }
        public void AddForce(Vector2 f) { force += f; }
        public void AddTorque(float t) { torque += t; }

        internal void Step(float dt)
        {
            if (isKinematic) { force = Vector2.zero; torque = 0; return; }
            velocity += (Physics2D.gravity * gravityScale + force) * dt;
            velocity *= 1f / (1f + dt * drag);
            angularVelocity += torque * dt;
            force = Vector2.zero; torque = 0;
            Transform t = transform;
            Vector2 move = velocity * dt;
            // A body stopped on an edge loses only the part of its move into the edge, and goes on along it.
            for (int i = 0; i < 2; i++)
            {
                RaycastHit2D stop = Physics2D.Sweep(this, move);
                t.position += (Vector3)(move * stop.fraction);
                if (stop.collider == null) break;
                velocity -= stop.normal * Mathf.Min(0, Vector2.Dot(velocity, stop.normal));
                move *= 1 - stop.fraction;
                move -= stop.normal * Mathf.Min(0, Vector2.Dot(move, stop.normal));
            }
            if (angularVelocity != 0) t.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * t.rotation;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        protected Collider2D() { Physics2D.colliders.Add(this); }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector2 min, max;
                Box(out min, out max);
                return new Bounds(new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, transform.position.z), max - min);
            }
        }

        internal bool Live { get { return enabled && gameObject.live; } }
        internal abstract void Box(out Vector2 min, out Vector2 max);
        // Nearest hit of the ray o + d*t (d unit length) with 0 <= t <= max.
        internal abstract bool Ray(Vector2 o, Vector2 d, float max, out float t, out Vector2 n);
        // The point of this shape nearest to p, and the normal there facing p.
        internal abstract Vector2 Closest(Vector2 p, out Vector2 n);
        internal virtual bool Touches(Vector2 min, Vector2 max) { return true; }

        internal static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
        internal static void Grow(ref Vector2 min, ref Vector2 max, Vector2 v)
        {
            min = new Vector2(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y));
            max = new Vector2(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y));
        }

        // Ray against the segment a-b; the normal faces the ray's origin.
        internal static bool RaySegment(Vector2 o, Vector2 d, float max, Vector2 a, Vector2 b, ref float best, ref Vector2 n)
        {
            Vector2 e = b - a, ao = a - o;
            float c = Cross(d, e);
            if (Mathf.Abs(c) < 1e-9f) return false;
            float t = Cross(ao, e) / c, s = Cross(ao, d) / c;
            if (t < 0 || t > max || t >= best || s < 0 || s > 1) return false;
            best = t;
            n = new Vector2(-e.y, e.x).normalized;
            if (Vector2.Dot(n, d) > 0) n = -n;
            return true;
        }

        internal static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float l = Vector2.Dot(e, e);
            return l < 1e-12f ? a : a + e * Mathf.Clamp01(Vector2.Dot(p - a, e) / l);
        }

        internal static Vector2 Facing(Vector2 p, Vector2 q)
        {
            Vector2 d = p - q;
            return d.sqrMagnitude > 1e-12f ? d.normalized : Vector2.up;
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        Vector2[] local = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) }, world;
        Vector3 wPos, wScale;
        Quaternion wRot;
        Vector2 wOffset;

        public Vector2[] points
        {
            get { return (Vector2[])local.Clone(); }
            set { local = (Vector2[])value.Clone(); world = null; }
        }

        Vector2[] World()
        {
            Transform t = transform;
            Vector3 p = t.position, s = t.lossyScale;
            Quaternion r = t.rotation;
            if (world == null || !p.Equals(wPos) || !s.Equals(wScale) || !r.Equals(wRot) || !offset.Equals(wOffset))
            {
                world = new Vector2[local.Length];
                for (int i = 0; i < local.Length; i++) world[i] = t.TransformPoint(local[i] + offset);
                wPos = p; wScale = s; wRot = r; wOffset = offset;
            }
            return world;
        }

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            Vector2[] w = World();
            min = max = w.Length > 0 ? w[0] : (Vector2)transform.position;
            foreach (Vector2 v in w) Grow(ref min, ref max, v);
        }

        internal override bool Ray(Vector2 o, Vector2 d, float max, out float t, out Vector2 n) { return Ray(o, d, max, false, out t, out n); }

        // With `front`, only the segments that the ray meets from their front: the left of their direction, the air side
        // of ground laid left to right.
        internal bool Ray(Vector2 o, Vector2 d, float max, bool front, out float t, out Vector2 n)
        {
            Vector2[] w = World();
            t = float.PositiveInfinity; n = Vector2.zero;
            bool hit = false;
            for (int i = 1; i < w.Length; i++)
                if (!front || Cross(w[i] - w[i - 1], d) < 0) hit |= RaySegment(o, d, max, w[i - 1], w[i], ref t, ref n);
            return hit;
        }

        internal override Vector2 Closest(Vector2 p, out Vector2 n)
        {
            Vector2[] w = World();
            Vector2 best = w.Length > 0 ? w[0] : (Vector2)transform.position;
            n = Vector2.up;
            for (int i = 1; i < w.Length; i++)
            {
                Vector2 q = ClosestOnSegment(p, w[i - 1], w[i]);
                if ((q - p).sqrMagnitude >= (best - p).sqrMagnitude && i > 1) continue;
                best = q;
                Vector2 e = w[i] - w[i - 1];
                n = new Vector2(-e.y, e.x).normalized;
                if (Vector2.Dot(n, p - q) < 0) n = -n;
            }
            return best;
        }

        // Some segment crosses the box min-max (slab clipping).
        internal override bool Touches(Vector2 min, Vector2 max)
        {
            Vector2[] w = World();
            for (int i = 1; i < w.Length; i++)
            {
                Vector2 a = w[i - 1], e = w[i] - a;
                float t0 = 0, t1 = 1;
                if (Clip(a.x, e.x, min.x, max.x, ref t0, ref t1) && Clip(a.y, e.y, min.y, max.y, ref t0, ref t1)) return true;
            }
            return false;
        }

        static bool Clip(float a, float e, float lo, float hi, ref float t0, ref float t1)
        {
            if (Mathf.Abs(e) < 1e-12f) return a >= lo && a <= hi;
            float u = (lo - a) / e, v = (hi - a) / e;
            if (u > v) { float x = u; u = v; v = x; }
            t0 = Mathf.Max(t0, u); t1 = Mathf.Min(t1, v);
            return t0 <= t1;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        Vector2[] Corners()
        {
            Transform t = transform;
            Vector2 h = size * 0.5f;
            return new Vector2[] {
                t.TransformPoint(offset + new Vector2(-h.x, -h.y)), t.TransformPoint(offset + new Vector2(h.x, -h.y)),
                t.TransformPoint(offset + new Vector2(h.x, h.y)), t.TransformPoint(offset + new Vector2(-h.x, h.y)) };
        }

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            Vector2[] c = Corners();
            min = max = c[0];
            foreach (Vector2 v in c) Grow(ref min, ref max, v);
        }

        // The rotated boxes overlap: no edge direction of either box separates their corners.
        internal bool Overlaps(BoxCollider2D other)
        {
            Vector2[] a = Corners(), b = other.Corners();
            foreach (Vector2[] box in new[] { a, b })
                for (int i = 0; i < 2; i++)
                {
                    Vector2 axis = box[i + 1] - box[i];
                    float aMin = float.MaxValue, aMax = float.MinValue, bMin = float.MaxValue, bMax = float.MinValue;
                    foreach (Vector2 v in a) { aMin = Mathf.Min(aMin, Vector2.Dot(v, axis)); aMax = Mathf.Max(aMax, Vector2.Dot(v, axis)); }
                    foreach (Vector2 v in b) { bMin = Mathf.Min(bMin, Vector2.Dot(v, axis)); bMax = Mathf.Max(bMax, Vector2.Dot(v, axis)); }
                    if (aMax < bMin || bMax < aMin) return false;
                }
            return true;
        }

        static bool Inside(Vector2[] c, Vector2 p)
        {
            float sign = 0;
            for (int i = 0; i < 4; i++)
            {
                float s = Cross(c[(i + 1) % 4] - c[i], p - c[i]);
                if (s * sign < 0) return false;
                if (s != 0) sign = s;
            }
            return true;
        }

        internal override bool Ray(Vector2 o, Vector2 d, float max, out float t, out Vector2 n)
        {
            Vector2[] c = Corners();
            t = float.PositiveInfinity; n = Vector2.zero;
            if (Inside(c, o)) { t = 0; n = -d; return true; }
            bool hit = false;
            for (int i = 0; i < 4; i++) hit |= RaySegment(o, d, max, c[i], c[(i + 1) % 4], ref t, ref n);
            return hit;
        }

        internal override Vector2 Closest(Vector2 p, out Vector2 n)
        {
            Vector2[] c = Corners();
            Vector2 best = c[0];
            for (int i = 0; i < 4; i++)
            {
                Vector2 q = ClosestOnSegment(p, c[i], c[(i + 1) % 4]);
                if (i == 0 || (q - p).sqrMagnitude < (best - p).sqrMagnitude) best = q;
            }
            n = Facing(p, best);
            return best;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        void World(out Vector2 c, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(offset);
            r = 0.5f * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            Vector2 c; float r;
            World(out c, out r);
            min = c - new Vector2(r, r); max = c + new Vector2(r, r);
        }

        internal override bool Ray(Vector2 o, Vector2 d, float max, out float t, out Vector2 n)
        {
            Vector2 c; float r;
            World(out c, out r);
            Vector2 m = o - c;
            t = float.PositiveInfinity; n = Vector2.zero;
            float b = Vector2.Dot(m, d), q = Vector2.Dot(m, m) - r * r;
            if (q <= 0) { t = 0; n = -d; return true; }
            float disc = b * b - q;
            if (b > 0 || disc < 0) return false;
            float hitT = -b - Mathf.Sqrt(disc);
            if (hitT > max) return false;
            t = hitT; n = (o + d * t - c).normalized;
            return true;
        }

        internal override Vector2 Closest(Vector2 p, out Vector2 n)
        {
            Vector2 c; float r;
            World(out c, out r);
            n = Facing(p, c);
            return c + n * r;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();
        // The layer pairs that do not collide (the project's Physics 2D settings).
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        static (int, int) LayerPair(int x, int y) { return (Math.Min(x, y), Math.Max(x, y)); }

        public static void IgnoreLayerCollision(int layer1, int layer2) { ignoredLayers.Add(LayerPair(layer1, layer2)); }

        static bool Ignored(Collider2D a, Collider2D b) { return ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer)); }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook() { EngineHost.PhysicsStep = Step; }

        internal static List<T> Live<T>(List<T> all, Func<T, bool> live) where T : Component
        {
            all.RemoveAll(c => c.m_Destroyed);
            return all.FindAll(c => live(c));
        }
        static List<Collider2D> Colliders() { return Live(colliders, c => c.Live); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D hit = new RaycastHit2D();
            if (direction.sqrMagnitude < 1e-12f) return hit;
            Vector2 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t; Vector2 n;
                if (!c.Ray(origin, d, distance, out t, out n) || t >= best) continue;
                best = t;
                hit.collider = c; hit.normal = n; hit.point = origin + d * t;
                hit.fraction = float.IsInfinity(distance) ? 0 : t / distance;
            }
            return hit;
        }

        // The first solid edge that the bounds of the body's solid colliders reach from its front on the move (a body rises
        // through an edge from below, as onto a rail, and stops on it from above): the fraction of the move up to it (1
        // when none), its normal facing the body.
        internal static RaycastHit2D Sweep(Rigidbody2D body, Vector2 move)
        {
            RaycastHit2D hit = new RaycastHit2D { fraction = 1 };
            float length = move.magnitude;
            if (length < 1e-6f) return hit;
            Vector2 d = move / length;
            List<Collider2D> all = Colliders();
            foreach (Collider2D c in all)
            {
                if (c.isTrigger || c is EdgeCollider2D || c.attachedRigidbody != body) continue;
                Vector2 min, max;
                c.Box(out min, out max);
                // How far the bounds reach from their centre along the move.
                float reach = (Mathf.Abs(d.x) * (max.x - min.x) + Mathf.Abs(d.y) * (max.y - min.y)) / 2, t;
                Vector2 n;
                foreach (Collider2D e in all)
                    if (e is EdgeCollider2D edge && !e.isTrigger && e.attachedRigidbody != body && !Ignored(c, e) && edge.Ray((min + max) / 2, d, length + reach, true, out t, out n)
                        && (t - reach) / length < hit.fraction)
                    { hit.fraction = Mathf.Max(0, (t - reach) / length); hit.normal = n; hit.collider = e; }
            }
            return hit;
        }

        static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Live(bodies, b => b.gameObject.live)) rb.Step(dt);

            List<Collider2D> all = Colliders();
            int count = all.Count;
            var rbs = new Rigidbody2D[count];
            var min = new Vector2[count];
            var max = new Vector2[count];
            for (int i = 0; i < count; i++) { rbs[i] = all[i].attachedRigidbody; all[i].Box(out min[i], out max[i]); }

            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            var sends = new List<(Collider2D, Collider2D, string)>();
            for (int i = 0; i < count; i++)
                for (int j = i + 1; j < count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if ((rbs[i] == null && rbs[j] == null) || rbs[i] == rbs[j] || Ignored(a, b)) continue;
                    if (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y) continue;
                    bool aEdge = a is EdgeCollider2D, bEdge = b is EdgeCollider2D;
                    if ((aEdge && bEdge) || (aEdge && !a.Touches(min[j], max[j])) || (bEdge && !b.Touches(min[i], max[i]))) continue;
                    if (a is BoxCollider2D boxA && b is BoxCollider2D boxB && !boxA.Overlaps(boxB)) continue;
                    // As in Unity, solid contacts need a dynamic (non-kinematic) body; triggers need any body.
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (rbs[i] == null || rbs[i].isKinematic) && (rbs[j] == null || rbs[j].isKinematic)) continue;
                    var key = (a, b);
                    now[key] = trigger;
                    bool was;
                    sends.Add((a, b, (trigger ? "OnTrigger" : "OnCollision") + (touching.TryGetValue(key, out was) && was == trigger ? "Stay2D" : "Enter2D")));
                }
            foreach (var pair in touching)
                if (!now.ContainsKey(pair.Key)) sends.Add((pair.Key.Item1, pair.Key.Item2, pair.Value ? "OnTriggerExit2D" : "OnCollisionExit2D"));
            touching = now;

            foreach (var (a, b, message) in sends)
            {
                Send(a, b, message);
                Send(b, a, message);
            }
        }

        // Delivers `message` about `other` to self's GameObject and to its rigidbody's GameObject.
        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self == null || other == null) return;
            object arg = other;
            if (message.StartsWith("OnCollision"))
            {
                Rigidbody2D rs = self.attachedRigidbody, ro = other.attachedRigidbody;
                // The normal faces self, away from the other's surface; an edge's own surface gives the contact with an edge.
                Vector2 n, p = self is EdgeCollider2D ? self.Closest(other.bounds.center, out n) : other.Closest(self.bounds.center, out n);
                if (self is EdgeCollider2D) n = -n;
                arg = new Collision2D
                {
                    collider = other,
                    contacts = new[] { new ContactPoint2D { point = p, normal = n } },
                    relativeVelocity = (ro != null ? ro.velocity : Vector2.zero) - (rs != null ? rs.velocity : Vector2.zero)
                };
            }
            GameObject go = self.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}

// Plain stand-in for UnityEngine's 2D physics: bodies move by velocity, gravity, forces and drag each fixed step;
// circle and box colliders give trigger messages and ray, line and circle queries. No collision response. It is no engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        internal static readonly string[] s_Names = new string[32];
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
        internal static void Reset()
        {
            Array.Clear(s_Names, 0, 32);
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI";
        }
        static LayerMask() { Reset(); }
    }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class Rigidbody2D : Component
    {
        Vector2 m_Velocity;
        Vector2? m_MovePosition;
        float? m_MoveRotation;
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool IsSleeping { get; private set; }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; IsSleeping = false; } }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float rotation
        {
            get { return transform.rotation.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }
        public void MovePosition(Vector2 position) { m_MovePosition = position; }
        public void MoveRotation(float angle) { m_MoveRotation = angle; }
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
        /// <summary>
        /// Torque is divided by mass here, unlike Unity, which divides by the body's rotational
        /// inertia.
        /// </summary>
        public void AddTorque(float torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime; }
        public void Sleep() { IsSleeping = true; }

        internal void Step(float dt)
        {
            if (m_MovePosition.HasValue) { position = m_MovePosition.Value; m_MovePosition = null; }
            if (m_MoveRotation.HasValue) { rotation = m_MoveRotation.Value; m_MoveRotation = null; }
            if (isKinematic || IsSleeping) return;
            m_Velocity += Physics2D.gravity * gravityScale * dt;
            m_Velocity *= 1f / (1f + drag * dt);
            angularVelocity *= 1f / (1f + angularDrag * dt);
            var p = transform.position;
            transform.position = new Vector3(p.x + m_Velocity.x * dt, p.y + m_Velocity.y * dt, p.z);
            if (angularVelocity != 0f) rotation = rotation + angularVelocity * dt;
        }
        internal override void CopiedFrom(Component src) { m_MovePosition = null; m_MoveRotation = null; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody2D>(); if (rb) return rb; } return null; }
        }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal float Scale { get { var s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal virtual bool Overlaps(Collider2D other) { return false; }
        internal virtual bool OverlapsCircle(Vector2 c, float r) { return false; }
        // Distance along the ray (direction normalized) to the shape, or -1.
        internal virtual float Ray(Vector2 origin, Vector2 dir, float max, out Vector2 normal) { normal = Vector2.zero; return -1f; }
        internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { return radius * Scale; } }
        internal override bool OverlapsCircle(Vector2 c, float r) { return (Center - c).sqrMagnitude <= (WorldRadius + r) * (WorldRadius + r); }
        internal override bool Overlaps(Collider2D other) { return other.OverlapsCircle(Center, WorldRadius); }
        internal override float Ray(Vector2 o, Vector2 d, float max, out Vector2 normal)
        {
            Vector2 m = o - Center;
            float r = WorldRadius, b = Vector2.Dot(m, d), c = m.sqrMagnitude - r * r;
            normal = -d;
            if (c <= 0f) return 0f;
            float disc = b * b - c;
            if (b > 0f || disc < 0f) return -1f;
            float t = -b - (float)Math.Sqrt(disc);
            if (t > max) return -1f;
            normal = (m + d * t).normalized;
            return t;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f); } }
        Vector2 ToLocal(Vector2 p)
        {
            var v = Quaternion.Inverse(transform.rotation) * (Vector3)(p - Center);
            return new Vector2(v.x, v.y);
        }
        internal override bool OverlapsCircle(Vector2 c, float r)
        {
            var l = ToLocal(c); var h = Half;
            var closest = new Vector2(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y));
            return (l - closest).sqrMagnitude <= r * r;
        }
        Vector2[] Corners()
        {
            var h = Half; var rot = transform.rotation; var c = Center;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                .Select(p => c + (Vector2)(rot * (Vector3)p)).ToArray();
        }
        internal override bool Overlaps(Collider2D other)
        {
            if (!(other is BoxCollider2D box)) return other.Overlaps(this);
            var a = Corners(); var b = box.Corners();
            foreach (var poly in new[] { a, b })
                for (int i = 0; i < 4; i++)
                {
                    var edge = poly[(i + 1) % 4] - poly[i];
                    var axis = new Vector2(-edge.y, edge.x);
                    float aMin = a.Min(p => Vector2.Dot(p, axis)), aMax = a.Max(p => Vector2.Dot(p, axis));
                    float bMin = b.Min(p => Vector2.Dot(p, axis)), bMax = b.Max(p => Vector2.Dot(p, axis));
                    if (aMax < bMin || bMax < aMin) return false;
                }
            return true;
        }
        internal override float Ray(Vector2 o, Vector2 d, float max, out Vector2 normal)
        {
            var lo = ToLocal(o); var inv = Quaternion.Inverse(transform.rotation) * (Vector3)d;
            var ld = new Vector2(inv.x, inv.y); var h = Half;
            float tMin = 0f, tMax = max; int axisHit = -1; float sign = 0f;
            for (int i = 0; i < 2; i++)
            {
                float po = i == 0 ? lo.x : lo.y, pd = i == 0 ? ld.x : ld.y, e = i == 0 ? h.x : h.y;
                if (Math.Abs(pd) < 1e-8f) { if (po < -e || po > e) { normal = Vector2.zero; return -1f; } continue; }
                float t1 = (-e - po) / pd, t2 = (e - po) / pd, s = -1f;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tMin) { tMin = t1; axisHit = i; sign = s; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) { normal = Vector2.zero; return -1f; }
            }
            var ln = axisHit == 0 ? new Vector3(sign, 0f, 0f) : axisHit == 1 ? new Vector3(0f, sign, 0f) : (Vector3)(-ld);
            normal = (Vector2)(transform.rotation * ln);
            return tMin;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform { get { return collider ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public class Physics2D
    {
        static readonly bool[,] s_Ignore = new bool[32, 32];
        static readonly HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        internal static void Reset() { Array.Clear(s_Ignore, 0, s_Ignore.Length); s_Contacts.Clear(); gravity = new Vector2(0f, -9.81f); }
        // A collider that is switched off, deactivated or despawned loses its contacts, so coming back gives Enter.
        internal static void Forget(Collider2D c) { s_Contacts.RemoveWhere(p => p.Item1 == c || p.Item2 == c); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { s_Ignore[layer1, layer2] = s_Ignore[layer2, layer1] = ignore; }

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in World.Objects.ToArray())
                if (go.activeInHierarchy) foreach (var c in go.m_Components) if (c is Collider2D col && col.Live) list.Add(col);
            return list;
        }

        internal static void Simulate(float dt)
        {
            foreach (var go in World.Objects.ToArray())
                if (go.activeInHierarchy) { var rb = go.GetComponent<Rigidbody2D>(); if (rb) rb.Step(dt); }
            var cols = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Pairs where neither collider is a trigger are skipped, so
                    // OnCollisionEnter2D, OnCollisionStay2D and OnCollisionExit2D are never sent,
                    // unlike Unity, which sends them for solid contacts.
                    if (!a.isTrigger && !b.isTrigger || s_Ignore[a.gameObject.layer, b.gameObject.layer]) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (!ra && !rb || ra && ra == rb) continue;
                    if (a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var pair in now)
            {
                string message = s_Contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Notify(pair.Item1, pair.Item2, message);
            }
            foreach (var pair in s_Contacts.Where(p => !now.Contains(p)).ToArray()) Notify(pair.Item1, pair.Item2, "OnTriggerExit2D");
            s_Contacts.Clear();
            foreach (var pair in now) if (pair.Item1.Live && pair.Item2.Live) s_Contacts.Add(pair);
        }

        // Each side hears of the other on its own object, and on its body's object when that is another.
        static void Notify(Collider2D a, Collider2D b, string message)
        {
            SendTo(a, b, message);
            SendTo(b, a, message);
        }
        static void SendTo(Collider2D self, Collider2D other, string message)
        {
            if (!self || !other) return;
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.Live) World.Send(mb, message, other);
        }

        static bool InMask(Collider2D c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            var d = direction.normalized;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                float t = c.Ray(origin, d, distance, out var normal);
                if (t < 0f) continue;
                hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, normal = normal, distance = t, fraction = distance > 0f ? t / distance : 0f });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask).FirstOrDefault();
        }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            return Cast(start, end - start, (end - start).magnitude, layerMask).FirstOrDefault();
        }
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
        {
            var hits = Cast(start, end - start, (end - start).magnitude, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders().Where(c => InMask(c, layerMask) && c.OverlapsCircle(point, radius))
                .OrderBy(c => (c.Center - point).sqrMagnitude).ToArray();
        }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }
    }

    // 3D physics: state only.
    public class Collider : Component { public bool enabled { get; set; } = true; }
    public struct RaycastHit { public float distance { get; set; } }
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// This empty body leaves the body as it is, unlike Unity, where Sleep puts the rigidbody
        /// to sleep.
        /// </summary>
        public void Sleep() { }
    }
}

// Stand-in of the Unity engine (2D physics: Collider2D, Rigidbody2D, Physics2D...): bodies move by their velocity; overlaps send trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        /// <summary>
        /// Unity's Bounds also tests the z axis, but this stub tests only x and y, so depth never
        /// keeps a point or a box apart.
        /// </summary>
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y;
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
        public ContactFilter2D NoFilter() { useTriggers = true; useLayerMask = false; layerMask = -1; return this; }
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
        internal bool Accepts(Collider2D c) => (useTriggers || !c.isTrigger) && (!useLayerMask || (layerMask.value & (1 << c.gameObject.layer)) != 0);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public sealed class Rigidbody2D : Component
    {
        internal Vector2? m_MoveTo;
        [field: SerializeField] public Vector2 velocity { get; set; }
        public Vector2 linearVelocity { get => velocity; set => velocity = value; }
        [field: SerializeField] public float gravityScale { get; set; } = 1f;
        [field: SerializeField] public bool simulated { get; set; } = true;
        [field: SerializeField] public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void MovePosition(Vector2 target) => m_MoveTo = target;
        // A force acts as an impulse on the velocity (unit mass, no drag, no gravity: the game is top-down).
        public void AddForce(Vector2 force) => velocity += force;
    }

    public abstract class Collider2D : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }
        [SerializeField] Vector2 m_Offset;
        internal bool m_Reshaped;
        // A changed offset rebuilds the shape, as in Unity: on the next step its contacts end (Exit) and begin again (Enter).
        public Vector2 offset { get => m_Offset; set { m_Reshaped |= value != m_Offset; m_Offset = value; } }
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>(true);
        internal Vector2 Center => transform.TransformPoint(offset);
        public abstract Bounds bounds { get; }
        internal abstract bool Contains(Vector2 p);
        internal bool Simulated => isActiveAndEnabled && !Engine.IsAsset(gameObject) && (attachedRigidbody == null || attachedRigidbody.simulated);

        /// <summary>
        /// Unity answers from the contacts found in the last simulation step, but this stub tests
        /// the current shapes, so a collider that has just moved answers at once.
        /// </summary>
        public bool IsTouching(Collider2D other) => Simulated && other.Simulated && Physics2D.Overlaps(this, other);
        public int OverlapCollider(ContactFilter2D filter, Collider2D[] results) => Fill(Overlapping(filter, false), results);
        public int OverlapCollider(ContactFilter2D filter, List<Collider2D> results) => Fill(Overlapping(filter, false), results);
        public int GetContacts(ContactFilter2D filter, Collider2D[] results) => Fill(Overlapping(filter, true), results);

        IEnumerable<Collider2D> Overlapping(ContactFilter2D filter, bool contacts) => Physics2D.All()
            .Where(c => c != this && Simulated && filter.Accepts(c) && (!contacts || attachedRigidbody != null || c.attachedRigidbody != null) && Physics2D.Overlaps(this, c));

        static int Fill(IEnumerable<Collider2D> found, Collider2D[] results)
        {
            var element = results.GetType().GetElementType();   // arrays are covariant: a BoxCollider2D[] takes only boxes
            int n = 0;
            foreach (var c in found) if (n < results.Length && element.IsInstanceOfType(c)) results[n++] = c;
            return n;
        }
        static int Fill(IEnumerable<Collider2D> found, List<Collider2D> results) { results.Clear(); results.AddRange(found); return results.Count; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = Vector2.one;
        [field: SerializeField] public float edgeRadius { get; set; }
        // World shape: an axis-aligned box around the rotated, scaled box.
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var half = new Vector2(Mathf.Abs(size.x * s.x) / 2 + edgeRadius, Mathf.Abs(size.y * s.y) / 2 + edgeRadius);
                var rot = transform.rotation;
                var ex = rot * new Vector3(half.x, 0, 0);
                var ey = rot * new Vector3(0, half.y, 0);
                var ext = new Vector3(Mathf.Abs(ex.x) + Mathf.Abs(ey.x), Mathf.Abs(ex.y) + Mathf.Abs(ey.y), 0);
                return new Bounds(Center, ext * 2);
            }
        }
        internal override bool Contains(Vector2 p) => bounds.Contains(p);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        public override Bounds bounds => new Bounds(Center, Vector3.one * (2 * WorldRadius));
        internal override bool Contains(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D a, Collider2D b, bool trigger)> s_Contacts = new HashSet<(Collider2D, Collider2D, bool)>();

        internal static IEnumerable<Collider2D> All() => Engine.Live<Collider2D>().Where(c => c.Simulated);

        internal static Collider2D[] OverlapPointAll(Vector2 point) => All().Where(c => c.Contains(point)).ToArray();

        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float r = ca.WorldRadius + cb.WorldRadius;
                return (ca.Center - cb.Center).sqrMagnitude < r * r;
            }
            if (a is CircleCollider2D) (a, b) = (b, a);
            if (b is CircleCollider2D circle)
            {
                var box = a.bounds;
                Vector2 c = circle.Center;
                var nearest = new Vector2(Mathf.Clamp(c.x, box.min.x, box.max.x), Mathf.Clamp(c.y, box.min.y, box.max.y));
                return (nearest - c).sqrMagnitude < circle.WorldRadius * circle.WorldRadius;
            }
            // Two boxes are compared by their axis-aligned bounds, so a rotated box overlaps more
            // than Unity's oriented box would.
            Bounds p = a.bounds, q = b.bounds;
            return p.min.x < q.max.x && p.max.x > q.min.x && p.min.y < q.max.y && p.max.y > q.min.y;
        }

        // One physics step: bodies move, then overlaps are compared with the last step's to send Enter/Stay/Exit.
        internal static void Simulate(float dt)
        {
            foreach (var rb in Engine.Live<Rigidbody2D>().ToArray())
            {
                if (!rb.simulated || rb.bodyType == RigidbodyType2D.Static) continue;
                // Bodies only move by MovePosition or by their velocity, and overlapping bodies
                // are never pushed apart, where Unity's solver would separate colliding dynamic
                // bodies.
                if (rb.m_MoveTo is Vector2 target) { rb.position = target; rb.m_MoveTo = null; }
                else if (rb.velocity != Vector2.zero) rb.position += rb.velocity * dt;
            }

            var colliders = All().ToArray();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var boxes = colliders.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j])) continue;
                    if (!boxes[i].Intersects(boxes[j]) || !Overlaps(colliders[i], colliders[j])) continue;
                    var (a, b) = colliders[i].GetInstanceID() < colliders[j].GetInstanceID() ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]);
                    // Any overlapping pair with at least one body gets messages here, while Unity
                    // sends no collision messages between a kinematic body and a static collider
                    // or another kinematic body unless full kinematic contacts are enabled.
                    now.Add((a, b, a.isTrigger || b.isTrigger));
                }

            var kept = s_Contacts.Where(k => now.Contains(k) && !k.a.m_Reshaped && !k.b.m_Reshaped).ToHashSet();
            foreach (var c in colliders) c.m_Reshaped = false;
            foreach (var (a, b, trigger) in s_Contacts.Except(kept).ToArray())
                Notify(a, b, trigger, "Exit");
            foreach (var (a, b, trigger) in now)
                Notify(a, b, trigger, kept.Contains((a, b, trigger)) ? "Stay" : "Enter");
            s_Contacts = now;
        }

        // Trigger and collision messages go to both colliders' objects and to each attached body's object; disabled behaviours get them too, as in Unity.
        static void Notify(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            Send(a, b, trigger, phase);
            Send(b, a, trigger, phase);
        }

        static void Send(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (Object.IsNull(self)) return;
            var message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            object arg = trigger ? (object)other : new Collision2D { collider = other, otherCollider = self };
            Engine.SendToObject(self.gameObject, message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, message, arg);
        }

        internal static void Clear() => s_Contacts.Clear();
    }
}

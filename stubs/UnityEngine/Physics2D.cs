// Stand-in for the Unity engine: 2D physics reduced to velocity integration, box overlap triggers and a point-pick raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal virtual Vector2 Size { get { return Vector2.one; } }

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        internal Rigidbody2D AttachedBody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parentTransform)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb is not null) return rb;
                }
                return null;
            }
        }

        /// <summary>
        /// The box is axis-aligned and centred on the transform, with no rotation or offset, unlike
        /// Unity, whose box turns with the transform.
        /// </summary>
        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 c = transform.position, s = transform.lossyScale;
            float hx = Math.Abs(Size.x * s.x) / 2, hy = Math.Abs(Size.y * s.y) / 2;
            min = new Vector2(c.x - hx, c.y - hy);
            max = new Vector2(c.x + hx, c.y + hy);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public sealed class Rigidbody2D : Component
    {
        Vector2 force;
        float torque;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public bool simulated { get; set; } = true;

        public void AddForce(Vector2 force) { this.force = this.force + force; }
        public void AddTorque(float torque) { this.torque += torque; }

        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                Vector2 v = velocity + force * dt;
                v.y += gravityScale * -9.81f * dt;
                velocity = v;
                // angularVelocity only accumulates and never turns the transform, and force and
                // torque act as accelerations with no mass, while Unity rotates the body and
                // divides force by mass.
                angularVelocity += torque * dt;
            }
            force = Vector2.zero;
            torque = 0;
            if (bodyType != RigidbodyType2D.Static) transform.position = transform.position + (Vector3)(velocity * dt);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider is null ? null : collider.transform; } }
    }

    public class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        /// <summary>The layer collision matrix (a project setting): colliders on the two layers never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(pair); else ignoredLayers.Remove(pair);
        }

        /// <summary>Point pick: the first live collider whose box holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // Direction and distance are ignored and hits come in Engine.all order, where Unity
            // casts along the ray and returns the nearest hit.
            foreach (Collider2D c in Colliders())
            {
                c.Bounds(out Vector2 min, out Vector2 max);
                if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y)
                    return new RaycastHit2D { collider = c };
            }
            return new RaycastHit2D();
        }

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject g in Engine.all)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is Collider2D col && col.Live) list.Add(col);
            return list;
        }

        // Once a frame: move the bodies, then send OnTriggerEnter2D to both sides of each pair that starts overlapping.
        internal static void Step(float dt)
        {
            foreach (GameObject g in Engine.all.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                {
                    Rigidbody2D rb = g.GetComponent<Rigidbody2D>();
                    if (rb is not null && rb.simulated && dt > 0) rb.Integrate(dt);
                }
            List<Collider2D> cols = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            var bodies = new Rigidbody2D[cols.Count];
            for (int i = 0; i < cols.Count; i++) bodies[i] = cols[i].AttachedBody;
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody2D a = bodies[i], b = bodies[j];
                    if (a is null && b is null) continue;
                    if ((a is not null && !a.simulated) || (b is not null && !b.simulated) || ReferenceEquals(a, b)) continue;
                    int la = cols[i].gameObject.layer, lb = cols[j].gameObject.layer;
                    if (ignoredLayers.Contains((Math.Min(la, lb), Math.Max(la, lb)))) continue;
                    cols[i].Bounds(out Vector2 minA, out Vector2 maxA);
                    cols[j].Bounds(out Vector2 minB, out Vector2 maxB);
                    // Every overlapping pair acts as a trigger, since there is no isTrigger flag,
                    // bodies pass through each other, and no stay, exit or collision messages
                    // follow, unlike Unity.
                    if (minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y)
                    {
                        var pair = (cols[i], cols[j]);
                        now.Add(pair);
                        if (!touching.Contains(pair)) entered.Add(pair);
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in entered)
            {
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
        }

        static void SendTrigger(Collider2D self, Collider2D other)
        {
            if (self.destroyed || other.destroyed) return;
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Engine.FindMethod(mb.GetType(), "OnTriggerEnter2D", 1) != null)
                    Engine.Call(mb, "OnTriggerEnter2D", other);
        }

        internal static void Reset() { touching.Clear(); ignoredLayers.Clear(); }
    }
}

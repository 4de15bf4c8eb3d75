// Stand-in for Unity's physics: colliders (boxes by their world bounds, spheres and capsules by their round shape), trigger
// messages each physics step, raycasts against solid colliders, and rigidbodies moved by MovePosition/AddForce with drag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }
        public bool Contains(Vector3 p)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }
        // distance along the ray to the box, or -1 when it misses
        internal float Hit(Vector3 origin, Vector3 dir)
        {
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return -1;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        protected virtual Vector3 LocalExtents { get { return Vector3.one * 0.5f; } }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // a sphere or capsule: the segment that its radius sweeps, in the world
        internal virtual bool Round(out Vector3 a, out Vector3 b, out float radius)
        {
            a = b = Vector3.zero;
            radius = 0;
            return false;
        }

        public Bounds bounds
        {
            get
            {
                Vector3 a, b;
                float radius;
                if (Round(out a, out b, out radius))
                    return new Bounds((a + b) * 0.5f, new Vector3(Math.Abs(b.x - a.x), Math.Abs(b.y - a.y), Math.Abs(b.z - a.z)) + Vector3.one * (2 * radius));
                Vector3 s = transform.lossyScale;
                Vector3 e = Vector3.Scale(LocalExtents, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
                var world = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.TransformPoint(LocalCenter), world * 2f);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalCenter { get { return center; } }
        protected override Vector3 LocalExtents { get { return size * 0.5f; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override bool Round(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            a = b = transform.TransformPoint(center);
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        // upright, as the scripts' capsules are
        internal override bool Round(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            Vector3 c = transform.TransformPoint(center), half = transform.up * Math.Max(0f, height * Math.Abs(s.y) / 2 - r);
            a = c - half;
            b = c + half;
            return true;
        }
    }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public Vector3 velocity;
        [NonSerialized] Vector3? movePosition;
        [NonSerialized] Quaternion? moveRotation;

        public void MovePosition(Vector3 position) { movePosition = position; }
        public void MoveRotation(Quaternion rot) { moveRotation = rot; }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        /// <summary>
        /// Bodies pass through solid colliders here and are stopped only by the floor at y = 0,
        /// whereas Unity's bodies collide with solid colliders and have no built-in floor.
        /// </summary>
        internal void Step(float dt)
        {
            if (movePosition.HasValue) transform.position = movePosition.Value;
            if (moveRotation.HasValue) transform.rotation = moveRotation.Value;
            movePosition = null;
            moveRotation = null;
            if (useGravity) velocity += Physics.gravity * dt;
            Vector3 p = transform.position + velocity * dt;
            // the arena's floor
            if (p.y < 0)
            {
                p.y = 0;
                velocity.y = Math.Max(0f, velocity.y);
            }
            transform.position = p;
            velocity *= Math.Max(0f, 1f - drag * dt);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform
        {
            get
            {
                Rigidbody rb = collider.attachedRigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        static List<Collider> ActiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.enabled) list.Add(c);
            return list;
        }

        // the physics step: bodies move, then overlapping triggers send their messages to both sides
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Rigidbody rb in go.GetComponents<Rigidbody>()) rb.Step(dt);

            List<Collider> colliders = ActiveColliders();
            var bounds = colliders.ConvertAll(c => c.bounds);
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Pairs of two solid colliders are skipped, so OnCollisionEnter,
                    // OnCollisionStay and OnCollisionExit are never sent, unlike in Unity.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    // as in Unity, a pair needs a rigidbody, and the colliders of one body don't meet
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == rb) continue;
                    if (bounds[i].Intersects(bounds[j]) && Meet(a, b)) now.Add(Tuple.Create(a, b));
                }
            }
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(pair, message);
            }
            foreach (var pair in touching)
            {
                // as in Unity, a collider that is switched off or removed sends no exit
                if (now.Contains(pair) || !Alive(pair.Item1) || !Alive(pair.Item2)) continue;
                Send(pair, "OnTriggerExit");
            }
            touching = now;
            ParticleSystem.SendTriggers();
        }

        // boxes meet by their bounds; a round collider meets by its distance from the other's shape
        static bool Meet(Collider a, Collider b)
        {
            Vector3 a0, a1, b0, b1;
            float ra, rb;
            if (!a.Round(out a0, out a1, out ra)) return !b.Round(out b0, out b1, out rb) || Meet(b, a);
            bool round = b.Round(out b0, out b1, out rb);
            Bounds box = b.bounds;
            // the distance from a point of a's segment to b is convex along it, so a ternary search finds its least
            Func<float, float> distance = t =>
            {
                Vector3 p = Vector3.Lerp(a0, a1, t);
                if (round) return Vector3.Distance(p, Closest(b0, b1, p)) - rb;
                Vector3 q = new Vector3(Math.Clamp(p.x, box.min.x, box.max.x), Math.Clamp(p.y, box.min.y, box.max.y), Math.Clamp(p.z, box.min.z, box.max.z));
                return Vector3.Distance(p, q);
            };
            float lo = 0, hi = 1;
            for (int i = 0; i < 40 && a0 != a1; i++)   // a sphere's segment is a point: nothing to search
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (distance(m1) < distance(m2)) hi = m2; else lo = m1;
            }
            return distance((lo + hi) / 2) <= ra;
        }

        static Vector3 Closest(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float length = ab.sqrMagnitude;
            return length < 1e-12f ? a : Vector3.Lerp(a, b, Vector3.Dot(p - a, ab) / length);
        }

        static bool Alive(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        static void Send(Tuple<Collider, Collider> pair, string message)
        {
            if (Alive(pair.Item1) && Alive(pair.Item2)) Engine.SendToObject(pair.Item1.gameObject, message, pair.Item2);
            if (Alive(pair.Item1) && Alive(pair.Item2)) Engine.SendToObject(pair.Item2.gameObject, message, pair.Item1);
        }

        // hits solid colliders that the ray crosses, not one it starts inside
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            // Triggers are left out and layers are ignored, whereas Unity hits triggers by default
            // and leaves out the Ignore Raycast layer. Spheres and capsules are hit at their
            // bounding box, not at their round surface.
            foreach (Collider c in ActiveColliders())
            {
                if (c.isTrigger) continue;
                Bounds b = c.bounds;
                if (b.Contains(origin)) continue;
                float t = b.Hit(origin, dir);
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, point = origin + dir * t, distance = t };
                }
            }
            return best < float.MaxValue;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance);
        }

        internal static void Reset() { touching.Clear(); }
    }
}

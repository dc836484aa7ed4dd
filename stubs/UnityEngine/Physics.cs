// Stand-in for the engine's physics, kept plain: colliders are axis-aligned boxes, bodies move by
// velocity without gravity and stop at the first solid collider, and contacts raise the
// collision and trigger messages. Not the engine itself: only the members the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 HalfSize { get { return 0.5f * Vector3.one; } }

        internal Vector3 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale, h = HalfSize;
                return new Vector3(Math.Abs(s.x) * h.x, Math.Abs(s.y) * h.y, Math.Abs(s.z) * h.z);
            }
        }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        internal Rigidbody AttachedBody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { Rigidbody b = t.GetComponent<Rigidbody>(); if (b) { return b; } }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize { get { return 0.5f * size; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        /// <summary>
        /// A capsule counts here as its bounding box standing upright along Y; Unity tests the
        /// rounded shape and can also lay it along X or Z by its direction setting.
        /// </summary>
        internal override Vector3 HalfSize { get { return new Vector3(radius, Math.Max(radius, height / 2), radius); } }
    }

    /// <summary>
    /// A wheel is only a plain unit box in this stub, with none of Unity's suspension or tyre
    /// behaviour.
    /// </summary>
    public class WheelCollider : Collider { }

    /// <summary>
    /// Only a unit box here; none of Unity's Move, SimpleMove or isGrounded members exist.
    /// </summary>
    public class CharacterController : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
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
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { ignored.Clear(); touching.Clear(); }

        public static void IgnoreCollision(Collider a, Collider b) { ignored.Add((a, b)); ignored.Add((b, a)); }

        static List<Collider> LiveColliders()
        {
            return EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance);
            hit = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hit, maxDistance);
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity); }

        static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            // Only layer 2 is skipped; Unity's overloads also take a layer mask and a trigger
            // setting, which this stub lacks.
            foreach (Collider c in LiveColliders().Where(c => c.gameObject.layer != 2))
            {
                if (Enter(ray.origin, ray.direction, c.transform.position, c.Extents, out float t, out Vector3 normal) && t <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = c, point = ray.origin + ray.direction * t, normal = normal, distance = t });
                }
            }
            return hits.ToArray();
        }

        /// <summary>Where a path from origin along dir first enters the box; false when it starts
        /// inside or misses.</summary>
        static bool Enter(Vector3 origin, Vector3 dir, Vector3 center, Vector3 ext, out float t, out Vector3 normal)
        {
            t = 0;
            normal = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - ext[i], hi = center[i] + ext[i];
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (origin[i] < lo || origin[i] > hi) { return false; }
                    continue;
                }
                float t1 = (lo - origin[i]) / dir[i], t2 = (hi - origin[i]) / dir[i];
                if (t1 > t2) { (t1, t2) = (t2, t1); }
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
            }
            if (axis < 0 || near < 0 || near > far) { return false; }
            t = near;
            Vector3 n = Vector3.zero;
            n[axis] = dir[axis] > 0 ? -1 : 1;
            normal = n;
            return true;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position, e = a.Extents + b.Extents;
            return Math.Abs(d.x) <= e.x + 1e-3f && Math.Abs(d.y) <= e.y + 1e-3f && Math.Abs(d.z) <= e.z + 1e-3f;
        }

        static bool CanMeet(Collider a, Collider b, Dictionary<Collider, Rigidbody> bodies)
        {
            return a.gameObject != b.gameObject && !ignored.Contains((a, b)) && (bodies[a] || bodies[b]) && bodies[a] != bodies[b];
        }

        /// <summary>Moves the bodies, then raises the messages of the contacts that began.</summary>
        internal static void Step(float dt)
        {
            List<Collider> colliders = LiveColliders();
            Dictionary<Collider, Rigidbody> bodies = colliders.ToDictionary(c => c, c => c.AttachedBody);
            var now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody body in EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                // angularVelocity and mass are never applied, so bodies neither turn nor push one
                // another as Unity's would.
                if (body.isKinematic || body.velocity == Vector3.zero) { continue; }
                Vector3 start = body.position, move = body.velocity * dt;
                float length = move.magnitude, stop = length;
                List<Collider> own = colliders.Where(c => bodies[c] == body).ToList();
                var crossed = new List<(Collider mine, Collider other, float t)>();
                foreach (Collider mine in own)
                {
                    foreach (Collider other in colliders.Where(o => CanMeet(mine, o, bodies)))
                    {
                        Vector3 offset = mine.transform.position - start;
                        if (Enter(start + offset, move.normalized, other.transform.position, other.Extents + mine.Extents, out float t, out _) && t <= length)
                        {
                            crossed.Add((mine, other, t));
                            if (!mine.isTrigger && !other.isTrigger) { stop = Math.Min(stop, t); }
                        }
                    }
                }
                foreach (var c in crossed.Where(c => c.t <= stop)) { now.Add(Key(c.mine, c.other)); }
                body.position = start + move.normalized * stop;
                // A solid hit drops the whole velocity to zero; Unity would keep the sliding part
                // along the surface and apply bounce and friction.
                if (stop < length) { body.velocity = Vector3.zero; }
            }
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (CanMeet(colliders[i], colliders[j], bodies) && Overlap(colliders[i], colliders[j])) { now.Add(Key(colliders[i], colliders[j])); }
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now.Where(p => !before.Contains(p)).ToList())
            {
                if (pair.Item1.isTrigger || pair.Item2.isTrigger)
                {
                    EngineHost.SendToObject(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
                    EngineHost.SendToObject(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
                }
                else
                {
                    EngineHost.SendToObject(pair.Item1.gameObject, "OnCollisionEnter", new Collision { collider = pair.Item2 });
                    EngineHost.SendToObject(pair.Item2.gameObject, "OnCollisionEnter", new Collision { collider = pair.Item1 });
                }
            }
            // Only trigger exits are sent; Unity also raises OnCollisionExit and the Stay
            // messages, which never come here.
            foreach (var pair in before.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)).ToList())
            {
                EngineHost.SendToObject(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
                EngineHost.SendToObject(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
            }
        }

        static (Collider, Collider) Key(Collider a, Collider b)
        {
            return a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
        }
    }
}

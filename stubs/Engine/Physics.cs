// Stand-in for the game engine's physics (UnityEngine), kept plain: axis-aligned bounds (rotation
// ignored), bodies moved by gravity and velocity each physics step, trigger messages for
// overlapping pairs and collision messages for those with a dynamic body, bodies put back out of
// solid colliders (sliding friction on the ground), and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position + center, Vector3.zero);
        internal override void OnEngineDestroy() => gameObject.world?.physics.Forget(this);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public override Bounds bounds => new Bounds(transform.position + center, Vector3.one * radius * 2);
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 velocity { get; private set; }
        public override Bounds bounds => new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2));

        /// <summary>
        /// Moves by the full motion without checking any collider and always returns None. Unity's
        /// CharacterController instead stops at solid colliders, reports Sides, Above or Below
        /// contact, and sends OnControllerColliderHit.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return CollisionFlags.None;
            transform.position += motion;
            velocity = motion / Time.deltaTime;
            return CollisionFlags.None;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public Vector3 centerOfMass;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            velocity += Change(force, mode);
        }
        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force, ForceMode.Force);
        public void AddRelativeForce(Vector3 force, ForceMode mode) => AddForce(transform.rotation * force, mode);
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            angularVelocity += Change(torque, mode);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
        public void AddRelativeTorque(Vector3 torque) => AddTorque(transform.rotation * torque, ForceMode.Force);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => AddTorque(transform.rotation * torque, mode);

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                // Force and Acceleration change the velocity at once by one fixed step's worth.
                // Unity instead accumulates forces and applies them during the next physics step.
                case ForceMode.Force: return v / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        internal void Integrate(float dt)
        {
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1 - drag * dt);
            angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
            for (int i = 0; i < 3; i++)
            {
                if (((int)constraints & (2 << i)) != 0) velocity[i] = 0;
                if (((int)constraints & (16 << i)) != 0) angularVelocity[i] = 0;
            }
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        /// <summary>Sliding friction of a body resting on something below it.</summary>
        public static float friction = 0.6f;
        /// <summary>Whether ray casts hit triggers (the engine's project setting).</summary>
        public static bool queriesHitTriggers = true;
        const float Touch = 1e-3f;

        /// <summary>One client's contacts and ignored pairs.</summary>
        public class State
        {
            internal readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
            internal readonly Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();
            internal void Forget(Collider c)
            {
                foreach (var k in touching.Keys.Where(k => ReferenceEquals(k.Item1, c) || ReferenceEquals(k.Item2, c)).ToList()) touching.Remove(k);
            }
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.id < b.id ? (a, b) : (b, a);

        public static void IgnoreCollision(Collider a, Collider b) => IgnoreCollision(a, b, true);
        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (a == null || b == null) return;
            var s = World.current.physics;
            if (ignore) s.ignored.Add(Key(a, b)); else s.ignored.Remove(Key(a, b));
        }

        static List<Collider> Colliders(World w) =>
            w.ActiveObjects().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();

        internal static void Step(World w)
        {
            float dt = Time.fixedDeltaTime;
            var bodies = w.ActiveObjects().SelectMany(g => g.components.OfType<Rigidbody>()).Where(r => !r.isKinematic).ToList();
            foreach (Rigidbody r in bodies) r.Integrate(dt);

            List<Collider> cs = Colliders(w);
            var seen = new HashSet<(Collider, Collider)>();
            var inContact = new HashSet<Rigidbody>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider a = cs[i], b = cs[j];
                    if (a.destroyed || b.destroyed || !a.enabled || !b.enabled) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    bool movable = ra != null || rb != null || a is CharacterController || b is CharacterController;
                    if (!movable || (ra != null && ra == rb)) continue;
                    var key = Key(a, b);
                    if (w.physics.ignored.Contains(key)) continue;
                    if (!Overlap(a.bounds, b.bounds, out Vector3 normal, out float depth)) continue;
                    seen.Add(key);
                    if (ra != null) inContact.Add(ra);
                    if (rb != null) inContact.Add(rb);
                    bool known = w.physics.touching.ContainsKey(key);
                    if (a.isTrigger || b.isTrigger)
                    {
                        w.physics.touching[key] = true;
                        string msg = known ? "OnTriggerStay" : "OnTriggerEnter";
                        SendTo(a.gameObject, msg, b);
                        SendTo(b.gameObject, msg, a);
                        continue;
                    }
                    w.physics.touching[key] = false;
                    bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
                    Vector3 relative = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
                    if (da || db)
                    {
                        float share = da && db ? 0.5f : 1f;
                        if (da) PushOut(ra, normal, depth * share);
                        if (db) PushOut(rb, -normal, depth * share);
                    }
                    // OnCollisionEnter is sent only when a non-kinematic body takes part. Unlike
                    // Unity, this stub never sends OnCollisionStay or OnCollisionExit: a solid
                    // pair that stops touching is dropped from touching silently.
                    if (!known && (da || db))
                    {
                        SendTo(a.gameObject, "OnCollisionEnter", Hit(b, normal, relative));
                        SendTo(b.gameObject, "OnCollisionEnter", Hit(a, -normal, -relative));
                    }
                }
            foreach (var pair in w.physics.touching.ToList())
            {
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                // A pair switched off by its own message enters anew when switched on again.
                if (seen.Contains(pair.Key) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) continue;
                w.physics.touching.Remove(pair.Key);
                if (pair.Value && !a.destroyed && !b.destroyed && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy && a.enabled && b.enabled)
                {
                    SendTo(a.gameObject, "OnTriggerExit", b);
                    SendTo(b.gameObject, "OnTriggerExit", a);
                }
            }
            foreach (Rigidbody r in bodies)
                if (r.velocity.sqrMagnitude < 1e-4f && inContact.Contains(r))
                    r.velocity = Vector3.zero;
        }

        static Collision Hit(Collider other, Vector3 normal, Vector3 relative) => new Collision
        {
            collider = other,
            relativeVelocity = relative,
            contacts = new[] { new ContactPoint { normal = normal, point = other.bounds.center } }
        };

        static void PushOut(Rigidbody r, Vector3 normal, float depth)
        {
            r.transform.position += normal * depth;
            float into = Vector3.Dot(r.velocity, normal);
            if (into < 0) r.velocity -= normal * into;
            if (normal.y > 0.5f)
            {
                Vector3 slide = new Vector3(r.velocity.x, 0, r.velocity.z);
                float speed = slide.magnitude, loss = friction * gravity.magnitude * Time.fixedDeltaTime;
                r.velocity -= speed <= loss ? slide : slide * (loss / speed);
            }
        }

        static void SendTo(GameObject g, string message, object arg)
        {
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) Messages.Send(mb, message, arg);
        }

        /// <summary>Overlap of two boxes; normal points from b towards a along the axis of least depth.</summary>
        static bool Overlap(Bounds a, Bounds b, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = Math.Min(a.max[i], b.max[i]) - Math.Max(a.min[i], b.min[i]);
                if (o < -Touch) return false;
                if (o < depth)
                {
                    depth = Math.Max(o, 0);
                    normal = Vector3.zero;
                    normal[i] = a.center[i] >= b.center[i] ? 1 : -1;
                }
            }
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, out _, Mathf.Infinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, Mathf.Infinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders(World.current))
            {
                Bounds bo = c.bounds;
                if (bo.Contains(origin) || (c.isTrigger && !queriesHitTriggers)) continue;
                float tmin = 0, tmax = float.MaxValue;
                Vector3 n = Vector3.zero;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f) { miss = origin[i] < bo.min[i] || origin[i] > bo.max[i]; continue; }
                    float t1 = (bo.min[i] - origin[i]) / d[i], t2 = (bo.max[i] - origin[i]) / d[i];
                    float sign = -1;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; sign = 1; }
                    if (t1 > tmin) { tmin = t1; n = Vector3.zero; n[i] = sign; }
                    tmax = Math.Min(tmax, t2);
                    miss = tmin > tmax;
                }
                if (miss || tmin > best) continue;
                best = tmin;
                found = true;
                hitInfo = new RaycastHit { collider = c, point = origin + d * tmin, normal = n, distance = tmin };
            }
            return found;
        }
    }
}

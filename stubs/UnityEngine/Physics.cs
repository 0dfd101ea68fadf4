// Stand-in for the Unity engine: plain physics, no physics engine. Bodies move by their velocity,
// axis-aligned spheres and boxes report contacts, a body that meets a static collider or a kinematic
// body is pushed out of it (a ball also loses its slip there, so it rolls), and rays and sphere casts
// find the nearest collider.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each fixed step, Physics.Step moves each non-kinematic body through Rigidbody.Step and tests
    /// each pair of live colliders on different objects and different bodies, where at least one
    /// side has a body. It pushes a moving body out of a static or kinematic one, then compares the
    /// overlapping pairs with those kept in the static touching map from the step before to send
    /// Enter, Stay or Exit messages. Clear empties that map. Raycast and SphereCast go through Cast
    /// and Entry over the same live colliders.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7;
        public bool useGravity { get; set; } = true;
        /// <summary>Moved only by its script: the physics step leaves it alone and never pushes it.</summary>
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1;
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>Force and Acceleration act over one fixed step, Impulse and VelocityChange at once.</summary>
        Vector3 Change(Vector3 value, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return value / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return value * Time.fixedDeltaTime;
                case ForceMode.Impulse: return value / mass;
                default: return value;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        /// <summary>
        /// Torque is divided by mass alone, while Unity divides it by the body's inertia tensor, so
        /// spin from a given torque differs from Unity's.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
        /// <summary>
        /// Both set the transform at once, whereas Unity moves the body to the target during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;

        /// <summary>
        /// No drag or angular drag is applied, so velocity and spin last until a contact changes
        /// them, whereas Unity damps spin by angularDrag, which is 0.05 by default.
        /// </summary>
        internal void Step(float dt)
        {
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;

            var spin = angularVelocity;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) spin.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) spin.y = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) spin.z = 0;
            if (spin.magnitude > maxAngularVelocity) spin = spin.normalized * maxAngularVelocity;
            angularVelocity = spin;
            if (spin.magnitude > 0) transform.rotation = Quaternion.AngleAxis(spin.magnitude * dt * Mathf.Rad2Deg, spin) * transform.rotation;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or the nearest one above it.</summary>
        internal Rigidbody Body
        {
            get
            {
                for (var t = transform; !(t is null); t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (!(body is null)) return body;
                }
                return null;
            }
        }

        /// <summary>
        /// The centre is always the transform's position, with no offset and no scaling, whereas
        /// Unity applies a collider's center and the transform's scale.
        /// </summary>
        internal Vector3 Center => transform.position;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// Boxes stay axis-aligned whatever the transform's rotation, unlike Unity, where a box
        /// collider turns with its object.
        /// </summary>
        internal Vector3 Min(float grow) => Center - size / 2 - Vector3.one * grow;
        internal Vector3 Max(float grow) => Center + size / 2 + Vector3.one * grow;
    }

    public class Collision
    {
        internal Collision(Collider thisCollider, Collider otherCollider, Vector3 normal)
        {
            gameObject = otherCollider.gameObject;
            contacts = new[] { new ContactPoint(thisCollider, otherCollider, normal) };
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts { get; }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Collider thisCollider, Collider otherCollider, Vector3 normal)
        {
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
            this.normal = normal;
        }

        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
        /// <summary>Points from the other collider to this one.</summary>
        public Vector3 normal { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public float distance { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        const int DefaultMask = ~(1 << 2);
        static Dictionary<(Collider, Collider), (bool trigger, Vector3 normal)> touching =
            new Dictionary<(Collider, Collider), (bool, Vector3)>();

        static IEnumerable<T> Live<T>() where T : Component =>
            EngineLoop.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void Clear() => touching.Clear();

        /// <summary>Moves the bodies, then sends Enter, Stay and Exit for the pairs that overlap.</summary>
        internal static void Step()
        {
            foreach (var body in Live<Rigidbody>().Where(b => !b.isKinematic)) body.Step(Time.fixedDeltaTime);

            var colliders = Live<Collider>().ToList();
            var now = new Dictionary<(Collider, Collider), (bool trigger, Vector3 normal)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.Body, bodyB = b.Body;
                    if (a.gameObject == b.gameObject || (bodyA is null && bodyB is null) || ReferenceEquals(bodyA, bodyB)) continue;
                    if (!Overlap(a, b, out var normal, out var depth)) continue;

                    // Non-trigger pairs are recorded and get OnCollision messages even when
                    // neither side is moved by physics. That includes a kinematic body against a
                    // static collider or another kinematic body, pairs that Unity leaves without
                    // collision messages.
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool movesA = !(bodyA is null) && !bodyA.isKinematic, movesB = !(bodyB is null) && !bodyB.isKinematic;
                    if (!trigger && movesA && !movesB) PushOut(bodyA, a, normal, depth);
                    if (!trigger && movesB && !movesA) PushOut(bodyB, b, -normal, depth);
                    now[(a, b)] = (trigger, normal);
                }
            }

            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                Send(pair.Key, pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
            foreach (var pair in before.Where(p => !now.ContainsKey(p.Key)))
            {
                if (!pair.Key.Item1.destroyed && !pair.Key.Item2.destroyed) Send(pair.Key, pair.Value, "Exit");
            }
        }

        static void PushOut(Rigidbody body, Collider collider, Vector3 normal, float depth)
        {
            body.transform.position += normal * depth;
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= normal * into;
            if (!(collider is SphereCollider sphere)) return;

            // A solid ball's friction takes its slip at the contact point: spin turns into rolling.
            var slip = body.velocity + Vector3.Cross(body.angularVelocity, -normal * sphere.radius);
            slip -= normal * Vector3.Dot(slip, normal);
            body.velocity -= slip * (2f / 7);
            body.angularVelocity += Vector3.Cross(normal, slip) * (5f / 7) / sphere.radius;
        }

        static void Send((Collider a, Collider b) pair, (bool trigger, Vector3 normal) contact, string phase)
        {
            var (a, b) = pair;
            if (contact.trigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase, b);
                b.gameObject.SendMessage("OnTrigger" + phase, a);
            }
            else
            {
                a.gameObject.SendMessage("OnCollision" + phase, new Collision(a, b, contact.normal));
                b.gameObject.SendMessage("OnCollision" + phase, new Collision(b, a, -contact.normal));
            }
        }

        /// <summary>Whether two colliders overlap; normal points from b to a, depth is how far a must move along it to part.</summary>
        static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = 0;
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                var d = sa.Center - sb.Center;
                depth = sa.radius + sb.radius - d.magnitude;
                if (d.magnitude > 1e-6f) normal = d.normalized;
                return depth > 0;
            }
            if (a is SphereCollider sphere && b is BoxCollider box) return SphereBox(sphere, box, out normal, out depth);
            if (a is BoxCollider boxA && b is SphereCollider sphereB)
            {
                bool hit = SphereBox(sphereB, boxA, out normal, out depth);
                normal = -normal;
                return hit;
            }
            var ba = (BoxCollider)a;
            var bb = (BoxCollider)b;
            return Separation(ba.Min(0), ba.Max(0), bb.Min(0), bb.Max(0), ba.Center - bb.Center, out normal, out depth);
        }

        static bool SphereBox(SphereCollider sphere, BoxCollider box, out Vector3 normal, out float depth)
        {
            Vector3 c = sphere.Center, min = box.Min(0), max = box.Max(0);
            var closest = new Vector3(Math.Clamp(c.x, min.x, max.x), Math.Clamp(c.y, min.y, max.y), Math.Clamp(c.z, min.z, max.z));
            var d = c - closest;
            if (d.magnitude > 1e-6f)
            {
                normal = d.normalized;
                depth = sphere.radius - d.magnitude;
                return depth > 0;
            }
            // The centre is inside the box: out through the nearest face.
            float[] toFace = { max.x - c.x, max.y - c.y, max.z - c.z, c.x - min.x, c.y - min.y, c.z - min.z };
            int face = Array.IndexOf(toFace, toFace.Min());
            var axes = new[] { Vector3.right, Vector3.up, Vector3.forward };
            normal = face < 3 ? axes[face] : -axes[face - 3];
            depth = toFace[face] + sphere.radius;
            return true;
        }

        /// <summary>Two boxes: the axis of least overlap, signed by where a's centre lies.</summary>
        static bool Separation(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, Vector3 offset, out Vector3 normal, out float depth)
        {
            float ox = Math.Min(aMax.x, bMax.x) - Math.Max(aMin.x, bMin.x);
            float oy = Math.Min(aMax.y, bMax.y) - Math.Max(aMin.y, bMin.y);
            float oz = Math.Min(aMax.z, bMax.z) - Math.Max(aMin.z, bMin.z);
            depth = Math.Min(ox, Math.Min(oy, oz));
            if (depth == oy) normal = new Vector3(0, Mathf.Sign(offset.y), 0);
            else if (depth == ox) normal = new Vector3(Mathf.Sign(offset.x), 0, 0);
            else normal = new Vector3(0, 0, Mathf.Sign(offset.z));
            return ox > 0 && oy > 0 && oz > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultMask) =>
            Cast(ray, 0, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultMask) =>
            Cast(ray, radius, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) =>
            Cast(new Ray(origin, direction), radius, out hitInfo, maxDistance, DefaultMask);

        /// <summary>The nearest collider on the mask's layers that a sphere of this radius meets along the ray.</summary>
        static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (var collider in Live<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (!Entry(ray, radius, collider, out float distance, out Vector3 normal) || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;
                found = true;
                hitInfo = new RaycastHit
                {
                    collider = collider,
                    distance = distance,
                    normal = normal,
                    point = ray.origin + ray.direction * distance - normal * radius
                };
            }
            return found;
        }

        /// <summary>Where the ray enters the collider grown by radius; false when it starts inside or misses.</summary>
        static bool Entry(Ray ray, float radius, Collider collider, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 o = ray.origin, d = ray.direction;
            if (collider is SphereCollider sphere)
            {
                float r = sphere.radius + radius;
                var m = o - sphere.Center;
                float c = Vector3.Dot(m, m) - r * r;
                if (c <= 0) return false;
                float b = Vector3.Dot(m, d);
                float disc = b * b - c;
                if (b > 0 || disc < 0) return false;
                distance = -b - Mathf.Sqrt(disc);
                normal = (o + d * distance - sphere.Center).normalized;
                return true;
            }

            var box = (BoxCollider)collider;
            Vector3 min = box.Min(radius), max = box.Max(radius);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(dir[axis]) < 1e-8f)
                {
                    if (origin[axis] <= lo[axis] || origin[axis] >= hi[axis]) return false;
                    continue;
                }
                float t1 = (lo[axis] - origin[axis]) / dir[axis], t2 = (hi[axis] - origin[axis]) / dir[axis];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    var n = new float[3];
                    n[axis] = dir[axis] > 0 ? -1 : 1;
                    normal = new Vector3(n[0], n[1], n[2]);
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near <= 0 || near > far) return false;
            distance = near;
            return true;
        }
    }
}

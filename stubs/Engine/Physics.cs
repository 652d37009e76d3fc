// Stand-in for the engine's (Unity's) physics: a plain one with no collision detection. A body
// rests until its velocity is set or a force is added, then moves under gravity and its velocity
// each fixed step. Collisions and triggers are delivered by the host (Physics.Deliver). Ray and
// overlap queries do real sphere and box tests on the scene's colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A simplified physics for tests, with no collision detection: bodies move only under gravity,
    /// drag and their own velocity. Collisions happen only when the host calls Deliver. Ray and
    /// overlap queries test the scene's colliders. Trigger stays and exits are checked in Step
    /// against world-aligned bounding boxes.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum CollisionDetectionMode { Discrete, Continuous }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
    }

    public class Rigidbody : Component
    {
        Vector3 v;
        bool kinematic;
        internal bool awake;

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public float sleepThreshold = 0.005f;
        public bool useGravity = true;
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 angularVelocity { get; set; }

        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; }
        }

        public Vector3 velocity
        {
            get { return v; }
            set
            {
                v = value;
                if (value.sqrMagnitude > 0) awake = true;
            }
        }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (force.sqrMagnitude == 0) return;
            float m = mass > 0 ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: velocity = v + force * (Time.fixedDeltaTime / m); break;
                case ForceMode.Acceleration: velocity = v + force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity = v + force / m; break;
                default: velocity = v + force; break;
            }
        }

        /// <summary>
        /// The position is ignored, so no torque comes from an off-centre push, unlike Unity.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }

        /// <summary>
        /// Divided by mass here; Unity turns torque through the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity = angularVelocity + torque * (Time.fixedDeltaTime / (mass > 0 ? mass : 1f)); }

        /// <summary>A push away from the centre, falling off to nothing at the radius, lifted by the upwards modifier.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 d = position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            // Unity moves the explosion's centre down by the upwards modifier; here the modifier
            // is added to the push's direction.
            Vector3 dir = Vector3.Normalize(d + Vector3.up * upwardsModifier);
            if (dir.sqrMagnitude == 0) dir = Vector3.up;
            float falloff = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            AddForce(dir * explosionForce * falloff);
        }

        /// <summary>
        /// Unlike Unity, where a body under gravity falls from its first step, a body here stays
        /// still until a nonzero velocity or force wakes it.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (kinematic || !awake) return;
            Vector3 nv = v + Physics.gravity * (useGravity ? dt : 0);
            nv = nv * (1f / (1f + drag * dt));
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) nv.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) nv.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) nv.z = 0;
            v = nv;
            transform.position = transform.position + v * dt;
            Vector3 w = angularVelocity;
            if (w.sqrMagnitude > 0)
            {
                if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
                angularVelocity = w * (1f / (1f + angularDrag * dt));
                transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        public Vector3 center = Vector3.zero;

        internal Rigidbody attachedRigidbody { get { return gameObject.GetComponent<Rigidbody>(); } }

        /// <summary>The world-space box around the collider.</summary>
        internal virtual void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale);
            Vector3 s = transform.lossyScale * 0.5f;
            Vector3 e = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            min = c - e;
            max = c + e;
        }

        internal virtual bool RayTest(Ray ray, out float distance)
        {
            Bounds(out Vector3 min, out Vector3 max);
            return Physics.RayBox(ray.origin, ray.direction, min, max, out distance);
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!enabled || !RayTest(ray, out float d) || d > maxDistance) return false;
            hitInfo = new RaycastHit(this, ray.GetPoint(d), d);
            return true;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds(out Vector3 min, out Vector3 max);
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale);
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 e = Vector3.zero;
            // The box's corners turned by the rotation, enclosed in a world-aligned box.
            foreach (Vector3 axis in new[] { Vector3.right * half.x, Vector3.up * half.y, Vector3.forward * half.z })
            {
                Vector3 w = transform.rotation * axis;
                e = e + new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
            }
            min = c - e;
            max = c + e;
        }

        /// <summary>The ray in the box's own frame, tested against the box.</summary>
        internal override bool RayTest(Ray ray, out float distance)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 c = transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale);
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            return Physics.RayBox(inv * (ray.origin - c), inv * ray.direction, -half, half, out distance);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        Vector3 WorldCenter { get { return transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale); } }

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            float r = WorldRadius;
            min = WorldCenter - Vector3.one * r;
            max = WorldCenter + Vector3.one * r;
        }

        internal override bool RayTest(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 oc = ray.origin - WorldCenter;
            float r = WorldRadius;
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - r * r;
            float disc = b * b - c;
            if (disc < 0) return false;
            float sq = (float)Math.Sqrt(disc);
            float t = -b - sq;
            if (t < 0) t = -b + sq;
            if (t < 0) return false;
            distance = t;
            return true;
        }
    }

    public class Mesh : Object { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public struct RaycastHit
    {
        Collider hitCollider;
        Vector3 hitPoint;
        public float distance;

        internal RaycastHit(Collider c, Vector3 p, float d) { hitCollider = c; hitPoint = p; distance = d; }

        public Collider collider { get { return hitCollider; } }
        public Vector3 point { get { return hitPoint; } }
    }

    public struct ContactPoint
    {
        Vector3 contactPoint;
        internal ContactPoint(Vector3 p) { contactPoint = p; }
        public Vector3 point { get { return contactPoint; } }
    }

    public class Collision
    {
        internal Collider other;
        internal Vector3 relative;
        internal ContactPoint[] contactList;

        public Collider collider { get { return other; } }
        public GameObject gameObject { get { return other.gameObject; } }
        public Transform transform { get { return other.transform; } }
        public Vector3 relativeVelocity { get { return relative; } }
        public ContactPoint[] contacts { get { return contactList; } }
    }

    public struct LayerMask
    {
        public int value;

        /// <summary>
        /// A fixed list of names stands in for the project's layer settings that Unity reads.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Balls", "Barrier" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static readonly List<(Collider, Collider)> triggerContacts = new List<(Collider, Collider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            ignored.Clear();
            triggerContacts.Clear();
        }

        static IEnumerable<Collider> SceneColliders(int layerMask)
        {
            foreach (GameObject g in Simulation.SceneObjects.ToList())
            {
                if ((layerMask & (1 << g.layer)) == 0) continue;
                foreach (Component c in g.components)
                {
                    if (c is Collider col && col.enabled && !col.destroyed) yield return col;
                }
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Ray ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in SceneColliders(layerMask))
            {
                // Triggers are always skipped, while Unity hits them by default.
                if (c.isTrigger) continue;
                if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, ~0); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            // Each collider is measured by its world-aligned bounding box, not its true shape as
            // in Unity.
            return SceneColliders(layerMask).Where(c => (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        public static void IgnoreCollision(Collider a, Collider b) { ignored.Add((a, b)); ignored.Add((b, a)); }

        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance)
        {
            distance = 0;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false;
            distance = tmin >= 0 ? tmin : tmax;
            return true;
        }

        internal static void Step(float dt)
        {
            foreach (GameObject g in Simulation.SceneObjects.ToList())
            {
                g.GetComponent<Rigidbody>()?.Integrate(dt);
            }
            // A trigger pair ends when its bounding boxes stop overlapping. If either collider is
            // destroyed, the pair is dropped with no OnTriggerExit.
            foreach ((Collider a, Collider b) in triggerContacts.ToList())
            {
                if (a.destroyed || b.destroyed || !Overlap(a, b))
                {
                    triggerContacts.Remove((a, b));
                    if (!a.destroyed && !b.destroyed) Trigger(a, b, "OnTriggerExit");
                    continue;
                }
                Trigger(a, b, "OnTriggerStay");
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.Bounds(out Vector3 amin, out Vector3 amax);
            b.Bounds(out Vector3 bmin, out Vector3 bmax);
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        static void Trigger(Collider a, Collider b, string message)
        {
            Simulation.SendMessage(a.gameObject, message, b);
            Simulation.SendMessage(b.gameObject, message, a);
        }

        /// <summary>
        /// The host's collision of A striking B. With a trigger on either side both get OnTriggerEnter,
        /// and OnTriggerStay each fixed step while their boxes overlap. Otherwise the struck body
        /// takes the striker's velocity and both get OnCollisionEnter with the relative velocity and
        /// one contact point.
        /// </summary>
        public static void Deliver(GameObject striker, GameObject struck)
        {
            Collider a = striker.GetComponent<Collider>(), b = struck.GetComponent<Collider>();
            if (a == null || b == null || ignored.Contains((a, b))) return;
            // Unity needs a Rigidbody on one side for trigger messages; here any two colliders get
            // them.
            if (a.isTrigger || b.isTrigger)
            {
                Trigger(a, b, "OnTriggerEnter");
                if (!triggerContacts.Contains((a, b))) triggerContacts.Add((a, b));
                return;
            }
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
            Vector3 point = b.ClosestPointOnBounds(a.transform.position);
            // This velocity hand-off stands in for Unity's solver; it neither bounces nor
            // conserves momentum.
            if (rb != null && !rb.isKinematic) rb.velocity = va;
            Simulation.SendMessage(striker, "OnCollisionEnter", new Collision { other = b, relative = va - vb, contactList = new[] { new ContactPoint(point) } });
            Simulation.SendMessage(struck, "OnCollisionEnter", new Collision { other = a, relative = va - vb, contactList = new[] { new ContactPoint(point) } });
        }
    }
}

// Stand-in for Unity's engine (physics): every collider is a sphere, the world has a flat floor at
// height 0, rigidbodies move by their velocity and gravity, and overlapping colliders get the
// trigger and collision messages once per fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        public bool isTrigger;
        internal Vector3 previousCenter;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        internal virtual float Radius => 0.5f;
        internal virtual Vector3 Offset => Vector3.zero;
        internal Vector3 Center => transform.position + transform.rotation * Offset;

        internal bool Live =>
            !destroyed && m_Enabled && gameObject.activeInHierarchy && !gameObject.isPrefab &&
            (GetComponent<Rigidbody>() is null || GetComponent<Rigidbody>().detectCollisions);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal override float Radius => radius;
        internal override Vector3 Offset => center;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        public bool isGrounded;
        public Vector3 velocity;

        internal override float Radius => Mathf.Max(radius, height / 2f);
        internal override Vector3 Offset => center;

        /// <summary>
        /// Only the floor at height 0 stops the motion, whereas Unity's controller stops at other
        /// colliders too. With height 2 and center.y 0, a move to y -0.3 gives a bottom of -1.3, so
        /// y is lifted to 1.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 before = transform.position;
            Vector3 after = before + motion;
            float bottom = after.y + center.y - height / 2f;
            isGrounded = bottom <= 0.0001f;
            if (bottom < 0f) after.y = height / 2f - center.y;
            transform.position = after;
            velocity = Time.deltaTime > 0f ? (after - before) / Time.deltaTime : Vector3.zero;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public Vector3 worldCenterOfMass => transform.position;
        internal bool onFloor;

        /// <summary>
        /// Empty, unlike Unity, which spins the body.
        /// </summary>
        public void AddTorque(Vector3 torque) { }

        // Pushes away from the explosion with a force that falls off linearly to zero at radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f)
        {
            Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            float distance = away.magnitude;
            if (isKinematic || distance > explosionRadius) return;
            // Adds the force straight to velocity, ignoring mass and the time step, which Unity's
            // default force mode scales by. A radius of 0 makes Unity apply full force at any
            // distance, whereas here any body away from the centre gets nothing.
            velocity += away.normalized * (explosionForce * (1f - distance / explosionRadius));
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static GameObject floor;

        static List<Collider> Colliders() =>
            World.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();

        // The floor that every non-trigger rigidbody lands on; it answers as the other object of the collision.
        static GameObject Floor()
        {
            if (floor is null || floor.destroyed) floor = new GameObject("Floor");
            return floor;
        }

        internal static void Reset() => contacts = new HashSet<(Collider, Collider)>();

        internal static void Step(float dt)
        {
            List<Collider> colliders = Colliders();
            foreach (Collider c in colliders) c.previousCenter = c.Center;
            var landed = new List<Rigidbody>();
            foreach (Rigidbody rb in World.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
            {
                if (rb.destroyed || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
                Collider solid = rb.gameObject.components.OfType<Collider>().FirstOrDefault(c => c.Live && !c.isTrigger);
                if (solid == null) continue;
                float lowest = solid.Center.y - solid.Radius;
                if (lowest < 0f)
                {
                    rb.transform.position += Vector3.up * -lowest;
                    // All velocity, sideways too, is cleared on landing, whereas Unity keeps
                    // sliding motion subject to friction and bounce.
                    rb.velocity = Vector3.zero;
                    if (!rb.onFloor) landed.Add(rb);
                    rb.onFloor = true;
                }
                else rb.onFloor = lowest < 0.001f && rb.onFloor;
            }
            foreach (UnityEngine.AI.NavMeshAgent agent in World.objects.Where(g => g.activeInHierarchy)
                         .SelectMany(g => g.components.OfType<UnityEngine.AI.NavMeshAgent>()).ToArray())
                agent.Step(dt);
            foreach (Rigidbody rb in landed)
                World.SendToObject(rb.gameObject, "OnCollisionEnter", new Collision { gameObject = Floor() });

            var now = new HashSet<(Collider, Collider)>();
            colliders = Colliders();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !Touching(a, b)) continue;
                    now.Add((a, b));
                }
            foreach (var (a, b) in now)
            {
                if (a.destroyed || b.destroyed) continue;
                bool known = contacts.Contains((a, b));
                // Trigger messages go to any touching pair, even when neither has a Rigidbody,
                // whereas Unity needs a Rigidbody on one of them.
                if (a.isTrigger || b.isTrigger)
                {
                    string message = known ? "OnTriggerStay" : "OnTriggerEnter";
                    World.SendToObject(a.gameObject, message, b);
                    World.SendToObject(b.gameObject, message, a);
                }
                else if (!known)
                {
                    // Only the first contact of a solid pair is reported. Unlike Unity, no
                    // OnCollisionStay or OnCollisionExit is ever sent.
                    World.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    World.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToArray())
                if ((a.isTrigger || b.isTrigger) && a.Live && b.Live)
                {
                    World.SendToObject(a.gameObject, "OnTriggerExit", b);
                    World.SendToObject(b.gameObject, "OnTriggerExit", a);
                }
            contacts = now;
        }

        // Spheres touch when they overlap now or passed through each other during the step.
        static bool Touching(Collider a, Collider b)
        {
            Vector3 start = a.previousCenter - b.previousCenter;
            Vector3 end = a.Center - b.Center;
            Vector3 path = end - start;
            float t = path.sqrMagnitude > 0f ? Mathf.Clamp01(-Vector3.Dot(start, path) / path.sqrMagnitude) : 1f;
            return (start + path * t).magnitude <= a.Radius + b.Radius;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                Vector3 toCenter = c.Center - origin;
                float r = c.Radius;
                if (toCenter.sqrMagnitude <= r * r) continue;
                float along = Vector3.Dot(toCenter, dir);
                float miss = toCenter.sqrMagnitude - along * along;
                if (along <= 0f || miss > r * r) continue;
                float distance = along - Mathf.Sqrt(r * r - miss);
                if (distance > best) continue;
                best = distance;
                hitInfo = new RaycastHit { collider = c };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => (c.Center - position).magnitude <= radius + c.Radius).ToArray();
    }
}

// Stands in for the Unity engine: axis-aligned box colliders, rigidbodies, the character
// controller, trigger messages and sphere queries.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        const float gravity = -9.81f, friction = 6, skin = 0.01f;
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Host.objects.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<Collider>().ToList();

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => (c.ClosestPointOnBounds(position) - position).magnitude <= radius).ToArray();

        /// <summary>Moves each rigidbody one step, then sends OnTriggerEnter/OnTriggerExit for trigger
        /// overlaps that began or ended.</summary>
        internal static void Simulate(float dt)
        {
            foreach (var body in Host.objects.SelectMany(g => g.components).OfType<Rigidbody>().ToList())
            {
                if (body.isKinematic)
                    continue;
                if (body.useGravity)
                    body.velocity.y += gravity * dt;
                var solid = (Collider)body.GetComponent(typeof(BoxCollider));
                var motion = body.velocity * dt;
                for (var axis = 0; axis < 3; axis++)
                {
                    var allowed = solid != null && !solid.isTrigger ? Sweep(solid, axis, motion[axis], false) : motion[axis];
                    if (allowed != motion[axis])
                        body.velocity[axis] = 0;
                    var p = body.transform.position;
                    p[axis] += allowed;
                    body.transform.position = p;
                }
                if (solid != null && Sweep(solid, 1, -skin, false) > -skin)
                {
                    var slowed = Mathf.Max(0, 1 - friction * dt / Mathf.Max(skin, new Vector3(body.velocity.x, 0, body.velocity.z).magnitude));
                    body.velocity.x *= slowed;
                    body.velocity.z *= slowed;
                }
                if (!body.freezeRotation && body.angularVelocity.magnitude > 0)
                    body.transform.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt * Mathf.Rad2Deg, body.angularVelocity.normalized) * body.transform.rotation;
            }
            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (a.Moves || b.Moves) && Overlap(a, b, -1))
                        now.Add((a, b));
                }
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList())
                Send("OnTriggerExit", pair);
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
                Send("OnTriggerEnter", pair);
            touching = now;
        }

        static void Send(string message, (Collider a, Collider b) pair)
        {
            foreach (var c in pair.a.gameObject.components.ToList())
                Host.Call(c, message, pair.b);
            foreach (var c in pair.b.gameObject.components.ToList())
                Host.Call(c, message, pair.a);
        }

        /// <summary>True when a and b overlap on every axis but the skipped one.</summary>
        static bool Overlap(Collider a, Collider b, int skippedAxis)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            for (var axis = 0; axis < 3; axis++)
                if (axis != skippedAxis && (aMin[axis] >= bMax[axis] || aMax[axis] <= bMin[axis]))
                    return false;
            return true;
        }

        /// <summary>How far of a move along one axis the collider can go before it meets a solid
        /// collider of another object; a rigidbody is stopped only by objects without one.</summary>
        internal static float Sweep(Collider self, int axis, float move, bool hitsBodies)
        {
            foreach (var c in Colliders())
            {
                if (c.isTrigger || c.gameObject == self.gameObject || !hitsBodies && c.rigidbody != null || !Overlap(self, c, axis))
                    continue;
                if (move < 0 && c.Max[axis] <= self.Min[axis] + skin && c.Max[axis] > self.Min[axis] + move)
                    move = c.Max[axis] - self.Min[axis];
                if (move > 0 && c.Min[axis] >= self.Max[axis] - skin && c.Min[axis] < self.Max[axis] + move)
                    move = c.Min[axis] - self.Max[axis];
            }
            return move;
        }

        internal static bool Grounded(Collider self) => Sweep(self, 1, -skin, true) > -skin;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        internal virtual Vector3 Size => Vector3.zero;
        internal bool Moves => rigidbody != null || GetComponent(typeof(CharacterController)) != null;
        Vector3 Scaled(Vector3 v) => new Vector3(v.x * Mathf.Abs(transform.localScale.x), v.y * Mathf.Abs(transform.localScale.y), v.z * Mathf.Abs(transform.localScale.z));
        /// <summary>
        /// Bounds stay axis-aligned whatever the rotation, and only the object's own scale counts,
        /// unlike Unity, whose box collider turns and scales with its transform and its parents.
        /// </summary>
        internal Vector3 Min => transform.position + Scaled(center - Size * 0.5f);
        internal Vector3 Max => transform.position + Scaled(center + Size * 0.5f);

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Vector3 min = Min, max = Max;
            for (var axis = 0; axis < 3; axis++)
                position[axis] = System.Math.Clamp(position[axis], min[axis], max[axis]);
            return position;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Size => size;
    }

    public class CharacterController : Collider
    {
        public float height = 2, radius = 0.5f;
        public bool isGrounded;
        /// <summary>
        /// The character controller is a box here, unlike Unity, where it is a capsule with rounded
        /// ends.
        /// </summary>
        internal override Vector3 Size => new Vector3(radius * 2, height, radius * 2);

        /// <summary>Moves one axis at a time, stopping against solid colliders.</summary>
        public void Move(Vector3 motion)
        {
            for (var axis = 0; axis < 3; axis++)
            {
                var p = transform.position;
                p[axis] += Physics.Sweep(this, axis, motion[axis], true);
                transform.position = p;
            }
            isGrounded = Physics.Grounded(this);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;

        /// <summary>A force applied over one physics step to a mass of 1.</summary>
        public void AddForce(Vector3 force) => velocity = velocity + force * Host.frameSeconds;
    }
}

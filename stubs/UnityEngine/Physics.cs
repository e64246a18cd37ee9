// Stand-in for the Unity engine's physics (Rigidbody, Collider, BoxCollider, Collision, Physics,
// RaycastHit, LayerMask), written from the callers in src/: bodies with gravity and velocity,
// axis-aligned box colliders, trigger and collision contacts, and ray and sphere casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Step never reads angularVelocity or the rotation bits of constraints, so a body in this
        /// stub never turns by itself, unlike Unity, which integrates angular velocity each physics
        /// step.
        /// </summary>
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1f;
        public RigidbodyConstraints constraints;

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // The velocity changes at once here, so it can be read right after the call; Unity
            // applies added forces during the next physics step.
            if (mode == ForceMode.Force) velocity += force * Time.fixedDeltaTime / mass;
            else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
            else velocity += force / mass;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract Vector3 Min { get; }
        internal abstract Vector3 Max { get; }

        internal bool Counts
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    /// <summary>
    /// An axis-aligned box around the object's position; rotation and scale are ignored.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Min { get { return transform.position + center - size / 2; } }
        internal override Vector3 Max { get { return transform.position + center + size / 2; } }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class Physics
    {
        /// <summary>
        /// A body whose overlap on y is this small steps up onto the box instead of being stopped,
        /// so a runner crosses the seam between two boxes of the same height.
        /// </summary>
        const float StepSkin = 0.05f;

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((layer1, layer2));
            ignoredLayers.Add((layer2, layer1));
        }

        internal static void ClearContacts()
        {
            contacts.Clear();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest collider in the mask's layers that the ray meets within maxDistance, each box
        /// grown by the radius; a box the ray starts inside is not met.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float nearest = maxDistance;
            bool found = false;
            foreach (var collider in AllColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                // Growing the box by the radius gives square edges and corners, so near a corner
                // this can report a hit where Unity's rounded sphere sweep misses.
                Vector3 min = collider.Min - Vector3.one * radius, max = collider.Max + Vector3.one * radius;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int enterAxis = -1;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (Math.Abs(dir[axis]) < 1e-6f)
                    {
                        if (origin[axis] < min[axis] || origin[axis] > max[axis]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[axis] - origin[axis]) / dir[axis], t2 = (max[axis] - origin[axis]) / dir[axis];
                    if (Math.Min(t1, t2) > enter)
                    {
                        enter = Math.Min(t1, t2);
                        enterAxis = axis;
                    }
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enterAxis < 0 || enter < 0 || enter > exit || enter > nearest) continue;
                nearest = enter;
                found = true;
                var normal = new Vector3();
                normal[enterAxis] = dir[enterAxis] > 0 ? -1 : 1;
                // point is where the sphere's centre is when it meets the box, not the surface
                // contact point Unity reports for a sphere cast; with radius 0 the two agree.
                hitInfo = new RaycastHit { point = origin + dir * enter, normal = normal, distance = enter, collider = collider };
            }
            return found;
        }

        static List<Collider> AllColliders()
        {
            var list = new List<Collider>();
            foreach (var go in Engine.objects)
            {
                foreach (var component in go.components)
                {
                    if (component is Collider collider && collider.Counts) list.Add(collider);
                }
            }
            return list;
        }

        /// <summary>
        /// One fixed step: gravity and velocity move the bodies, then contacts begin and end.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                var body = go.GetComponent<Rigidbody>();
                if (body == null || !go.activeInHierarchy) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                for (int axis = 0; axis < 3; axis++)
                {
                    if ((body.constraints & (RigidbodyConstraints)(2 << axis)) != 0) body.velocity[axis] = 0;
                }
                go.transform.position += body.velocity * dt;
            }

            var now = new HashSet<(Collider, Collider)>();
            List<Collider> colliders = AllColliders();
            List<Rigidbody> bodies = colliders.ConvertAll(collider => collider.GetComponent<Rigidbody>());
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = bodies[i], bodyB = bodies[j];
                    if (a.gameObject == b.gameObject || (bodyA == null && bodyB == null)) continue;
                    if (ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || !a.Counts || !b.Counts) continue;
                    if (!Touch(a, b)) continue;
                    now.Add((a, b));
                    if (!a.isTrigger && !b.isTrigger) PushApart(a, bodyA, b, bodyB);
                    if (contacts.Contains((a, b))) continue;
                    string message = a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
                    Engine.SendToObject(a.gameObject, message, message == "OnTriggerEnter" ? (object)b : new Collision { gameObject = b.gameObject });
                    Engine.SendToObject(b.gameObject, message, message == "OnTriggerEnter" ? (object)a : new Collision { gameObject = a.gameObject });
                }
            }
            // Only collision pairs get an exit message: this stub sends no OnTriggerExit and no
            // Stay messages at all, both of which Unity sends.
            foreach (var (a, b) in contacts)
            {
                if (now.Contains((a, b)) || a.isTrigger || b.isTrigger) continue;
                Engine.SendToObject(a.gameObject, "OnCollisionExit", new Collision { gameObject = b.gameObject });
                Engine.SendToObject(b.gameObject, "OnCollisionExit", new Collision { gameObject = a.gameObject });
            }
            contacts = now;
        }

        static bool Touch(Collider a, Collider b)
        {
            Vector3 minA = a.Min, maxA = a.Max, minB = b.Min, maxB = b.Max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (minA[axis] > maxB[axis] + 1e-4f || minB[axis] > maxA[axis] + 1e-4f) return false;
            }
            return true;
        }

        /// <summary>
        /// Pushes the bodies out along the axis of least overlap, and zeroes their velocity into
        /// each other on that axis.
        /// </summary>
        static void PushApart(Collider a, Rigidbody bodyA, Collider b, Rigidbody bodyB)
        {
            Vector3 minA = a.Min, maxA = a.Max, minB = b.Min, maxB = b.Max;
            int axis = 1;
            float least = Math.Min(maxA.y, maxB.y) - Math.Max(minA.y, minB.y);
            for (int k = 0; k < 3 && least > StepSkin; k += 2)
            {
                float overlap = Math.Min(maxA[k], maxB[k]) - Math.Max(minA[k], minB[k]);
                if (overlap < least)
                {
                    least = overlap;
                    axis = k;
                }
            }
            float side = minA[axis] + maxA[axis] >= minB[axis] + maxB[axis] ? 1f : -1f;
            float share = bodyA != null && bodyB != null ? least / 2 : least;
            Push(bodyA, axis, side, share);
            Push(bodyB, axis, -side, share);
        }

        static void Push(Rigidbody body, int axis, float side, float distance)
        {
            if (body == null) return;
            Vector3 position = body.transform.position;
            position[axis] += side * distance;
            body.transform.position = position;
            if (body.velocity[axis] * side < 0) body.velocity[axis] = 0;
        }
    }
}

// Plain stand-in for Unity's physics, not the real engine: axis-aligned boxes, gravity, push-out and
// bounce, OnCollisionEnter, OverlapSphere and Raycast by layer mask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's tag manager: the scene fills in the layer names.
        public static readonly string[] names = new string[32];
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        /// <summary>
        /// Unity ORs the layers together and skips names that have no layer. Here the bits are
        /// summed, so a repeated name carries into another bit. An unknown name gives `1 &lt;&lt;
        /// -1`, which C# treats as bit 31.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        // Stands in for the physic material.
        public float bounciness;

        /// <summary>
        /// Unlike Unity's `BoxCollider`, this box ignores rotation and parent scale, so it always
        /// stays aligned to the world axes.
        /// </summary>
        internal Vector3 Min => transform.position + center - Vector3.Scale(size, transform.localScale) / 2;
        internal Vector3 Max => transform.position + center + Vector3.Scale(size, transform.localScale) / 2;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        // Below this speed into a contact a body stops instead of bouncing.
        const float bounceThreshold = 2;
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int layerMask = -1) =>
            Engine.Live().Where(go => (layerMask & (1 << go.layer)) != 0).SelectMany(go => go.components.OfType<Collider>());

        static Rigidbody Body(Collider c)
        {
            var body = c.GetComponent<Rigidbody>();
            return body != null && !body.isKinematic ? body : null;
        }

        internal static void Simulate(float dt)
        {
            foreach (var body in Engine.Live().Select(go => go.GetComponent<Rigidbody>()).Where(b => b != null && !b.isKinematic))
            {
                if (body.useGravity)
                {
                    body.velocity += gravity * dt;
                }
                body.transform.position += body.velocity * dt;
            }
            var colliders = Colliders().ToList();
            var bodies = colliders.Select(Body).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = bodies[i], bodyB = bodies[j];
                    Vector3 minA = a.Min, maxA = a.Max, minB = b.Min, maxB = b.Max, overlap = default;
                    for (int k = 0; k < 3; k++)
                    {
                        overlap[k] = Math.Min(maxA[k], maxB[k]) - Math.Max(minA[k], minB[k]);
                    }
                    if ((bodyA == null && bodyB == null) || Math.Min(overlap.x, Math.Min(overlap.y, overlap.z)) < -1e-3f)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
                    if (overlap[axis] > 0)
                    {
                        // Sign from b toward a; two moving bodies share the push.
                        float side = (minA[axis] + maxA[axis]) >= (minB[axis] + maxB[axis]) ? 1 : -1;
                        float share = bodyA != null && bodyB != null ? 0.5f : 1;
                        PushOut(bodyA, a, axis, side * overlap[axis] * share);
                        PushOut(bodyB, b, axis, -side * overlap[axis] * share);
                    }
                    if (!touching.Contains((a, b)))
                    {
                        Tell(a, b);
                        Tell(b, a);
                    }
                }
            }
            touching = now;
        }

        static void PushOut(Rigidbody body, Collider collider, int axis, float distance)
        {
            if (body == null)
            {
                return;
            }
            var position = body.transform.position;
            position[axis] += distance;
            body.transform.position = position;
            var velocity = body.velocity;
            if (velocity[axis] * distance < 0)
            {
                velocity[axis] = Math.Abs(velocity[axis]) < bounceThreshold ? 0 : -velocity[axis] * collider.bounciness;
                body.velocity = velocity;
            }
        }

        static void Tell(Collider to, Collider other)
        {
            foreach (var behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(behaviour, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
            }
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c =>
            {
                Vector3 min = c.Min, max = c.Max, nearest = default;
                for (int k = 0; k < 3; k++)
                {
                    nearest[k] = Mathf.Clamp(position[k], min[k], max[k]);
                }
                return (nearest - position).magnitude <= radius;
            }).ToArray();

        /// <summary>
        /// Unity does not report a collider that the ray starts inside. Here such a box counts as a
        /// hit at distance 0, at the ray's origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            foreach (var c in Colliders(layerMask))
            {
                Vector3 min = c.Min, max = c.Max;
                float near = 0, far = best;
                for (int k = 0; k < 3 && near <= far; k++)
                {
                    if (Math.Abs(ray.direction[k]) < 1e-6f)
                    {
                        if (ray.origin[k] < min[k] || ray.origin[k] > max[k])
                        {
                            far = -1;
                        }
                        continue;
                    }
                    float t1 = (min[k] - ray.origin[k]) / ray.direction[k], t2 = (max[k] - ray.origin[k]) / ray.direction[k];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    best = near;
                    hit = true;
                    hitInfo.point = ray.origin + ray.direction * near;
                }
            }
            return hit;
        }
    }
}

// Stand-in for the Unity engine (not Unity's code): a plain physics step (gravity, velocities, a sphere
// against boxes and spheres, contacts and triggers) and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force }

    /// <summary>Mass 1; forces act on the next physics step.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        internal Vector3 force;

        public Vector3 position { get => this.transform.position; set => this.transform.position = value; }

        /// <summary>
        /// MovePosition sets the position at once in this stub, unlike Unity, where the body is
        /// moved during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => this.position = position;
        public void AddForce(Vector3 force) => this.force += force;
        public void AddForce(float x, float y, float z, ForceMode mode) => this.AddForce(new Vector3(x, y, z));
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract Vector3 Closest(Vector3 point);

        /// <summary>The distance along the ray to the surface, or infinity.</summary>
        internal abstract float Hit(Ray ray);
    }

    public class SphereCollider : Collider
    {
        /// <summary>
        /// This sphere has no center offset and ignores the object's scale, unlike Unity's
        /// SphereCollider, which has a center and scales with the transform.
        /// </summary>
        public float radius = 0.5f;

        internal override Vector3 Closest(Vector3 point)
        {
            var fromCenter = point - this.transform.position;
            return fromCenter.magnitude <= this.radius ? point : this.transform.position + fromCenter.normalized * this.radius;
        }

        internal override float Hit(Ray ray)
        {
            var fromCenter = ray.origin - this.transform.position;
            float b = Vector3.Dot(fromCenter, ray.direction);
            float disc = b * b - Vector3.Dot(fromCenter, fromCenter) + this.radius * this.radius;
            float t = disc < 0 ? -1 : -b - MathF.Sqrt(disc) >= 0 ? -b - MathF.Sqrt(disc) : -b + MathF.Sqrt(disc);
            return t < 0 ? Mathf.Infinity : t;
        }
    }

    /// <summary>Axis-aligned: the object's rotation and scale are left out.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        private Vector3 Min => this.transform.position + this.center - this.size / 2;
        private Vector3 Max => this.transform.position + this.center + this.size / 2;

        internal override Vector3 Closest(Vector3 p) => new Vector3(
            Math.Clamp(p.x, this.Min.x, this.Max.x), Math.Clamp(p.y, this.Min.y, this.Max.y), Math.Clamp(p.z, this.Min.z, this.Max.z));

        internal override float Hit(Ray ray)
        {
            float near = 0, far = Mathf.Infinity;
            for (int i = 0; i < 3; i++)
            {
                float a = (this.Min[i] - ray.origin[i]) / ray.direction[i], b = (this.Max[i] - ray.origin[i]) / ray.direction[i];
                if (float.IsNaN(a) || float.IsNaN(b))
                {
                    continue;
                }
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far ? near : Mathf.Infinity;
        }
    }

    /// <summary>
    /// This Collision is empty, unlike Unity's, which carries the other collider, the contact
    /// points and the relative velocity.
    /// </summary>
    public class Collision
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => this.collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        /// <summary>Nearest hit first, triggers included, on scene objects whose layer is in layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            // The default mask of -1 takes in every layer, unlike Unity, whose default mask skips
            // the Ignore Raycast layer.
            var hit = Object.FindObjectsOfType<Collider>()
                .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => (c, t: c.Hit(ray))).Where(h => h.t < Mathf.Infinity && h.t <= maxDistance).OrderBy(h => h.t).FirstOrDefault();
            hitInfo = new RaycastHit { collider = hit.c };
            return hit.c != null;
        }

        /// <summary>
        /// Moves each non-kinematic body, pushes its sphere out of the solid colliders of objects without a
        /// moving body, and sends the contact and trigger messages to both objects.
        /// </summary>
        internal static void Step(float dt)
        {
            var colliders = Object.FindObjectsOfType<Collider>();
            var (touching, inside) = (new HashSet<(Collider, Collider)>(), new HashSet<(Collider, Collider)>());
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    body.velocity += (gravity + body.force) * dt;
                    body.position += body.velocity * dt;
                }
                body.force = Vector3.zero;
                var sphere = body.GetComponent<SphereCollider>();
                if (sphere == null)
                {
                    continue;
                }
                foreach (var other in colliders.Where(c => c.gameObject != body.gameObject))
                {
                    var otherBody = other.GetComponent<Rigidbody>();
                    var away = body.position - other.Closest(body.position);
                    float distance = away.magnitude;
                    if (other.isTrigger && distance <= sphere.radius)
                    {
                        inside.Add((sphere, other));
                    }
                    else if (!other.isTrigger && !body.isKinematic && (otherBody == null || otherBody.isKinematic) && distance <= sphere.radius + 0.01f)
                    {
                        var normal = distance > 1e-5f ? away / distance : Vector3.up;
                        body.position += normal * Math.Max(0, sphere.radius - distance);
                        body.velocity -= normal * Math.Min(0, Vector3.Dot(body.velocity, normal));
                        touching.Add((sphere, other));
                    }
                }
            }
            // Passing null for the stay message means that OnCollisionStay is never sent, unlike
            // Unity, which sends it on every physics step while the bodies touch.
            contacts = Notify(contacts, touching, "OnCollisionEnter", null, "OnCollisionExit", c => new Collision());
            triggers = Notify(triggers, inside, "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit", c => c);
        }

        private static HashSet<(Collider, Collider)> Notify(HashSet<(Collider, Collider)> before, HashSet<(Collider, Collider)> now,
            string enter, string stay, string exit, Func<Collider, object> arg)
        {
            foreach (var (a, b) in now.Union(before))
            {
                var message = !before.Contains((a, b)) ? enter : now.Contains((a, b)) ? stay : exit;
                if (message != null)
                {
                    Engine.SendAll(a.gameObject, message, arg(b));
                    Engine.SendAll(b.gameObject, message, arg(a));
                }
            }
            return now;
        }
    }
}

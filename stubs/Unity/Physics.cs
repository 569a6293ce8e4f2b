// Stand-in for Unity's physics (UnityEngine.Physics, colliders, CharacterController, Rigidbody):
// axis-aligned box colliders, raycasts against them, a controller that stands on them and
// rigidbodies whose forces change their velocity. No simulation runs beyond that.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
        /// <summary>
        /// Layer names come from this fixed table, not from the project's layer settings as in
        /// Unity; a name not listed gives -1.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "terrain" };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>A trigger is hit by raycasts but nothing stands on it.</summary>
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        public Bounds bounds
        {
            get
            {
                // The transform's rotation and scale are ignored, whereas Unity's box bounds
                // follow both.
                Vector3 c = transform.position + center;
                return new Bounds { min = c - size / 2, max = c + size / 2 };
            }
        }
    }

    public static class Physics
    {
        internal static IEnumerable<BoxCollider> Boxes() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).Where(b => b.enabled);

        /// <summary>The nearest box in the mask that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 d = direction.normalized;
            float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
            foreach (BoxCollider box in Boxes().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                Bounds b = box.bounds;
                float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
                float enter = 0, exit = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    if (dir[i] == 0)
                    {
                        if (o[i] < min[i] || o[i] > max[i])
                            exit = -1;
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / dir[i], t2 = (max[i] - o[i]) / dir[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                // A ray that starts inside a box hits it at distance 0 here, while Unity reports
                // no hit for a collider that contains the ray's origin.
                if (enter <= exit && enter < hitInfo.distance)
                    hitInfo = new RaycastHit { point = origin + d * enter, collider = box, distance = enter };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
    }

    /// <summary>Its transform's position is its feet.</summary>
    public class CharacterController : Collider
    {
        public float height = 2;
        public Vector3 center = new Vector3(0, 1, 0);
        public bool isGrounded;
        float fallSpeed;

        /// <summary>Stands the feet on the top of a solid box that the move reaches from above.</summary>
        public void Move(Vector3 motion)
        {
            if (!enabled)
                return;
            Vector3 from = transform.position, to = from + motion;
            isGrounded = false;
            foreach (BoxCollider box in Physics.Boxes().Where(b => !b.isTrigger))
            {
                Bounds b = box.bounds;
                // Only box tops reached from at most 0.3 above catch the controller; sides and
                // undersides never block it, unlike Unity's controller, which collides with any
                // solid collider.
                if (to.x >= b.min.x && to.x <= b.max.x && to.z >= b.min.z && to.z <= b.max.z && b.max.y <= from.y + 0.3f && to.y <= b.max.y)
                {
                    to.y = b.max.y;
                    isGrounded = true;
                }
            }
            transform.position = to;
        }

        /// <summary>Moves at speed.x and speed.z per second; gravity pulls it down.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            fallSpeed = isGrounded ? 0 : fallSpeed - 9.81f * Time.deltaTime;
            Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public enum ForceMode { Force, Impulse }

    /// <summary>Mass 1.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            float falloff = 1 - away.magnitude / explosionRadius;
            if (falloff > 0)
                AddForce(away.normalized * explosionForce * falloff);
        }
    }

    public class Collision { }
}

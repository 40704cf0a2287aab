// Stand-in for Unity: rigid bodies that move by their velocity, sphere colliders, and the ray and
// sphere casts that find them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        /// <summary>The physics step: moves the object by its velocity, frozen axes held.</summary>
        internal void Step()
        {
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            transform.position += v * Time.deltaTime;
        }
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
        internal float worldRadius
        {
            get { Vector3 s = transform.localScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        internal Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        /// <summary>The nearest collider the ray meets within range; one that holds the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            direction = direction.normalized;
            foreach (SphereCollider c in Colliders())
            {
                Vector3 m = origin - c.worldCenter;
                float r = c.worldRadius;
                if (m.sqrMagnitude <= r * r) continue;
                float t = Enter(m, direction, r);
                if (t >= 0 && t <= maxDistance && t < hitInfo.distance)
                    hitInfo = new RaycastHit { transform = c.transform, collider = c, distance = t };
            }
            return hitInfo.collider != null;
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance)
        {
            return SphereCastAll(ray.origin, radius, ray.direction, maxDistance);
        }

        /// <summary>Every collider the swept sphere touches within range: distance 0 for one it
        /// overlaps at the start, none whose inside holds the start point.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            direction = direction.normalized;
            foreach (SphereCollider c in Colliders())
            {
                Vector3 m = origin - c.worldCenter;
                float r = c.worldRadius, reach = r + radius;
                if (m.sqrMagnitude < r * r) continue;
                float t = m.sqrMagnitude <= reach * reach ? 0 : Enter(m, direction, reach);
                if (t >= 0 && t <= maxDistance)
                    hits.Add(new RaycastHit { transform = c.transform, collider = c, distance = t });
            }
            return hits.ToArray();
        }

        /// <summary>Distance along unit direction d from a point at offset m outside a sphere of
        /// radius r to where it enters the sphere, or -1 when it misses.</summary>
        private static float Enter(Vector3 m, Vector3 d, float r)
        {
            if (d == Vector3.zero) return -1;
            float b = Vector3.Dot(m, d), disc = b * b - (m.sqrMagnitude - r * r);
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : -1;
        }

        private static IEnumerable<SphereCollider> Colliders()
        {
            foreach (GameObject go in Scene.objects)
                if (go.activeInHierarchy && go.layer != 2)
                    foreach (Component c in go.components)
                        if (c is SphereCollider sphere) yield return sphere;
        }
    }
}

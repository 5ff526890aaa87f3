// Stand-in for Unity's Physics: raycasts test the ray against the world bounds of active, enabled colliders; nothing is simulated beyond Simulate's velocity step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.FindObjects(typeof(Collider), false).Cast<Collider>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            if (direction.sqrMagnitude < 1e-12f) return false;
            Ray ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                // A ray that starts inside a collider does not hit it, as in Unity.
                if (!b.IntersectRay(ray, out float distance) || distance < 0f || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;
                Vector3 point = ray.GetPoint(distance);
                // Point and normal come from the axis-aligned bounds, so a capsule, rotated box or
                // mesh gets an axis-aligned normal here, where Unity gives the true surface
                // normal.
                hitInfo = new RaycastHit { point = point, normal = FaceNormal(b, point), distance = distance, collider = c };
                found = true;
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Colliders(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 lo = b.min, hi = b.max;
                Vector3 p = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
                return (p - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        // Moves every active, non-kinematic rigidbody by its velocity over the step. Not called by the game; the player loop may.
        public static void Simulate(float step)
        {
            foreach (Rigidbody r in Engine.FindObjects(typeof(Rigidbody), false).Cast<Rigidbody>().ToList()) if (r) r.Step(step);
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 lo = b.min, hi = b.max;
            float[] gaps = { p.x - lo.x, hi.x - p.x, p.y - lo.y, hi.y - p.y, p.z - lo.z, hi.z - p.z };
            int best = 0;
            for (int i = 1; i < 6; i++) if (Math.Abs(gaps[i]) < Math.Abs(gaps[best])) best = i;
            float sign = best % 2 == 0 ? -1f : 1f;
            return best < 2 ? new Vector3(sign, 0f, 0f) : best < 4 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
        }
    }
}

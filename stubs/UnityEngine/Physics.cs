// Stands in for the engine's UnityEngine.Physics (ray, line and sphere queries against collider bounds; no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Queries against the world bounds of active, enabled colliders, honouring layer masks.</summary>
    public static class Physics
    {
        /// <summary>The layer ignored by default raycasts.</summary>
        public const int IgnoreRaycastLayer = 1 << 2;

        /// <summary>Every layer except Ignore Raycast.</summary>
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>Every layer.</summary>
        public const int AllLayers = -1;

        /// <summary>Whether ray and line queries see triggers (the engine's default: true).</summary>
        public static bool raycastsHitTriggers { get; set; } = true;

        /// <summary>True when the ray hits a collider within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        /// <summary>The closest hit of the ray within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        /// <summary>True when the ray hits a collider within maxDistance.</summary>
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask);
        }

        /// <summary>The closest hit of the ray within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>True when a collider lies on the segment start-end.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        /// <summary>The first collider on the segment start-end.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 segment = end - start;
            return Raycast(start, segment, out hitInfo, segment.magnitude, layerMask);
        }

        /// <summary>Every collider whose bounds touch the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider collider in Colliders(layerMask, true))
            {
                if (collider.WorldBounds().SqrDistance(position) <= radius * radius)
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }

        /// <summary>Queryable colliders on a layer in the mask.</summary>
        private static List<Collider> Colliders(int layerMask, bool includeTriggers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Object obj in EngineHost.FindObjects(typeof(Collider)))
            {
                Collider collider = (Collider)obj;
                if (collider.IsQueryable && (layerMask & (1 << collider.gameObject.layer)) != 0 && (includeTriggers || !collider.isTrigger))
                {
                    found.Add(collider);
                }
            }
            return found;
        }

        /// <summary>Hits of the ray on collider bounds within maxDistance, closest first; a ray starting inside a box misses it.</summary>
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude <= 0f)
            {
                return hits;
            }
            Vector3 dir = direction.normalized;
            foreach (Collider collider in Colliders(layerMask, raycastsHitTriggers))
            {
                float distance;
                Vector3 normal;
                if (IntersectBox(collider.WorldBounds(), origin, dir, out distance, out normal) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = collider });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>Slab test: the entry distance (>= 0) and the entry face's normal.</summary>
        private static bool IntersectBox(Bounds box, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Vector3 min = box.min;
            Vector3 max = box.max;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(dir[axis]) < 1e-8f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / dir[axis];
                float t2 = (max[axis] - origin[axis]) / dir[axis];
                float sign = -1f;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                    sign = 1f;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    normal = Vector3.zero;
                    normal[axis] = sign;
                }
                exit = Math.Min(exit, t2);
                if (enter > exit)
                {
                    return false;
                }
            }
            if (enter < 0f)
            {
                return false;
            }
            distance = enter;
            return true;
        }
    }
}

// Stands in for the engine's collider components: Collider, BoxCollider, SphereCollider, CapsuleCollider (shapes only; nothing is simulated).
using System;

namespace UnityEngine
{
    /// <summary>A shape that physics queries test against (by its world bounds).</summary>
    public class Collider : Component
    {
        /// <summary>Disabled colliders are ignored by queries.</summary>
        public bool enabled { get; set; } = true;

        /// <summary>A trigger volume (queries still see it while Physics.raycastsHitTriggers).</summary>
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or its nearest parent, or null.</summary>
        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>The world-space box around the shape (empty at the position when disabled or inactive).</summary>
        public Bounds bounds
        {
            get { return IsQueryable ? WorldBounds() : new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>Enabled, alive and on an active object.</summary>
        internal bool IsQueryable
        {
            get { return enabled && !m_destroyed && gameObject.activeInHierarchy; }
        }

        /// <summary>World bounds of the local box (center, size) through the transform.</summary>
        internal virtual Bounds WorldBounds()
        {
            return TransformBox(Vector3.zero, Vector3.one);
        }

        /// <summary>The world box around a local box, through position, rotation and scale.</summary>
        protected Bounds TransformBox(Vector3 center, Vector3 size)
        {
            Vector3 half = size * 0.5f;
            Bounds result = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                result.Encapsulate(transform.TransformPoint(center + corner));
            }
            return result;
        }

        /// <summary>The largest absolute world scale axis.</summary>
        protected float MaxScale()
        {
            Vector3 scale = transform.lossyScale;
            return Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
        }
    }

    /// <summary>A box collider: center and size in local space.</summary>
    public class BoxCollider : Collider
    {
        /// <summary>Box centre in local space.</summary>
        public Vector3 center { get; set; } = Vector3.zero;

        /// <summary>Box size in local space.</summary>
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return TransformBox(center, size);
        }
    }

    /// <summary>A sphere collider: center and radius in local space.</summary>
    public class SphereCollider : Collider
    {
        /// <summary>Sphere centre in local space.</summary>
        public Vector3 center { get; set; } = Vector3.zero;

        /// <summary>Radius in local space (scaled by the largest axis).</summary>
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            float worldRadius = radius * MaxScale();
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * worldRadius));
        }
    }

    /// <summary>A capsule collider: center, radius, height and axis (0 x, 1 y, 2 z), approximated by its box.</summary>
    public class CapsuleCollider : Collider
    {
        /// <summary>Capsule centre in local space.</summary>
        public Vector3 center { get; set; } = Vector3.zero;

        /// <summary>Radius in local space.</summary>
        public float radius { get; set; } = 0.5f;

        /// <summary>Full height along the axis, in local space.</summary>
        public float height { get; set; } = 2f;

        /// <summary>The axis: 0 x, 1 y, 2 z.</summary>
        public int direction { get; set; } = 1;

        internal override Bounds WorldBounds()
        {
            float length = Math.Max(height, 2f * radius);
            Vector3 size = Vector3.one * (2f * radius);
            size[direction] = length;
            return TransformBox(center, size);
        }
    }
}

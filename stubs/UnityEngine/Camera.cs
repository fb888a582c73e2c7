// Stands in for the engine's UnityEngine.Camera (no rendering: a plain perspective or orthographic projection on the Screen).
using System;

namespace UnityEngine
{
    /// <summary>A camera: projects between world, viewport and screen space from its transform.</summary>
    public class Camera : Behaviour
    {
        private const string k_mainCameraTag = "MainCamera";

        private float m_fieldOfView = 60f;
        private float m_nearClipPlane = 0.3f;
        private float m_farClipPlane = 1000f;
        private bool m_orthographic;
        private float m_orthographicSize = 5f;
        private Rect m_rect = new Rect(0f, 0f, 1f, 1f);
        private int m_cullingMask = -1;
        private float m_depth;

        /// <summary>The first enabled camera, on an active object, tagged "MainCamera"; null when none.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == k_mainCameraTag)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>Vertical field of view in degrees (perspective).</summary>
        public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
        /// <summary>Distance of the near clipping plane.</summary>
        public float nearClipPlane { get { return m_nearClipPlane; } set { m_nearClipPlane = value; } }
        /// <summary>Distance of the far clipping plane.</summary>
        public float farClipPlane { get { return m_farClipPlane; } set { m_farClipPlane = value; } }
        /// <summary>Orthographic instead of perspective projection.</summary>
        public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
        /// <summary>Half the vertical view size in world units (orthographic).</summary>
        public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
        /// <summary>Layers the camera sees (bit per layer).</summary>
        public int cullingMask { get { return m_cullingMask; } set { m_cullingMask = value; } }
        /// <summary>Drawing order among cameras.</summary>
        public float depth { get { return m_depth; } set { m_depth = value; } }
        /// <summary>Part of the screen drawn into, normalised 0..1.</summary>
        public Rect rect { get { return m_rect; } set { m_rect = value; } }

        /// <summary>Part of the screen drawn into, in pixels.</summary>
        public Rect pixelRect
        {
            get
            {
                return new Rect(m_rect.x * Screen.width, m_rect.y * Screen.height, m_rect.width * Screen.width, m_rect.height * Screen.height);
            }
        }

        /// <summary>Width over height of the pixel rect.</summary>
        public float aspect
        {
            get
            {
                Rect pixels = pixelRect;
                return pixels.height > 0f ? pixels.width / pixels.height : 1f;
            }
        }

        /// <summary>A world point in viewport space (x, y in 0..1 across the view, z the distance along the view).</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            float halfWidth = halfHeight * aspect;
            float x = halfWidth != 0f ? local.x / halfWidth * 0.5f + 0.5f : 0.5f;
            float y = halfHeight != 0f ? local.y / halfHeight * 0.5f + 0.5f : 0.5f;
            return new Vector3(x, y, local.z);
        }

        /// <summary>A viewport point (z the distance along the view) in world space.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A world point in screen pixels (z the distance along the view).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + viewport.x * pixels.width, pixels.y + viewport.y * pixels.height, viewport.z);
        }

        /// <summary>A screen point in pixels (z the distance along the view) in world space.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewport(position));
        }

        /// <summary>The ray from the near plane through a screen point in pixels.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewport(position));
        }

        /// <summary>The ray from the near plane through a viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_nearClipPlane));
            if (m_orthographic)
            {
                return new Ray(origin, transform.rotation * Vector3.forward);
            }
            return new Ray(origin, origin - transform.position);
        }

        /// <summary>Whether the camera shows a world box: its layer is in the culling mask and the box meets the view.</summary>
        internal bool Sees(int layer, Bounds bounds)
        {
            if ((m_cullingMask & (1 << layer)) == 0)
            {
                return false;
            }
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            float minX = float.MaxValue, minY = float.MaxValue, minZ = float.MaxValue;
            float maxX = float.MinValue, maxY = float.MinValue, maxZ = float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                Vector3 local = Quaternion.Inverse(transform.rotation) * (corner - transform.position);
                minZ = Math.Min(minZ, local.z);
                maxZ = Math.Max(maxZ, local.z);
                // Behind the camera a perspective projection flips; clamp to the near plane instead.
                float depth = m_orthographic ? local.z : Math.Max(local.z, m_nearClipPlane);
                float halfHeight = HalfHeightAt(depth);
                float halfWidth = halfHeight * aspect;
                float x = halfWidth != 0f ? local.x / halfWidth : 0f;
                float y = halfHeight != 0f ? local.y / halfHeight : 0f;
                minX = Math.Min(minX, x);
                maxX = Math.Max(maxX, x);
                minY = Math.Min(minY, y);
                maxY = Math.Max(maxY, y);
            }
            return maxZ >= m_nearClipPlane && minZ <= m_farClipPlane && maxX >= -1f && minX <= 1f && maxY >= -1f && minY <= 1f;
        }

        /// <summary>Half the view height in world units at distance along the view.</summary>
        private float HalfHeightAt(float distance)
        {
            if (m_orthographic)
            {
                return m_orthographicSize;
            }
            return distance * (float)Math.Tan(m_fieldOfView * Mathf.Deg2Rad * 0.5f);
        }

        private Vector3 ScreenToViewport(Vector3 position)
        {
            Rect pixels = pixelRect;
            float x = pixels.width != 0f ? (position.x - pixels.x) / pixels.width : 0f;
            float y = pixels.height != 0f ? (position.y - pixels.y) / pixels.height : 0f;
            return new Vector3(x, y, position.z);
        }
    }
}

// Stands in for the engine's UnityEngine.Renderer (nothing is drawn: enabled, material, bounds, visibility).
namespace UnityEngine
{
    /// <summary>Base of the components that would draw the object.</summary>
    public class Renderer : Component
    {
        private bool m_enabled = true;
        private Material m_material;

        /// <summary>Whether the object would be drawn.</summary>
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        /// <summary>This renderer's material; missing art gives a blank placeholder material.</summary>
        public Material material
        {
            get
            {
                if (m_material == null)
                {
                    m_material = new Material();
                    m_material.name = "Default-Material (Instance)";
                }
                return m_material;
            }
            set
            {
                m_material = value;
            }
        }

        /// <summary>World-space box around the drawn shape: a unit cube (or a text mesh's text) under the transform.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 localSize = Vector3.one;
                TextMesh textMesh = GetComponent<TextMesh>();
                if (textMesh != null)
                {
                    localSize = textMesh.LocalSize;
                }
                Vector3 half = localSize * 0.5f;
                Bounds world = new Bounds(transform.TransformPoint(-half), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        /// <summary>Whether an enabled camera sees it: enabled, active, its layer culled in and its bounds in view.</summary>
        public bool isVisible
        {
            get
            {
                if (!m_enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Bounds box = bounds;
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.Sees(gameObject.layer, box))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}

// Stands in for the engine's UnityEngine.Material (a blank placeholder: keeps its colour).
namespace UnityEngine
{
    /// <summary>Drawing settings of a renderer; only the colour is kept.</summary>
    public class Material : Object
    {
        private Color m_color = Color.white;

        /// <summary>A blank placeholder material.</summary>
        internal Material()
        {
        }

        /// <summary>A copy of source.</summary>
        public Material(Material source)
        {
            m_color = source.m_color;
            name = source.name;
        }

        /// <summary>Main colour.</summary>
        public Color color { get { return m_color; } set { m_color = value; } }
    }
}

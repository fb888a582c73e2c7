// Stands in for the engine's UnityEngine.TextMesh (3D text: keeps text and colour; its size feeds the renderer's bounds).
using System;

namespace UnityEngine
{
    /// <summary>Text drawn in the world by the object's MeshRenderer.</summary>
    public class TextMesh : Component
    {
        private const float k_lineHeight = 1f;
        private const float k_characterWidth = 0.5f;

        private string m_text = "";
        private Color m_color = Color.white;

        /// <summary>The text; lines are separated by '\n'.</summary>
        public string text { get { return m_text; } set { m_text = value ?? ""; } }

        /// <summary>Colour of the text.</summary>
        public Color color { get { return m_color; } set { m_color = value; } }

        /// <summary>Size of the text block before the transform: a fixed advance per character, a fixed height per line.</summary>
        internal Vector3 LocalSize
        {
            get
            {
                if (m_text.Length == 0)
                {
                    return Vector3.zero;
                }
                string[] lines = m_text.Split('\n');
                int longest = 0;
                foreach (string line in lines)
                {
                    longest = Math.Max(longest, line.TrimEnd('\r').Length);
                }
                return new Vector3(longest * k_characterWidth, lines.Length * k_lineHeight, 0f);
            }
        }
    }
}

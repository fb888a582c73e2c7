// Stands in for the engine's UnityEngine.LineRenderer (keeps the line's points; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A line through a list of world points (two by default).</summary>
    public class LineRenderer : Renderer
    {
        private List<Vector3> m_positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        /// <summary>Sets the point at index; an index outside the vertex count is an error.</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_positions.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_positions[index] = position;
        }
    }
}

// Stands in for the engine's UnityEngine.GUI (immediate-mode GUI; nothing is drawn).
namespace UnityEngine
{
    /// <summary>Immediate-mode GUI drawing called from OnGUI; nothing is drawn.</summary>
    public static class GUI
    {
        private static Color s_color = Color.white;

        /// <summary>Tint applied to what GUI draws.</summary>
        public static Color color { get { return s_color; } set { s_color = value; } }

        /// <summary>Would draw image stretched over position; a null image is warned about, as the engine does.</summary>
        public static void DrawTexture(Rect position, Texture image)
        {
            if (image == null)
            {
                Debug.LogWarning("null texture passed to GUI.DrawTexture");
            }
        }
    }
}

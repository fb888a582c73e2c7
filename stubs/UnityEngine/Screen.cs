// Stands in for the engine's UnityEngine.Screen (a fixed 1280x720 display).
namespace UnityEngine
{
    /// <summary>The display: a fixed 1280x720 window.</summary>
    public static class Screen
    {
        private const int k_width = 1280;
        private const int k_height = 720;
        private const int k_refreshRate = 60;

        private static bool s_showCursor = true;

        /// <summary>Width of the window in pixels.</summary>
        public static int width { get { return k_width; } }

        /// <summary>Height of the window in pixels.</summary>
        public static int height { get { return k_height; } }

        /// <summary>The display's current mode.</summary>
        public static Resolution currentResolution
        {
            get
            {
                Resolution resolution = new Resolution();
                resolution.width = k_width;
                resolution.height = k_height;
                resolution.refreshRate = k_refreshRate;
                return resolution;
            }
        }

        /// <summary>Whether the system cursor is shown.</summary>
        public static bool showCursor { get { return s_showCursor; } set { s_showCursor = value; } }
    }
}

// Stands in for the engine's UnityEngine.Resolution (a display mode).
namespace UnityEngine
{
    /// <summary>A display mode: size in pixels and refresh rate.</summary>
    public struct Resolution
    {
        /// <summary>Width in pixels.</summary>
        public int width { get; set; }
        /// <summary>Height in pixels.</summary>
        public int height { get; set; }
        /// <summary>Refresh rate in Hz.</summary>
        public int refreshRate { get; set; }
    }
}

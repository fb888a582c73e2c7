// Stands in for the engine's UnityEngine.GUITexture (a flat screen-space image; nothing is drawn).
namespace UnityEngine
{
    /// <summary>A screen-space image; nothing is drawn.</summary>
    public class GUITexture : GUIElement
    {
    }
}

// Stands in for the engine's UnityEngine.Font (font art: a blank placeholder).
namespace UnityEngine
{
    /// <summary>A font; art is not loaded, so it holds nothing.</summary>
    public class Font : Object
    {
    }
}

// Stands in for the engine's UnityEngine.Texture (image art: a blank placeholder).
namespace UnityEngine
{
    /// <summary>Base of the image types; art is not loaded, so it holds nothing.</summary>
    public class Texture : Object
    {
    }
}

// Stands in for the engine's UnityEngine.Texture2D (2D image art: a blank placeholder).
namespace UnityEngine
{
    /// <summary>A 2D image; art is not loaded, so it holds nothing.</summary>
    public class Texture2D : Texture
    {
    }
}

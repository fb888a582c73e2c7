// Stands in for the engine's UnityEngine.MeshRenderer (draws the object's mesh; nothing is drawn here).
namespace UnityEngine
{
    /// <summary>Renderer of a mesh (also the renderer of a text mesh).</summary>
    public class MeshRenderer : Renderer
    {
    }
}

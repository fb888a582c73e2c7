// Stands in for the engine's UnityEngine.GUIElement (base of the flat screen-space GUI components).
namespace UnityEngine
{
    /// <summary>Base of the screen-space GUI components.</summary>
    public class GUIElement : Behaviour
    {
    }
}

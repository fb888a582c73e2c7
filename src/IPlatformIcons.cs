using UnityEngine;

/// <summary>
/// The button icon materials of one input platform (keyboard, pads, touch).
/// </summary>
public interface IPlatformIcons
{
    /// <summary>
    /// Builds the icon lookups; runs once, before the icons are used.
    /// </summary>
    void Initialise();

    /// <summary>
    /// The material of the button bound to the action; null when there is none.
    /// </summary>
    Material GetMaterialForAction(UtilsInput.Action actionID);

    /// <summary>
    /// The material of the platform's icon with that id; null when there is none.
    /// </summary>
    Material GetMaterial(int iconID);
}

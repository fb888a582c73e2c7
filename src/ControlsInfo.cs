using UnityEngine;

/// <summary>
/// A controls layout on the controls screen, shown only while its platform is chosen.
/// </summary>
public class ControlsInfo : MonoBehaviour
{
    /// <summary>
    /// The input platforms that have a controls layout.
    /// </summary>
    public enum ControllerPlatform
    {
        MouseKeyboard,
        XboxPC
    }

    /// <summary>
    /// The platform this layout shows.
    /// </summary>
    public ControllerPlatform m_platform;
}

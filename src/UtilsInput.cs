using UnityEngine;

/// <summary>
/// Input prompts: which objective hint and which button icon go with a game action on each
/// platform. The objective list and the icon sets are assets loaded on first use.
/// </summary>
public static class UtilsInput
{
    /// <summary>
    /// Game actions that a prompt or hint can point at. None is first so an unset field means no
    /// prompt.
    /// </summary>
    public enum Action
    {
        None,
        Move,
        Fire,
        Melee,
        LockOnTarget,
        Pickup,
        CallCop,
        ChangeCop,
        RotateCamera,
        RotateCameraLeft,
        RotateCameraRight,
        Zoom,
        Minimap,
        Pause,
        Quit,
        MenuConfirm,
        MenuBack
    }

    /// <summary>
    /// The input device family whose icons are shown.
    /// </summary>
    public enum Platform
    {
        Keyboard,
        XBox,
        PS4,
        Touch
    }

    private const string c_assetFolder = "Input";

    //-----------------------INSTANCE VARS-------------------------
    private static ObjectiveAsset m_objectiveAsset = null;
    private static IPlatformIcons m_keyboardIcons = null;
    private static IPlatformIcons m_xboxIcons = null;
    private static IPlatformIcons m_playstationIcons = null;
    private static IPlatformIcons m_touchIcons = null;
    //-------------------------------------------------------------

    /// <summary>
    /// Runs on first use of UtilsInput; a missing asset is only logged, and its lookups then
    /// return null.
    /// </summary>
    static UtilsInput()
    {
        string fullPath = string.Format("{0}/ObjectiveAsset", c_assetFolder);
        m_objectiveAsset = (ObjectiveAsset)Resources.Load(fullPath, typeof(ObjectiveAsset));
        if (m_objectiveAsset == null)
        {
            Debug.LogError("Failed to load objective asset container called " + fullPath);
        }

        m_keyboardIcons = LoadIcons<KeyboardIcons>();
        m_xboxIcons = LoadIcons<XBoxIcons>();
        m_playstationIcons = LoadIcons<PlaystationIcons>();
        m_touchIcons = LoadIcons<TouchIcons>();
    }

    /// <summary>
    /// The objective entry (keys, mouse or keyboard) for the action, or null when there is none.
    /// </summary>
    public static ObjectiveInfo GetObjectiveForAction(Action action)
    {
        if (m_objectiveAsset == null)
        {
            return null;
        }

        return m_objectiveAsset.GetObjectiveForAction(action);
    }

    /// <summary>
    /// The button icon for the action on the platform, or null when that platform has no icon for
    /// it.
    /// </summary>
    public static Material GetMaterialForAction(Platform platform, Action action)
    {
        IPlatformIcons icons = GetIcons(platform);
        if (icons == null)
        {
            return null;
        }

        return icons.GetMaterialForAction(action);
    }

    private static IPlatformIcons GetIcons(Platform platform)
    {
        switch (platform)
        {
            case Platform.Keyboard:
            {
                return m_keyboardIcons;
            }
            case Platform.XBox:
            {
                return m_xboxIcons;
            }
            case Platform.PS4:
            {
                return m_playstationIcons;
            }
            case Platform.Touch:
            {
                return m_touchIcons;
            }
            default:
            {
                break;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads Input/&lt;type name&gt; and fills its maps, since the action maps are built in code and
    /// not stored in the asset.
    /// </summary>
    private static IPlatformIcons LoadIcons<T>() where T : ScriptableObject, IPlatformIcons
    {
        string fullPath = string.Format("{0}/{1}", c_assetFolder, typeof(T).Name);
        T icons = (T)Resources.Load(fullPath, typeof(T));
        if (icons == null)
        {
            Debug.LogError("Failed to load platform icons asset called " + fullPath);
            return null;
        }

        icons.Initialise();
        return icons;
    }
}

/*
 * Shows or hides the standalone controls panel as the scene is enabled or disabled, using the pad
 * layout when the saved setting says a controller is in use and the keyboard-and-mouse layout
 * otherwise. Awake deactivates the Xbox panel's object. Start disables all three panels, reports a
 * missing standalone panel, deactivates the mobile panel's object, and only then calls the
 * inherited Initialise.
 */
using UnityEngine;

public class ControlsSceneManager : SceneManager
{
    public ControlsUI m_mobileControls;
    public ControlsUI m_standaloneControls;
    public ControlsUI m_xboxControls;

    protected override void OnSetEnabled(bool enabled)
    {
        if (m_standaloneControls != null)
        {
            if (enabled)
            {
                ControlsInfo.ControllerPlatform platform = ControlsInfo.ControllerPlatform.MouseKeyboard;

                // The saved controller setting is read on every enable, so a choice confirmed in
                // the panel takes effect the next time the scene is enabled.
                if (SaveLoad.IsUsingController())
                {
                    platform = ControlsInfo.ControllerPlatform.XboxPC;
                }

                m_standaloneControls.SetActive(platform);
            }
            else
            {
                m_standaloneControls.SetDisabled();
            }
        }
    }

    void Awake()
    {
        if (m_xboxControls != null)
        {
            m_xboxControls.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        // Disable all Controls.
        if (m_standaloneControls != null)
        {
            m_standaloneControls.SetDisabled();
        }

        if (m_mobileControls != null)
        {
            m_mobileControls.SetDisabled();
        }

        if (m_xboxControls != null)
        {
            m_xboxControls.SetDisabled();
        }

        // Check for any Null Entries.
        if (m_standaloneControls == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Standalone controls", name);
        }

        if (m_mobileControls != null)
        {
            m_mobileControls.gameObject.SetActive(false);
        }

        Initialise();
    }
}

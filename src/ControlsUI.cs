/*
 * Runs one controls panel: it shows the ControlsInfo entries for a chosen platform and lets the
 * player switch layout with a default button and a pad button. Start registers the panel with
 * GameInput, subscribes to both buttons' m_onSelected events and loads the pending choice from the
 * saved setting. The button handlers update the visible layout and the pending choice, and the
 * choice is saved only when a Close_Controls_Confirm menu message arrives. OnDestroy undoes the
 * registration and the subscriptions.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ControlsUI : MonoBehaviour, IMenuInputListener
{
    public GameMenuItem m_defaultControllerButton;
    public GameMenuItem m_padControllerButton;
    public MenusManager m_menuManager;
    public GameObject m_controllerDefaultText;
    public GameObject m_mouseDefaultText;
    public List<ControlsInfo> m_controlsInfo = new List<ControlsInfo>();
    /// <summary>
    /// Pending layout choice. It starts from the saved setting in Start and is written back only on
    /// Close_Controls_Confirm, so closing without that message leaves the saved setting unchanged.
    /// </summary>
    private bool m_usingController;

    /// <summary>
    /// Entry point used by the scene manager. It is a plain Show and does not touch the pending
    /// choice.
    /// </summary>
    public void SetActive(ControlsInfo.ControllerPlatform platform)
    {
        Show(platform);
    }

    /// <summary>
    /// Reverse of Show: the menu manager is disabled and then its object is deactivated, and every
    /// ControlsInfo object is deactivated. Null list entries are skipped.
    /// </summary>
    public void SetDisabled()
    {
        // Disable any menu manager.
        if (m_menuManager != null)
        {
            m_menuManager.SetDisabled();
            m_menuManager.gameObject.SetActive(false);
        }

        // Turn off any controls info.
        foreach (ControlsInfo item in m_controlsInfo)
        {
            if (item == null)
            {
                continue;
            }

            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only Close_Controls_Confirm is acted on, and any other message is ignored. Messages arrive
    /// only after Start has registered this panel with GameInput.
    /// </summary>
    public void OnInputEvent(Enums.InputMenuMessageID messageID, object parameter)
    {
        switch (messageID)
        {
            case Enums.InputMenuMessageID.Close_Controls_Confirm:

                // Save out how the player is using their controls.
                SaveLoad.SaveUsingController(m_usingController);

                break;
        }
    }

    /// <summary>
    /// Removes the GameInput registration and the button handlers added in Start, so neither keeps
    /// a reference to a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        GameInput.UnRegisterMenuListener(this);

        if (m_defaultControllerButton != null)
        {
            m_defaultControllerButton.m_onSelected -= HandleOnDefaultButtonSelected;
        }

        if (m_padControllerButton != null)
        {
            m_padControllerButton.m_onSelected -= HandleOnPadButtonSelected;
        }
    }

    void Start()
    {
        // Register with the input system.
        GameInput.RegisterMenuListener(this);

        // Check for null entries.
        if (m_menuManager == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Controls Menu Manager", name);
        }

        if (m_defaultControllerButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Default Controller Button", name);
        }
        else
        {
            // Selecting this button runs HandleOnDefaultButtonSelected until OnDestroy removes it.
            m_defaultControllerButton.m_onSelected += HandleOnDefaultButtonSelected;
        }

        if (m_padControllerButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Pad Controller Button", name);
        }
        else
        {
            m_padControllerButton.m_onSelected += HandleOnPadButtonSelected;
        }

        // Panels whose name contains Mobile need neither default text object, so only other panels
        // log a missing one.
        if (m_controllerDefaultText == null && name.Contains("Mobile") == false)
        {
            Debug.Log(GetType().Name + " - Invalid Controller Default Text - " + name);
        }

        if (m_mouseDefaultText == null && name.Contains("Mobile") == false)
        {
            Debug.Log(GetType().Name + " - Invalid Mouse Default Text - " + name);
        }

        // Check for any null entries.
        foreach (ControlsInfo item in m_controlsInfo)
        {
            if (item == null)
            {
                UtilsErrors.ThrowError(GetType().Name, "Invalid item in list.", name);
                continue;
            }
        }

        // Setup the var.
        m_usingController = SaveLoad.IsUsingController();
    }

    void SetTextActive(bool active, GameObject item)
    {
        if (item == null)
        {
            return;
        }

        item.SetActive(active);
    }

    /// <summary>
    /// Show runs first and sets both texts from the saved setting. The two SetTextActive calls then
    /// overwrite them to match the button just pressed, which may differ from the saved setting
    /// until the player confirms.
    /// </summary>
    void HandleOnDefaultButtonSelected(GameMenuItem menuItem)
    {
        Show(GetDefaultPlatform());
        SetTextActive(true, m_mouseDefaultText);
        SetTextActive(false, m_controllerDefaultText);

        m_usingController = false;
    }

    void HandleOnPadButtonSelected(GameMenuItem menuItem)
    {
        Show(GetPadPlatform());
        SetTextActive(false, m_mouseDefaultText);
        SetTextActive(true, m_controllerDefaultText);

        m_usingController = true;
    }

    /// <summary>
    /// The default button always maps to MouseKeyboard and the pad button to XboxPC.
    /// </summary>
    ControlsInfo.ControllerPlatform GetDefaultPlatform()
    {
        return ControlsInfo.ControllerPlatform.MouseKeyboard;
    }

    ControlsInfo.ControllerPlatform GetPadPlatform()
    {
        return ControlsInfo.ControllerPlatform.XboxPC;
    }

    /// <summary>
    /// Each ControlsInfo entry is active only when its m_platform equals the requested one. For
    /// example, with entries for MouseKeyboard and XboxPC and a request for XboxPC, only the second
    /// entry stays active.
    /// </summary>
    void Show(ControlsInfo.ControllerPlatform platform)
    {
        // Enable any menu manager.
        if (m_menuManager != null && m_menuManager.m_controllers.Count > 0)
        {
            m_menuManager.gameObject.SetActive(true);
            m_menuManager.SetEnabled();
        }

        foreach (ControlsInfo item in m_controlsInfo)
        {
            if (item == null)
            {
                continue;
            }

            item.gameObject.SetActive(item.m_platform == platform);
        }

        // For these two platforms the default texts follow the saved setting, not the platform
        // argument. So showing XboxPC while the saved setting is mouse still shows the mouse text.
        if (platform == ControlsInfo.ControllerPlatform.MouseKeyboard || platform == ControlsInfo.ControllerPlatform.XboxPC)
        {
            bool usingController = SaveLoad.IsUsingController();
            SetTextActive(usingController == false, m_mouseDefaultText);
            SetTextActive(usingController == true, m_controllerDefaultText);
        }
    }
}

using UnityEngine;

/// <summary>
/// Shown when the active pad disconnects: asks the player to press the engage button. The pad
/// that presses it becomes the active pad, the dialog closes and the engage button's actions run.
/// While shown, input is in dialog mode, so the menus behind it don't react.
/// </summary>
public class ActivePadReEngageDialog : MonoBehaviour
{
    public GameObject m_parentItem;     // Base of the dialog's object hierarchy
    public GameMenuItem m_engageButton; // Clicking it re-engages the current active pad

    private bool m_visible = false;
    private int m_shownFrame = -1;
    private DialogButtonInfo m_engageButtonInfo;

    /// <summary>
    /// Shows the dialog; the button's name labels the engage button and its actions run once a pad
    /// re-engages.
    /// </summary>
    public void ShowDialog(DialogButtonInfo engageButton)
    {
        m_engageButtonInfo = engageButton;

        SetVisible(true);
        m_shownFrame = Time.frameCount;

        if (m_engageButton != null && m_engageButtonInfo != null && !string.IsNullOrEmpty(m_engageButtonInfo.m_name))
        {
            m_engageButton.SetText(m_engageButtonInfo.m_name);
        }
    }

    /// <summary>
    /// Closes the dialog without running the engage actions.
    /// </summary>
    public void HideDialog()
    {
        SetVisible(false);
    }

    private void Awake()
    {
        if (m_parentItem == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "GameObject parent item", name);
        }
        else
        {
            m_parentItem.SetActive(false);
        }

        if (m_engageButton != null)
        {
            m_engageButton.m_onSelected += HandleOnEngageSelected;
        }
    }

    private void OnDestroy()
    {
        if (m_engageButton != null)
        {
            m_engageButton.m_onSelected -= HandleOnEngageSelected;
        }

        // A dialog destroyed while shown must not leave the game in dialog mode.
        SetVisible(false);
    }

    private void Update()
    {
        // The press that led to the dialog is not taken as re-engaging.
        if (!m_visible || m_shownFrame == Time.frameCount)
        {
            return;
        }

        if (UserService.AnEngageUserButtonWasPressed())
        {
            Engage(UserService.GetPadIdThatPressedTheEngageUserButton());
        }
    }

    private void HandleOnEngageSelected(GameMenuItem menuItem)
    {
        if (!m_visible)
        {
            return;
        }

        Engage(UserService.GetActivePad());
    }

    private void Engage(uint uPadId)
    {
        if (uPadId == UserService.k_uPadId_Invalid)
        {
            return;
        }

        UserService.SetActivePad(uPadId);

        HideDialog();

        if (m_engageButtonInfo == null || m_engageButtonInfo.m_actions == null)
        {
            return;
        }

        foreach (ActionBase action in m_engageButtonInfo.m_actions)
        {
            if (action == null)
            {
                continue;
            }

            action.Execute();
        }
    }

    private void SetVisible(bool visible)
    {
        if (m_parentItem != null)
        {
            m_parentItem.SetActive(visible);
        }

        if (visible == m_visible)
        {
            return;
        }

        m_visible = visible;

        if (visible)
        {
            GameInput.ActivateDialogMode(this);
        }
        else
        {
            GameInput.DeactivateDialogMode(this);
        }
    }
}

using UnityEngine;

/// <summary>
/// Modal prompt with a title, a message and one (OK) or two (Yes/No) buttons. Each button runs the
/// actions of the DialogButtonInfo it was shown with. While shown, input is in dialog mode, so the
/// menus behind it don't react.
/// </summary>
public class PromptDialog : MonoBehaviour
{
    public enum DialogType
    {
        OneButton,
        TwoButtons
    }

    public GameObject m_parentItem;         // Base of the dialog's object hierarchy
    public LocalisedText m_title;           // Hidden when the dialog has no title
    public LocalisedText m_message;
    public GameMenuItem m_yesButton;        // First button: Yes or OK
    public GameMenuItem m_noButton;         // Second button: No or Cancel, hidden for one button
    public MenuController m_menuController; // Holds the buttons for keyboard and pad navigation
    public bool m_useMenuOnConsole = true;  // Navigate the buttons with the menu controller

//-----------------------------------------------------------------------------

    public delegate void OnDialogClosed();

    public delegate void OnDialogShown();

    /// <summary>
    /// Called when the dialog is shown.
    /// </summary>
    public event OnDialogShown m_onDialogShownEvent;

    /// <summary>
    /// Called when the dialog closes itself (a button, or quit/back with SetSendEventOnQuitFlag),
    /// before the chosen button's actions run; not when a caller hides it.
    /// </summary>
    public event OnDialogClosed m_onDialogClosedEvent;

    private static int sm_iVisibleDialogs = 0;

    private bool m_visible = false;
    private int m_shownFrame = -1;
    private DialogButtonInfo m_yesButtonInfo;
    private DialogButtonInfo m_noButtonInfo;

// Public interface
//-----------------------------------------------------------------------------

    /// <summary>
    /// True while any prompt dialog is shown.
    /// </summary>
    public static bool IsDialogVisible
    {
        get
        {
            return sm_iVisibleDialogs > 0;
        }
    }

    /// <summary>
    /// When set, the quit or back input closes the dialog and sends the closed event; otherwise
    /// those inputs are ignored while it is shown and only its buttons close it.
    /// </summary>
    public bool SetSendEventOnQuitFlag { get; set; }

    /// <summary>
    /// One-button dialog with no title.
    /// </summary>
    public void ShowDialog(string message, DialogButtonInfo button)
    {
        Show(string.Empty, message, button, null);
    }

    /// <summary>
    /// One-button dialog.
    /// </summary>
    public void ShowDialog(string title, string message, DialogButtonInfo button)
    {
        Show(title, message, button, null);
    }

    /// <summary>
    /// Two-button dialog: the first button is Yes, the second No.
    /// </summary>
    public void ShowDialog(string title, string message, DialogButtonInfo firstButton, DialogButtonInfo secondButton)
    {
        Show(title, message, firstButton, secondButton);
    }

    /// <summary>
    /// Closes the dialog from outside, without the closed event; does nothing when it is not shown.
    /// </summary>
    public void HideDialog()
    {
        if (m_visible == false)
        {
            return;
        }

        SetButtonHandlers(false);

        if (UseMenu())
        {
            m_menuController.SetEnabled(false);
        }

        SetVisible(false);
    }

    /// <summary>
    /// Moves the keyboard and pad highlight to the button at index (0 Yes/OK, 1 No).
    /// </summary>
    public void HighlightIndex(int index)
    {
        if (m_menuController == null)
        {
            return;
        }

        m_menuController.HighlightIndex(index);
    }

// Unity
//-----------------------------------------------------------------------------

    private void Awake()
    {
        if (m_parentItem == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "GameObject parent item", name);
        }
        else
        {
            // The dialog starts hidden, which matches m_visible starting false.
            m_parentItem.SetActive(false);
        }

        if (m_message == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Localised text script", name);
        }

        if (m_yesButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Yes button", name);
        }

        if (m_menuController != null)
        {
            // The buttons' menu reads dialog input, which is the only menu input left while the
            // dialog holds dialog mode.
            m_menuController.m_isAPopUpDialog = true;
        }
    }

    private void OnDestroy()
    {
        SetButtonHandlers(false);

        // A dialog destroyed while shown must not leave the game in dialog mode.
        if (m_visible)
        {
            SetVisible(false);
        }
    }

    private void Update()
    {
        if (m_visible == false)
        {
            return;
        }

        // The menu may be under the hidden parent, and its Start (run after the first show)
        // disables it again.
        if (UseMenu() && m_menuController.IsEnabled() == false)
        {
            m_menuController.SetEnabled(true);
        }

        // The press that opened the dialog is not taken as closing it.
        if (SetSendEventOnQuitFlag && m_shownFrame != Time.frameCount)
        {
            if (GameInput.GetInput_Quit() || GameInput.GetInput_DialogBack())
            {
                CloseItself();
            }
        }
    }

// Internals
//-----------------------------------------------------------------------------

    private void Show(string title, string message, DialogButtonInfo firstButton, DialogButtonInfo secondButton)
    {
        if (m_parentItem == null)
        {
            return;
        }

        m_yesButtonInfo = firstButton;
        m_noButtonInfo = secondButton;

        // Visible first, so the texts and buttons under the parent have run their Awake.
        SetVisible(true);
        m_shownFrame = Time.frameCount;

        if (m_title != null)
        {
            bool hasTitle = !string.IsNullOrEmpty(title);
            m_title.FormatText(hasTitle ? title : string.Empty);
            m_title.SetVisibility(hasTitle);
        }

        if (m_message != null)
        {
            m_message.FormatText(message);
        }

        SetButton(m_yesButton, m_yesButtonInfo);
        SetButton(m_noButton, m_noButtonInfo);

        // Added on each show, after the listeners that subscribe in their Awake, so those run
        // first when a button is chosen.
        SetButtonHandlers(true);

        if (UseMenu())
        {
            m_menuController.SetEnabled(true);
        }

        if (m_onDialogShownEvent != null)
        {
            m_onDialogShownEvent();
        }
    }

    private void SetButton(GameMenuItem button, DialogButtonInfo info)
    {
        if (button == null)
        {
            return;
        }

        button.SetVisible(info != null);

        if (info != null && !string.IsNullOrEmpty(info.m_name))
        {
            button.SetText(info.m_name);
        }
    }

    private void SetButtonHandlers(bool add)
    {
        if (m_yesButton != null)
        {
            // Removed first, so a second show does not add the handler twice.
            m_yesButton.m_onSelected -= HandleOnYesSelected;
            if (add)
            {
                m_yesButton.m_onSelected += HandleOnYesSelected;
            }
        }

        if (m_noButton != null)
        {
            m_noButton.m_onSelected -= HandleOnNoSelected;
            if (add && m_noButtonInfo != null)
            {
                m_noButton.m_onSelected += HandleOnNoSelected;
            }
        }
    }

    private void HandleOnYesSelected(GameMenuItem menuItem)
    {
        OnButtonSelected(m_yesButtonInfo);
    }

    private void HandleOnNoSelected(GameMenuItem menuItem)
    {
        OnButtonSelected(m_noButtonInfo);
    }

    /// <summary>
    /// Closes first, so a button action may show this dialog again; a listener may already have
    /// closed it, and the actions still run.
    /// </summary>
    private void OnButtonSelected(DialogButtonInfo info)
    {
        CloseItself();

        if (info == null || info.m_actions == null)
        {
            return;
        }

        foreach (ActionBase action in info.m_actions)
        {
            if (action == null)
            {
                continue;
            }

            action.Execute();
        }
    }

    /// <summary>
    /// The dialog's own close: hidden, then the closed event.
    /// </summary>
    private void CloseItself()
    {
        HideDialog();

        if (m_onDialogClosedEvent != null)
        {
            m_onDialogClosedEvent();
        }
    }

    private bool UseMenu()
    {
        return m_useMenuOnConsole && m_menuController != null;
    }

    /// <summary>
    /// Keeps the count of shown dialogs and the dialog mode in step with this dialog's visibility.
    /// </summary>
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
            sm_iVisibleDialogs++;
            GameInput.ActivateDialogMode(this);
        }
        else
        {
            sm_iVisibleDialogs--;
            GameInput.DeactivateDialogMode(this);
        }
    }
}

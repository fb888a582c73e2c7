using UnityEngine;

/// <summary>
/// In-game message box (tutorial messages) with one close button. It stays open through a pause
/// and closes on its button, by mouse or by the menu-next input.
/// </summary>
public class PopupBox : MonoBehaviour
{
    public GameObject m_parentItem;         // Base of the box's object hierarchy
    public LocalisedText m_localisedText;   // The message; its TextID is the key last shown
    public GameMenuItem m_closeButton;      // Closes the box when selected

    public delegate void OnPopupClosed(GameMenuItem menuItem);

    /// <summary>
    /// Called when the box closes, with the button that closed it.
    /// </summary>
    public event OnPopupClosed m_onPopupClosedEvent;

    private int m_shownFrame = -1;

    /// <summary>
    /// True from Show until the close button is selected.
    /// </summary>
    public bool IsOpened { get; private set; }

    /// <summary>
    /// Shows the message (a localisation key) and the system cursor to click the close button.
    /// </summary>
    public void Show(string message)
    {
        if (m_localisedText != null)
        {
            // The key is kept as the TextID so close listeners can tell which message was shown.
            m_localisedText.TextID = message;
            m_localisedText.FormatText(message);
        }

        SetVisible(true);
        IsOpened = true;
        m_shownFrame = Time.frameCount;

        GameCursor.SetCursorType(Enums.CursorType.Normal);
        GameCursor.SetEnabled(true);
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

        if (m_localisedText == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Localised text script", name);
        }

        if (m_closeButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Close button", name);
        }
        else
        {
            m_closeButton.m_onSelected += HandleOnCloseSelected;
        }
    }

    private void OnDestroy()
    {
        if (m_closeButton != null)
        {
            m_closeButton.m_onSelected -= HandleOnCloseSelected;
        }
    }

    /// <summary>
    /// The menu-next input presses the close button; ignored while paused, where the pause menu
    /// owns the input, and on the frame the box opened.
    /// </summary>
    private void Update()
    {
        if (!IsOpened || m_closeButton == null)
        {
            return;
        }

        if (m_shownFrame == Time.frameCount || UtilsMenu.IsGamePaused())
        {
            return;
        }

        if (GameInput.GetInput_MenuNext())
        {
            m_closeButton.SetState(UtilsMenu.States.Selected);
        }
    }

    private void HandleOnCloseSelected(GameMenuItem menuItem)
    {
        if (!IsOpened)
        {
            return;
        }

        IsOpened = false;
        SetVisible(false);

        // Back to the gameplay reticle that Show replaced.
        GameCursor.RestoreTargetCursor();

        if (m_onPopupClosedEvent != null)
        {
            m_onPopupClosedEvent(menuItem);
        }
    }

    private void SetVisible(bool visible)
    {
        if (m_parentItem == null)
        {
            return;
        }

        m_parentItem.SetActive(visible);
    }
}

using UnityEngine;

public class InfoDialog : MonoBehaviour 
{
    public GameObject   m_parentItem;      // Base of an object heirarchy
    public LocalisedText m_message;         // The main text to convey
    public LocalisedText m_userGameDisplayName;  // The user's game-display name

//-----------------------------------------------------------------------------

    public delegate void OnDialogClosed();

    public delegate void OnDialogShown();
    
    /// <summary>
    /// Called when a dialog is shown
    /// </summary>
    public event OnDialogClosed m_onDialogShownEvent;
    
    /// <summary>
    /// Called when the dialog is closed.
    /// </summary>
    public event OnDialogClosed m_onDialogClosedEvent;
    
// Public interface
//-----------------------------------------------------------------------------

    /// <summary>
    /// Show the specified dialog
    /// </summary>
    /// <param name="message"></param>
    public void ShowDialog(string message)
    {
        if (m_parentItem == null)
        {
            return;
        }

        // Visibility must be set before UpdateGameDisplayName, which returns early while the
        // dialog is hidden.
        SetVisible(true);
        
        if (m_message != null)
        {
            m_message.FormatText(message);
        }

        if (m_onDialogShownEvent != null)
        {
            m_onDialogShownEvent();
        }

        // Prevent cursor move during fade
        if (GameManager.IsInGamePlay())
        {
            GameCursor.SetEnabled(false);
        }
        
        UpdateGameDisplayName();
        // Keeps the shown name current while the dialog is open. HideDialog removes the handler.
        UserService.RegisterUserNameChangedEvent(OnUserGameDisplayNameChange);
    }


    public void HideDialog()
    {              
        // The handler is removed before the validity check, so it is dropped even when there is no
        // parent item.
        UserService.UnRegisterUserNameChangedEvent(OnUserGameDisplayNameChange);
        if (IsValid() == false)
        {
            return;
        }

        SetVisible(false);

        if (m_onDialogClosedEvent != null)
        {
            m_onDialogClosedEvent();
        }

        if (GameManager.IsInGamePlay() == true)
        {
            // While a loading screen is up the cursor stays disabled. Load turned it off.
            if (LoadingScreen.IsCurrentlyLoading == false)
            {
                // Allow cursor move during fade
                GameCursor.SetEnabled(true);
            }
        }
    }

// Unity
//-----------------------------------------------------------------------------
    
    /// <summary>
    /// Awake()
    /// </summary>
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
        
        if (m_userGameDisplayName == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "needs localised text set for game display name", name);
        }
    }
    

    private void Update()
    {
        if (m_visible == false)
        {
            return;
        }
    }

    private bool IsValid()
    {
        return m_parentItem != null;
    }
    
    private void SetVisible(bool visible)
    {
        if (IsValid() == false)
        {
            return;
        }
        
        m_parentItem.SetActive(visible);
        
        m_visible = visible;
    }

    private bool m_visible = false;

    /// <summary>
    ///  Set user game display name localized text
    /// </summary>
    private void UpdateGameDisplayName()
    {
        if (m_visible == false)
        {
            return;
        }

        //  Set user game display name (trim if necessary since the info dialog display seems to wrap
        //  at a width somewhere between 32 and 63 chars for sizeable names containing no spaces).
        m_userGameDisplayName.FormatText(
            UserService.GetActiveUsersGameDisplayName_ValidateAndTrim(32));
    }
    
    
    void OnUserGameDisplayNameChange(string strNewName)
    {
        UpdateGameDisplayName();
    }
}

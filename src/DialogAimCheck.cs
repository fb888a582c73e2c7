/*
 * Shows a prompt that pauses the game when input arrives from the device that is not the default,
 * then blocks further prompts for three seconds after it closes. A Show* call sets which device
 * icon is visible and goes through ShowDialog. ShowDialog shows the prompt with one button,
 * enables the dialog camera, pauses the game, switches to the HUD cursor and hides the HUD. The
 * prompt closes either through the dialog's own closed event, which undoes the pause, cursor and
 * HUD changes, or through pause-menu input messages, which only hide the dialog. Both paths start
 * the timer that Update uses to set CanShowDialog back to true.
 */
using UnityEngine;

public class DialogAimCheck : MonoBehaviour, IMenuInputListener
{
#region Static values
static readonly string m_controllerDefaultMouseInputMsg = "DIALOG_MOUSE_DISABLED_WITH_INPUT";
static readonly string m_mouseDefaultControllerInputMsg = "DIALOG_CONTROLLER_DISABLED_WITH_INPUT";

float m_delayBetweenDialogShow = 3.0f;
#endregion

public PromptDialog				m_dialog;
public DialogButtonInfo			m_okButton = new DialogButtonInfo(); 
public Camera					m_dialogCamera;

public GameObject				m_controllerIcon;
public GameObject				m_mouseIcon;

/// <summary>
/// Cleared by ShowDialog and set again only by Update once the timer runs out. The Show* methods do
/// not check it themselves.
/// </summary>
bool							m_canShowDialog = true;
float							m_timer = 0.0f;

// NOTE: we need this because in the Menus, CloseDialog is being called, but the UI needs a bit more time
bool							m_enabledTimer;

HudGameItems					m_hudItems;
InGameMenusManager				m_ingameMenuManager;

private void Awake()
{
	if ( m_dialog == null )
	{
		UtilsErrors.ThrowNullRefException( GetType().Name, "Prompt Dialog", name );
	}
	else
	{
		m_dialog.m_onDialogClosedEvent += new PromptDialog.OnDialogClosed( HandleOnDialogClosedEvent ) ;
	}

	if ( m_dialogCamera == null )
	{
		UtilsErrors.ThrowNullRefException( GetType().Name, "Dialog Camera", name );
	}

	if ( m_controllerIcon == null )
	{
		UtilsErrors.ThrowNullRefException( GetType().Name, "Controller Icon", name );
	}
	else
	{
		m_controllerIcon.SetActive( false );
	}

	if ( m_mouseIcon == null )
	{
		UtilsErrors.ThrowNullRefException( GetType().Name, "Mouse Icon", name );
	}
	else
	{
		m_mouseIcon.SetActive( false );
	}

	m_hudItems = FindObjectOfType< HudGameItems >();

	SetCameraEnabled( false );
	GameInput.RegisterMenuListener( this );
}

private void OnDestroy()
{
	GameInput.UnRegisterMenuListener( this );
}

public void ShowMouseDeIsfaultErrorMessage()
{
	// Does nothing while the in-game menus are open, so no prompt or pause is started over them.
	if ( IsInPauseMenu() )
		return;

	if ( m_mouseIcon != null )
		m_mouseIcon.SetActive( false );

	if ( m_controllerIcon != null )
		m_controllerIcon.SetActive( true );
	
	ShowDialog( m_mouseDefaultControllerInputMsg );
}

public void ShowControllerIsDefaultErrorMessage()
{
	if ( IsInPauseMenu() )
		return;

	if ( m_mouseIcon != null )
		m_mouseIcon.SetActive( true );

	if ( m_controllerIcon != null )
		m_controllerIcon.SetActive( false );

	ShowDialog( m_controllerDefaultMouseInputMsg );
}

public bool CanShowDialog()
{
	return m_canShowDialog;
}

#region IMenuInputListener Implementation
public void OnInputEvent( Enums.InputMenuMessageID messageID, object parameter )
{
	if ( messageID != Enums.InputMenuMessageID.Show_Pause
		&& messageID != Enums.InputMenuMessageID.Show_GameFromPause )
	{
		return;
	}
	Debug.Log( messageID );
	// Runs on every pause open or resume even when no prompt is showing, which still restarts the
	// three-second timer.
	CloseDialog( true );
}
#endregion

void Update()
{
	if (m_enabledTimer)
	{
		float nDeltaTime = Time.time - m_timer;

		// Example: a close at Time.time 10.0 allows prompts again on the first Update at or after
		// 13.0.
		if(nDeltaTime >= m_delayBetweenDialogShow)
		{
			m_canShowDialog = true;
			m_enabledTimer = false;
		}
	}
}

#region Event Handlers
void HandleOnDialogClosedEvent()
{
	CloseDialog( false );
}
#endregion

void CloseDialog( bool fromPause )
{
	// While the timer is already running, the dialog was closed less than three seconds ago, so it
	// is not hidden a second time.
	if ( m_enabledTimer == false && fromPause && m_dialog != null )
		m_dialog.HideDialog();

	SetCameraEnabled( false );

	// timer 
	m_enabledTimer = true;
	m_timer = Time.time;

	if ( m_mouseIcon != null )
		m_mouseIcon.SetActive( false );

	if ( m_controllerIcon != null )
		m_controllerIcon.SetActive( false );

	// A close from pause-menu input leaves the pause, the cursor and the HUD untouched. Only the
	// dialog's own close event restores them.
	if ( !fromPause )
	{
		UtilsMenu.PauseGame( false );
		GameCursor.SetCursorType( Enums.CursorType.TargetReticle );

		if ( m_hudItems != null )
			m_hudItems.SetActiveHudItems( true );
	}
}

void SetCameraEnabled( bool enabled )
{
	if ( m_dialogCamera == null )
		return;

	m_dialogCamera.enabled = enabled;
}

void ShowDialog( string message )
{
	if ( m_dialog == null )
		return;

	m_dialog.ShowDialog( message, m_okButton );
	SetCameraEnabled( true );
	m_canShowDialog = false;
	UtilsMenu.PauseGame( true );
	GameCursor.SetCursorType( Enums.CursorType.HUD );

	if ( m_hudItems != null )
		m_hudItems.SetActiveHudItems( false );
}

#region Utils
bool IsInPauseMenu()
{
	// The menu manager is looked up once and cached. While none exists, this returns false and
	// searches again on the next call.
	if ( m_ingameMenuManager == null )
		m_ingameMenuManager = FindObjectOfType< InGameMenusManager >();

	if ( m_ingameMenuManager == null )
		return false;

	return m_ingameMenuManager.IsShowingMenus;
}
#endregion
}

using UnityEngine;

/// <summary>
/// The player attributes scene.
/// </summary>
public class StageScenePlayerAttributes : StageSceneBase
{
	/// <summary>
	/// The scene manager for checking visibility and collider status.
	/// </summary>
	public SceneManager m_attributesScene;
	
	/// <summary>
	/// The screen within this stage.
	/// </summary>
	public AttributesScreen m_attributesScreen;
	
	/// <summary>
	/// An action called when we want to check whether we have pending attributes.
	/// </summary>
	public ActionShowDialog m_actionShowPendingAttributes;
	
	/// <summary>
	/// The menu controller.
	/// </summary>
	public MenusManager m_attributesMenuController;
	
	/// <summary>
	/// The back button item.
	/// </summary>
	public GameMenuItem m_backButton;
	
	/// <summary>
	/// The confirm save dialog.
	/// </summary>
	public ActionShowDialog m_showConfirmSaveDialog;
	
	/// <summary>
	/// Are there any pending attributes?
	/// </summary>
	private bool m_pendingAttributes;
	
	/// <summary>
	/// Has the save dialog been opened.
	/// </summary>
	private bool m_saveDialogOpened;
	
	/// <summary>
	/// A list of 'player attribute huds'.
	/// </summary>
	private PlayerAttributesHUD[] m_playerAttributes;
	
	/// <summary>
	/// Supports scrolling.
	/// </summary>
	/// <returns><c>true</c> if the stage supports scrolling; otherwise, <c>false</c>.</returns>
	public override bool ScrollSupport
	{
		get { return false; }
	}
	
	/// <summary>
	/// Fades out when leaving this stage.
	/// </summary>
	/// <returns><c>true</c> if this stage fades out when leaving; otherwise, <c>false</c>.</returns>
	public override bool FadeOnStateTransition
	{
		get { return true; }
	}
	
	/// <summary>
	/// Gets the stage this type represents.
	/// </summary>
	/// <returns>The stage this type represents.</returns>
	public override SceneStage StageType
	{
		get { return StageSceneBase.SceneStage.PlayerAttributes; }
	}
	
	/// <summary>
	/// Called when we enter this stage.
	/// </summary>
	public override void EnableStage(object parameter)
	{	
		Enabled = true;
		// The parameter is cast straight to string, so a null parameter passes through and
		// anything that is not a string throws an InvalidCastException.
		string playerName = (string)parameter;
		SetSceneItemsEnabled(true);
		const int CHARACTER_MENU = 0;
		
		UtilsMenu.SetTextAndEnable("MAIN_MENU_COP_SELECTION", true, m_backButton);
		m_attributesScreen.SetEnabled(playerName);

		// enable the scene
		if (m_attributesMenuController != null)
		{
			m_attributesMenuController.SetEnabledAndSelect(CHARACTER_MENU);
		}
	}
	
	/// <summary>
	/// Called when we leave this stage.
	/// </summary>
	public override void DisableStage ()
	{
		// This guard makes DisableStage safe to call repeatedly, since leaving the stage and Awake
		// can both reach it.
		if (!Enabled)
		{
			return;
		}
		
		Enabled = false;
		
		SetSceneItemsEnabled(false);
		
		if (m_playerAttributes != null)
		{
			// The HUDs are refreshed on the way out so that changes made on this screen show on
			// the next stage.
			foreach (PlayerAttributesHUD attributes in m_playerAttributes)
			{
				attributes.UpdateAttributes();
			}
		}
		
		m_attributesScreen.SetDisabled();
	}
	
	/// <summary>
	/// Called when we are finishing transition out of this stage.
	/// </summary>
	public override void TransitionFromState ()
	{
	}
		
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="StageScenePlayerAttributes"/> is enabled.
	/// </summary>
	/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
	protected override bool Enabled
	{
		get;
		set;
	}
	
	/// <summary>
	/// Sets all items within this scene as enabled or disabled.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> the scene is enabled.</param>
	protected override void SetSceneItemsEnabled(bool enabled)
	{	
		UtilsMenu.SetSceneMenuCollidersEnabled(m_attributesScene, enabled);
		UtilsMenu.SetMenuControllerEnabled(enabled, m_attributesMenuController);
		UtilsMenu.SetButtonEnabled(m_backButton, enabled);
	}
	
	/// <summary>
	/// Called when this object is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (m_attributesScreen != null)
		{
			m_attributesScreen.m_onSavedAttributes -= HandleSavedAttributesEvent;
		}
		if (m_backButton != null)
		{
			m_backButton.m_onSelected -= OnBackButtonSelected;
		}
		if (m_showConfirmSaveDialog != null && m_showConfirmSaveDialog.m_dialog != null)
		{
			m_showConfirmSaveDialog.m_dialog.m_onDialogClosedEvent -= HandleOnDialogClosedEvent;
		}
		
		Enabled = false;
		CancelInvoke();
	}
	
	/// <summary>
	/// Called when this game object is created, but before 'Start' is called
	/// Used to set initial values, find objects, disable rendering and override values set in the editor
	/// 
	/// Also initialise any references and variables
	/// </summary>
	private void Awake()
	{		
		// These are the HUDs found at Awake; HUDs created later are never refreshed here.
		m_playerAttributes = FindObjectsOfType<PlayerAttributesHUD>();
		
		UtilsMenu.ValidateSceneManagerRef(m_attributesScene, "Attributes Scene", name);
		
		if (m_showConfirmSaveDialog == null)
		{
			// A null dialog action means the closed handler is never subscribed, so the save and
			// pending flags are never acted on.
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Action Show Confirm Save Dialog script", name);
		}
		else if (m_showConfirmSaveDialog.m_dialog != null)
		{
			m_showConfirmSaveDialog.m_dialog.m_onDialogClosedEvent += HandleOnDialogClosedEvent;
		}
		
		if (m_attributesScreen == null)
		{
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Attributes Screen script", name);
		}
		else
		{
			m_attributesScreen.m_onSavedAttributes += HandleSavedAttributesEvent;
		}
		if (m_attributesMenuController == null)
		{
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Attributes Menu Manager", name);
		}
		else
		{
			m_attributesMenuController.SetDisabled();
		}
		if (m_backButton == null)
		{
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Back Button menu item", name);
		}
		else
		{
			m_backButton.m_onSelected += OnBackButtonSelected;
		}
		
		// Enabled is forced true first because DisableStage returns early when it is false; this
		// way the disable work really runs once at start.
		Enabled = true;
		DisableStage();
	}
	
	/// <summary>
	/// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	/// </summary>
	private void Start()
	{
		if (m_attributesScreen != null)
		{
			m_attributesScreen.SetDisabled();
		}
	}
	
	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	private void Update()
	{
		if (!Enabled)
		{
			return;
		}

		const Enums.InputMenuMessageID KEY_INPUT = Enums.InputMenuMessageID.Show_PlayersSelection;
		
		// Quit input is ignored while a prompt is open, so the dialog handles it instead of the
		// stage leaving behind it.
		if (PromptDialog.IsDialogVisible == false)
		{
			if (GameInput.GetInput_Quit())
			{
				if (m_backButton != null)
				{
					m_backButton.ShowGlow(false);
				}
				
				if (m_attributesScreen != null && !m_attributesScreen.CanClose() && m_actionShowPendingAttributes != null)
				{
					ShowPendingAttributesDialog();
					return;
				}
				
				GameInput.SendMenuMessage(KEY_INPUT, null );	
			}
		}
	}
	
	/// <summary>
	/// Called when the back button is selected.
	/// </summary>
	/// <param name="menuItem">The menu item.</param>
	private void OnBackButtonSelected(GameMenuItem menuItem)
	{
		if (!Enabled)
		{
			return;
		}
		
		// Unsaved changes stop the back button and raise the prompt; with no prompt action set,
		// the stage leaves and the changes are dropped.
		if (m_attributesScreen != null && !m_attributesScreen.CanClose() && m_actionShowPendingAttributes != null)
		{
			ShowPendingAttributesDialog();
			return;
		}

		GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_PlayersSelection, null );
	}
	
	/// <summary>
	/// Handles the event that the player has saved attributes.
	/// </summary>
	private void HandleSavedAttributesEvent()
	{
		m_saveDialogOpened = false;
		// The delay gives the save a moment to finish before the stage changes; OnDestroy cancels
		// it if the object goes first.
		Invoke ("GoBackToPlayerSelection", 0.3f);
	}
	
	/// <summary>
	/// Goes the back to player selection.
	/// </summary>
	private void GoBackToPlayerSelection()
	{
		GameInput.SendMenuMessage (Enums.InputMenuMessageID.Show_PlayersSelection, null);
	}
	
	/// <summary>
	/// Handles the on dialog closed event.
	/// </summary>
	private void HandleOnDialogClosedEvent()
	{
		// reset scene
		SetSceneItemsEnabled(true);
		
		// The save-dialog flag is cleared before the screen is told, so a second close event does
		// not call OnDialogClosed twice.
		if (m_saveDialogOpened)
		{
			m_saveDialogOpened = false;
			if (m_attributesScreen != null)
			{
				m_attributesScreen.OnDialogClosed();
			}
		}
		
		// This flag is set only by the confirm handler, so going back to player selection after a
		// close happens only once the player chose to save.
		if (m_pendingAttributes)
		{
			m_pendingAttributes = false;
			GameInput.SendMenuMessage (Enums.InputMenuMessageID.Show_PlayersSelection, null);
		}
	}
	
	/// <summary>
	/// Shows the 'Pending Attributes' dialog.
	/// </summary>
	private void ShowPendingAttributesDialog()
	{		
		if (m_actionShowPendingAttributes == null || m_actionShowPendingAttributes.m_dialog == null) 
		{
			return;
		}
		
		if (m_actionShowPendingAttributes.m_dialog.m_yesButton == null)
		{
			return;
		}
		if (m_actionShowPendingAttributes.m_dialog.m_noButton == null)
		{
			return;
		}
		
		// Add delegates
		m_actionShowPendingAttributes.m_dialog.m_yesButton.m_onSelected += HandleOnPendingAttributesConfirmSelected;
		// These handlers are added on every show and removed only by RemoveAttributesDelegate, so
		// that removal must run after each answer or they pile up.
		m_actionShowPendingAttributes.m_dialog.m_noButton.m_onSelected += HandleOnPendingAttributesCancel;
		
		SetSceneItemsEnabled(false);
		m_actionShowPendingAttributes.Execute();
	}
	
	/// <summary>
	/// Handles the on pending attributes cancel event.
	/// </summary>
	/// <param name='menuItem'>Menu item.</param>
	private void HandleOnPendingAttributesCancel(GameMenuItem menuItem)
	{
		// go back to player selection
		GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_PlayersSelection, null );

		// Removal is delayed so the button's own selection event has finished before its handler
		// list changes.
		Invoke ("RemoveAttributesDelegate", 0.1f);	
	}
	
	/// <summary>
	/// Handles the on pending attributes confirm selected event.
	/// </summary>
	/// <param name='menuItem'>Menu item.</param>
	private void HandleOnPendingAttributesConfirmSelected(GameMenuItem menuItem)
	{
		if (m_attributesScreen != null)
		{
			m_pendingAttributes = true;
			m_attributesScreen.SaveAttributes();

			Invoke ("RemoveAttributesDelegate", 0.1f);
		}
	}
		
	/// <summary>
	/// Removes the attributes delegate.
	/// </summary>
	private void RemoveAttributesDelegate ()
	{
		if (m_actionShowPendingAttributes == null || m_actionShowPendingAttributes.m_dialog == null) 
		{
			return;
		}
		
		if (m_actionShowPendingAttributes.m_dialog.m_yesButton != null)
		{
			m_actionShowPendingAttributes.m_dialog.m_yesButton.m_onSelected -= HandleOnPendingAttributesConfirmSelected;
		}
		if (m_actionShowPendingAttributes.m_dialog.m_noButton != null)
		{
			m_actionShowPendingAttributes.m_dialog.m_noButton.m_onSelected -= HandleOnPendingAttributesCancel;
		}
	}
}

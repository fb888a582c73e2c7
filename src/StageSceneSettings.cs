using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The settings stage.
/// </summary>
public class StageSceneSettings : StageSceneBase
{
    /// <summary>
    /// The scene manager for checking visibility and collider status.
    /// </summary>
    public SceneManager m_settingsScene;

	/// <summary>
	/// The menu controller.
	/// </summary>
	public MenusManager m_settingsMenuController;
	
	/// <summary>
	/// The menu controller for when the game is being played.
	/// </summary>
	public MenuControllerVertical m_settingsMenuControllerShortVersion;
	
	/// <summary>
	/// The close button item.
	/// </summary>
	public GameMenuItem m_closeButton;
	
	/// <summary>
	/// The close button renderer for fading in and out the contents.
	/// </summary>
	public GameObject m_closeButtonRenderer;
		
    /// <summary>
    /// The actions to apply when selecting an on/off button option.
    /// </summary>
    private ActionButtonMaterialOnOff[] m_aActions_Buttons;
	
	/// <summary>
	/// The actions to apply when selecting mini-map option.
	/// </summary>
	private ActionSetMinimapOption[] m_aActions_MiniMap;

	/// <summary>
	/// The items with actions list.
	/// </summary>
	private List<GameMenuItem> m_lstItemsWithActions;
	
	/// <summary>
	/// Should we save when exiting?
	/// </summary>
	private bool m_bWeNeedToSaveOnExit;
	
	/// <summary>
	/// Should we listen to check for the quit input?
	/// </summary>
	private bool m_listenToQuitInput;

	/// <summary>
	/// Supports scrolling.
	/// </summary>
	/// <returns><c>true</c> if the stage supports scrolling; otherwise, <c>false</c>.</returns>
	public override bool ScrollSupport
	{
		get { return false; }
	}
	
	/// <summary>
	/// Doesn't fade in or out when transitioning to or from this stage.
	/// </summary>
	/// <returns><c>true</c> if this stage fades out when leaving; otherwise, <c>false</c>.</returns>
	public override bool FadeOnStateTransition
	{
		get { return false; }
	}
	
	/// <summary>
	/// Gets the stage this type represents.
	/// </summary>
	/// <returns>The stage this type represents.</returns>
	public override SceneStage StageType
	{
		get { return StageSceneBase.SceneStage.Settings; }
	}
	
	/// <summary>
	/// Called when we enter this stage.
	/// </summary>
	public override void EnableStage(object parameter)
	{	
		Enabled = true;
		SetSceneItemsEnabled(true);

		// In the paused game the camera is set up at once; otherwise it is delayed a little.
		if (UtilsMenu.IsGamePaused())
		{
			ActivateSettingsCamera();
		}
		else
		{
			Invoke ("ActivateSettingsCamera", 0.1f);
		}

		// Running each on/off action refreshes its materials to match the saved settings every
		// time the stage opens.
		foreach (ActionButtonMaterialOnOff enableDisable in m_aActions_Buttons)
		{
			enableDisable.Execute();
		}
		
		foreach (ActionSetMinimapOption minimapOption in m_aActions_MiniMap)
		{
			minimapOption.SetMaterials();
		}
		
		// We don't need to wait if we are already in the game play
		if (GameManager.IsInGamePlay())
		{
			m_listenToQuitInput = true;		
		}
		else
		{
			// The delay stops the same quit press that opened this stage from closing it at once.
			Invoke ("EnableListToQuitInput", 0.1f);
		}
	}
	
	/// <summary>
	/// Called when we leave this stage.
	/// </summary>
	public override void DisableStage()
	{	
		if (!Enabled)
		{
			return;
		}
		
		Enabled = false;
		m_listenToQuitInput = false;
		SetSceneItemsEnabled(false);

		bool inGamePlay = false; 
		inGamePlay = IsInGame;
		
		// remove the ok and cancel button
		if (inGamePlay)
		{
			if (m_settingsMenuControllerShortVersion != null)
			{
				m_settingsMenuControllerShortVersion.SetEnabled(false);
			}
		}
		else
		{
			if (m_settingsMenuController != null)
			{
				m_settingsMenuController.SetDisabled();
			}
		}

		// Saving is requested only if an option was selected, and the flag is cleared so later
		// exits do not save again.
		if (m_bWeNeedToSaveOnExit)
		{
			m_bWeNeedToSaveOnExit = false;
			// Save this option
			SaveLoadManager.RequestSave();
		}
	}
	
	/// <summary>
	/// Called when we are finishing transition out of this stage.
	/// </summary>
	public override void TransitionFromState ()
	{
	}	
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="StageSceneSettings"/> is enabled.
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
		UtilsMenu.SetSceneMenuCollidersEnabled(m_settingsScene, enabled);
		UtilsMenu.SetSceneMenuEnabled(m_settingsScene, enabled);
		UtilsMenu.SetMenuControllerEnabled(enabled, m_settingsMenuController);
	}
	
	/// <summary>
	/// Called when this object is destroyed.
	/// </summary>
	private void OnDestroy()
	{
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
		// m_settingsScene is used here before Start validates it, so a missing reference throws in
		// Awake.
		m_aActions_Buttons = m_settingsScene.GetComponentsInChildren<ActionButtonMaterialOnOff>(true);
        m_aActions_MiniMap = m_settingsScene.GetComponentsInChildren<ActionSetMinimapOption>(true);
		
		m_lstItemsWithActions = new List<GameMenuItem>(m_aActions_Buttons.Length + m_aActions_MiniMap.Length);
		
		foreach (ActionButtonMaterialOnOff action in m_aActions_Buttons)
		{
			// A null GetComponent result here is added as is and would throw when its handler is
			// subscribed below.
			GameMenuItem menuitem = action.gameObject.GetComponent<GameMenuItem>();
			m_lstItemsWithActions.Add(menuitem);
		}
		
		foreach (ActionSetMinimapOption action in m_aActions_MiniMap)
		{
			GameMenuItem minimapItem = action.gameObject.GetComponent<GameMenuItem>();
			m_lstItemsWithActions.Add(minimapItem);
		}
		
		foreach (GameMenuItem item in m_lstItemsWithActions)
		{
			item.m_onSelected += OnAMenuItemWasSelected;
		}
	}

	/// <summary>
	/// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	/// </summary>
	private void Start()
	{
		UtilsMenu.ValidateSceneManagerRef(m_settingsScene, "Settings Scene", name);
		
		if (!IsInGame)
		{
			if (m_settingsMenuController == null)
			{
				UtilsErrors.ThrowNullRefException(this.GetType().Name, "Settings Menu Manager", name);
			}
			else
			{
				m_settingsMenuController.SetDisabled();
			}
		}

		// Setup runs in Start instead of Awake so that IsInGame and the scene reference are read
		// after every Awake has run.
		Enabled = true;
		DisableStage();
	}

	/// <summary>
	/// Activates the settings camera.
	/// </summary>
	private void ActivateSettingsCamera()
	{
		bool inGamePlay = false; 
		inGamePlay = IsInGame;
		
		// enable the scene
		if (inGamePlay)
		{
			if (m_settingsMenuControllerShortVersion != null)
			{
				m_settingsMenuControllerShortVersion.SetEnabled(true);
				m_settingsMenuControllerShortVersion.HighlightIndex(0);
			}
		}
		else
		{
			if (m_settingsMenuController != null)
			{
				int contollerCount = m_settingsMenuController.m_controllers.Count;
				// The last controller in the list is selected on entry.
				m_settingsMenuController.SetEnabledAndSelect(contollerCount - 1);
			}
		}
	}


	/// <summary>
	/// Called when a menu item is selected
	/// </summary>
	/// <param name="menuItem">
	/// A <see cref="GameMenuItem"/>
	/// </param>
	private void OnAMenuItemWasSelected(GameMenuItem menuItem)
	{
		// We need to signal that when we exit, save the data
		m_bWeNeedToSaveOnExit = true;
	}
	
	/// <summary>
	/// Enables the list to quit input.
	/// </summary>
	private void EnableListToQuitInput()
	{
		m_listenToQuitInput = true;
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
		
		if (m_listenToQuitInput)
		{
			if (PromptDialog.IsDialogVisible == false)
			{
				if (GameInput.GetInput_Quit() && m_closeButton != null)
				{
					// Quit does not leave the stage itself; it selects the close button so closing
					// goes through that button's handling.
					m_closeButton.SetState( UtilsMenu.States.Selected );
				}
			}
		}
	}
}

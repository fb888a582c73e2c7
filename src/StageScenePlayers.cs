using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stage for the character selection screen
/// </summary>
public class StageScenePlayers : StageSceneBase, IMenuInputListener 
{
	/// <summary>
	/// The camera enabled or disabled at the appropriate times.
	/// </summary>
	public Camera   			m_camera;	
	
	/// <summary>
	/// The 'Select Cops' header.
	/// </summary>
	public LocalisedText		m_selectPlayersText;

	/// <summary>
	/// The text showing the number of characters selected.
	/// </summary>
	public LocalisedText		m_noofSelectedPlayersText;
	
	/// <summary>
	/// A reference to the scale up down script used to pulse the play button if it is hovered over while pending a confirmation.
	/// </summary>
	public ScaleUpDown			m_scaleUpDownButton;
	
	/// <summary>
	/// The menu item for playing the game.
	/// </summary>
	public GameMenuItem 		m_playGameButton;
	
	/// <summary>
	/// The 'Play Game' localised text key.
	/// </summary>
	private static readonly string	m_playGameStringKey = "CHARACTERS_MENU_PLAY_GAME";

	/// <summary>
	/// The controller for the character's menu.
	/// </summary>
	public MenusManager			m_playersMenuController;

	/// <summary>
	/// The voice over audio source
	/// </summary>
	public AudioSource			m_playerVOAudioSource;
			
	/// <summary>
	/// The m_move within scene script
	/// </summary>
	public MoveOverTime			m_moveWithinScene;
	
	/// <summary>
	/// Controllers for selecting the different characters.
	/// </summary>
	public ActionSelectCharacter[]	m_playerSelectionActions;
	
	/// <summary>
	/// A list of the selectable objects within this scene.
	/// </summary>
	public List<GameObject>		m_sceneObjects = new List<GameObject>();
	
	/// <summary>
	/// The selectable characters scene
	/// </summary>
	public CharacterSelectionScene	m_characterSelection = new CharacterSelectionScene();

	/// <summary>
	/// The back button item.
	/// </summary>
	public GameMenuItem			m_backButton;
	
	/// <summary>
	/// The next button item.
	/// </summary>
	public GameMenuItem			m_nextButton;

	private PlayerAttributesHUD[] 					m_aPlayerAttributeHuds;
	private GameMenuItem[]							m_aPlayerAttributeMenuItems;

	/// <summary>
	/// Flag set when the stats screen has initiated transition of states.
	/// </summary>
	private static bool								ms_bIsTransitioningToStatsScreen;
	
	/// <summary>
	/// Supports scrolling.
	/// </summary>
	/// <returns><c>true</c> if the stage supports scrolling; otherwise, <c>false</c>.</returns>
	public override bool ScrollSupport
	{
		get { return true; }
	}
	
	/// <summary>
	/// Fades in when entering this state.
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
		get { return StageSceneBase.SceneStage.Players; }
	}
		
	/// <summary>
	/// Called when we enter this stage.
	/// </summary>
	public override void EnableStage(object parameter)
	{
		Enabled = true;

		SetCharactersCount();
		AttributeHUDs_Update();
		AttributeMenuItems_OnEnable();
		
		const int CHARACTER_MENU = 0;
		const int LEFT_RIGHT_MENU = 0;
		
		UtilsMenu.SetTextAndEnable("CHARACTERS_MENU_LEVEL_SELECTION", true, m_backButton);
		
		SetSceneItemsEnabled(true);

		// enable the scene
		if (m_playersMenuController != null)
		{
			m_playersMenuController.SetEnabledAndSelect( CHARACTER_MENU, LEFT_RIGHT_MENU);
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
		
		CancelInvoke ();
		
		Enabled = false;
		
		// remove the ok and cancel buttons
		UtilsMenu.SetMenuItemVisibility (false, m_nextButton);
		UtilsMenu.SetMenuItemVisibility (false, m_backButton);
		
		SetSceneItemsEnabled(false);
		
		if (m_playersMenuController != null)
		{
			m_playersMenuController.SetDisabled();
		}
		
		if (m_scaleUpDownButton != null)
		{
			m_scaleUpDownButton.StopScale();
		}

		AttributeMenuItems_OnDisable();
	}
	
	/// <summary>
	/// Adds the scroll delegates.
	/// </summary>
	/// <param name="scrollScene">Scroll scene.</param>
	public override void AddScrollDelegates(ScrollScene scrollScene)
	{
		if (scrollScene == null)
		{
			return;
		}
		
		scrollScene.m_onScrollStartRight += DoForwardTransition;
		scrollScene.m_onScrollStartLeft += DoBackwardsTransition;
		scrollScene.m_onScrollEnded += StopTransition;
	}
	
	/// <summary>
	/// Removes the scroll delegates.
	/// </summary>
	/// <param name="scrollScene">Scroll scene.</param>
	public override void RemoveScrollDelegates(ScrollScene scrollScene)
	{
		if (scrollScene == null)
		{
			return;
		}
		
		scrollScene.m_onScrollStartRight -= DoForwardTransition;
		scrollScene.m_onScrollStartLeft -= DoBackwardsTransition;
		scrollScene.m_onScrollEnded -= StopTransition;
	}
	
	/// <summary>
	/// To the highlighted menu item.
	/// </summary>
	/// <param name="item">Item.</param>
	public void MoveToHighlightedMenuItem(GameMenuItem item)
	{
		if (m_moveWithinScene == null)
		{
			return;
		}
		
		// NoofCharacters is static; checking it for zero also keeps the division further down from
		// dividing by zero.
		if ( m_characterSelection == null || CharacterSelectionScene.NoofCharacters == 0)
		{
			return;
		}
		
		if (item.m_info == null || item.m_info.m_index < 0)
		{
			return;
		}
		
		// Menu indices are zero-based, so index runs from 1 to NoofCharacters here, with the ends
		// mapped straight to the start and end positions.
		int index = item.m_info.m_index + 1;
		float moveAmountX;
		if (index == 1)
		{
			moveAmountX = m_moveWithinScene.m_initialPosition.x;
		}
		else if (index == CharacterSelectionScene.NoofCharacters)
		{
			moveAmountX = m_moveWithinScene.m_endPosition.x;
		}
		else
		{
			// For example, initial x 0, end x -30 and 4 characters give a range of 30, and index 2
			// moves to -15.
			float moveRange = (m_moveWithinScene.m_endPosition.x * -1.0f) - (m_moveWithinScene.m_initialPosition.x * -1.0f);
			moveAmountX = (index * moveRange / CharacterSelectionScene.NoofCharacters) * -1.0f;
			moveAmountX = moveAmountX + m_moveWithinScene.m_initialPosition.x;
		}
		
		m_moveWithinScene.DoTransition(moveAmountX);
	}
		
	/// <summary>
	/// Called when we are finishing transition out of this stage.
	/// </summary>
	public override void TransitionFromState ()
	{
		// A move to the stats screen keeps the current picks; any other exit clears them.
		if (!ms_bIsTransitioningToStatsScreen)
		{
			m_characterSelection.ClearCharacterSelection();
			SetCharactersCount();
		}
		
		// The flag is one-shot and is reset after each transition so it cannot outlast a single
		// stage change.
		ms_bIsTransitioningToStatsScreen = false;
	}
	
	/// <summary>
	/// When an input event is raised by a controller
	/// </summary>
	/// <returns><c>true</c>, if input event was handled, <c>false</c> otherwise.</returns>
	/// <param name="messageID">Message ID.</param>
	/// <param name="parameter">Parameter to send.</param>
	public void OnInputEvent(Enums.InputMenuMessageID messageID, object parameter)
	{
		if (messageID != Enums.InputMenuMessageID.SelectCharacter)
		{
			return;
		}
		
		if (Enabled == false)
		{
			return;
		}
		
		OnCharacterSelected( (string)parameter);
	}
	
	/// <summary>
	/// Notifies the stats screen we are transitioning.
	/// </summary>
	public static void NotifyOfTransitionToStatsScreen()
	{
		ms_bIsTransitioningToStatsScreen = true;
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="StageScenePlayers"/> is enabled
	/// </summary>
	protected override bool Enabled
	{
		get;
		set;
	}
	
	/// <summary>
	/// Sets all items within this scene as enabled or disabled
	/// </summary>
	/// <param name="enabled">A <see cref="System.Boolean"/>
	/// true if the scene is enabled; otherwise false
	/// </param>
	protected override void SetSceneItemsEnabled(bool enabled)
	{
		UtilsMenu.SetCameraEnabled(m_camera, enabled);
		UtilsMenu.SetGameObjectsActive(enabled, m_sceneObjects);
		
		UtilsMenu.SetTextEnabled(m_selectPlayersText, enabled);
		UtilsMenu.SetTextEnabled(m_noofSelectedPlayersText, enabled);
	}
	
	
	private void AttributeHUDs_Initialise()
	{
		m_aPlayerAttributeHuds = FindObjectsOfType<PlayerAttributesHUD>();
	}
	
	private void AttributeHUDs_Update()
	{
		if (m_aPlayerAttributeHuds != null)
		{
			foreach (PlayerAttributesHUD playerHud in m_aPlayerAttributeHuds) 
			{
				playerHud.UpdateAttributes();
			}
		}
	}
	
	private void AttributeMenuItems_Initialise()
	{
		// This relies on AttributeHUDs_Initialise having run first; the array is null before then
		// and Length would throw.
		m_aPlayerAttributeMenuItems = new GameMenuItem[m_aPlayerAttributeHuds.Length];
		int i = 0;
		foreach (PlayerAttributesHUD  playerhud in m_aPlayerAttributeHuds)
		{
			// The item may be null when a HUD has no GameMenuItem child, and the hover
			// subscription loops would then throw.
			m_aPlayerAttributeMenuItems[i++] = playerhud.gameObject.GetComponentInChildrenIncludeInactive<GameMenuItem>();
		}
	}
	
	private void AttributeMenuItems_OnEnable()
	{
		// Entering the stage clears any leftover stats-screen flag from an earlier visit.
		ms_bIsTransitioningToStatsScreen = false;
		foreach (GameMenuItem menuitem in m_aPlayerAttributeMenuItems)
		{
			menuitem.m_onHovered += OnAttributeMenuItemHovered;
		}
	}
	
	private void AttributeMenuItems_OnDisable()
	{
		foreach (GameMenuItem menuitem in m_aPlayerAttributeMenuItems)
		{
			menuitem.m_onHovered -= OnAttributeMenuItemHovered;			
		}
	}
	
	private void OnAttributeMenuItemHovered(GameMenuItem menuItem, bool hovered)
	{
	}
	
	
	/// <summary>
	/// Called when this object is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		CancelInvoke();

		if (m_playersMenuController != null)
		{
			m_playersMenuController.m_onItemHighlighted -= HandleOnCharactersMenuItemHighlighted;
		}
		if (m_backButton != null)
		{
			m_backButton.m_onSelected -= OnBackButtonSelected;
		}
		if (m_nextButton != null)
		{
			m_nextButton.m_onSelected -= OnNextButtonSelected;
		}
		
		GameInput.UnRegisterMenuListener(this);
	}
	
	/// <summary>
	/// Called when this game object is created, but before 'Start' is called
	/// Used to set initial values, find objects, disable rendering and override values set in the editor
	/// 
	/// Also initialise any references and variables
	/// </summary>
	private void Awake()
	{	
		GameInput.RegisterMenuListener(this);
		
		// The list is replaced with the result of GetCollidersFromItems, so later calls work on
		// that result and not on the list set in the editor.
		m_sceneObjects = UtilsGame.GetCollidersFromItems(m_sceneObjects);
		
		UtilsMenu.ValidateCameraRef(m_camera, "Characters Camera", name);
		if (m_scaleUpDownButton == null)
		{
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Scale Up Down script for Play Button", name);
		}
		if (m_playGameButton == null)
		{
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Play Button", name);
		}
		if (m_moveWithinScene == null)
		{
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Move Within Characters", name);
		}
		if (m_playersMenuController == null)
		{
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Characters Menu Manager", name);
		}
		else
		{
			m_playersMenuController.SetDisabled();
			m_playersMenuController.m_onItemHighlighted += HandleOnCharactersMenuItemHighlighted;
		}
		if (m_backButton == null)
		{
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Back Button menu item", name);
		}
		else
		{
			m_backButton.m_onSelected += OnBackButtonSelected;
		}
		if (m_nextButton == null)
		{
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Next Button menu item", name);
		}
		else
		{
			m_nextButton.m_onSelected += OnNextButtonSelected;
		}
		
		AttributeHUDs_Initialise();
		AttributeMenuItems_Initialise();

		// Enabled is set first so the early return in DisableStage does not skip the initial
		// teardown.
		Enabled = true;
		DisableStage();
	}

	/// <summary>
	/// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	/// </summary>
	private void Start()
	{
		UtilsMenu.SetTextEnabled(m_selectPlayersText, false);
		UtilsMenu.SetTextEnabled(m_noofSelectedPlayersText, false);
		
		m_characterSelection.Initialise(m_playerVOAudioSource, m_playerSelectionActions);
		
		// Disable the models objects (Which includes text)
		UtilsMenu.SetGameObjectsActive(false, m_sceneObjects);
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
		
		const Enums.InputMenuMessageID KEY_INPUT = Enums.InputMenuMessageID.Show_CityMap;
		
		if (GameInput.GetInput_Quit())
		{
			if (m_backButton != null)
			{
				m_backButton.ShowGlow(false);
			}

			GameInput.SendMenuMessage(KEY_INPUT, null );
		}
	}
	
	/// <summary>
	/// Called when the next button is selected.
	/// </summary>
	/// <param name="menuItem">The menu item.</param>
	private void OnNextButtonSelected(GameMenuItem menuItem )
	{
		// The stage disables itself before asking for the level so no further input reaches it
		// during loading.
		DisableStage();
		GameInput.SendMenuMessage(Enums.InputMenuMessageID.LoadSelectedLevel, null );	
	}
	
	/// <summary>
	/// Called when the back button is selected.
	/// </summary>
	/// <param name="menuItem">The menu item.</param>
	private void OnBackButtonSelected(GameMenuItem menuItem )
	{
		if (!Enabled)
		{
			return;
		}

		GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_CityMap, null );
	}
	
	/// <summary>
	/// Sets the camera enabled.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	void SetCameraEnabled(bool enabled)
	{
		UtilsMenu.SetCameraEnabled(m_camera, enabled);
		
		if (enabled)
		{
			Invoke ("EnableCharacterObjects", 0.5f);	
		}
	}
	
	/// <summary>
	/// Called when a character is selected.
	/// </summary>
	/// <param name="playerName">The player name.</param>
	void OnCharacterSelected(string playerName)
	{
		m_characterSelection.OnCharacterSelected(playerName);
		
		if (m_noofSelectedPlayersText != null)
		{
			m_noofSelectedPlayersText.FormatText(m_characterSelection.GetCharacterCountString());
		}

		SetCharactersCount();
	}

	/// <summary>
	/// Called when a menu item is highlighted in the main menu.\n
	/// It handles animating the different menu items.
	/// </summary>
	/// <param name="menuIndex">The menu index.</param>
	/// <param name="item">The menu item.</param>
	private void HandleOnCharactersMenuItemHighlighted(int menuIndex, GameMenuItem item)
	{
		MoveToHighlightedMenuItem(item);
	}
	
	/// <summary>
	/// Enables the character objects.
	/// </summary>
	void EnableCharacterObjects()
	{
		UtilsMenu.SetGameObjectsActive(true, m_sceneObjects);
	}
	
	/// <summary>
	/// Sets the characters count.
	/// </summary>
	void SetCharactersCount()
	{
		// How many characters are currently set?
		int characterCount = CharacterSelectionScene.NoofSelectedItems;
		int maxCharacters = GameManager.MaxCharacters;
		
		// The play button is only shown once exactly the maximum number of characters is chosen.
		UtilsMenu.SetTextAndEnable(m_playGameStringKey, characterCount == maxCharacters, m_nextButton);

		if (m_scaleUpDownButton != null)
		{
			// Are all controllers being used
			if (maxCharacters == characterCount)
			{
				// scale up the play button
				m_scaleUpDownButton.TriggerScaleUp();
				
				if (m_playGameButton != null)
				{
					// Select the first menu and hover the play button.
					m_playersMenuController.SetEnabledAndSelect(0);
					m_playGameButton.SetState(UtilsMenu.States.Hovered);
				}
			}
			else
			{
				m_scaleUpDownButton.StopScale();
			}
		}
	}
	
	/// <summary>
	/// Does the forward transition.
	/// </summary>
	private void DoForwardTransition()
	{
		if (m_moveWithinScene == null)
		{
			return;
		}
		
		m_moveWithinScene.DoTransition(MoveOverTime.Direction.Forward);
	}
	
	/// <summary>
	/// Does the backwards transition.
	/// </summary>
	private void DoBackwardsTransition ()
	{
		if (m_moveWithinScene == null)
		{
			return;
		}
		
		m_moveWithinScene.DoTransition(MoveOverTime.Direction.Back);
	}
	
	/// <summary>
	/// Stops the transition.
	/// </summary>
	private void StopTransition ()
	{
		if (m_moveWithinScene == null)
		{
			return;
		}
		
		m_moveWithinScene.Stop();
	}
}

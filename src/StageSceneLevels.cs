using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// <para>
/// The Levels Selection Scene.
/// </para><para>
/// This class controls the GameObjects that are visible for the 'Levels Selection' scene /stage.
/// and how this scene transitions to other scenes. This script also controls the app state - depending upon which scene
/// is shown.
/// </para>
/// </summary>
public class StageSceneLevels : StageSceneBase, IMenuInputListener
{
    /// <summary>
    /// The 'Select Level' text
    /// </summary>
    public LocalisedText m_selectLevelText;

    /// <summary>
    /// The Levels Menu Controller GameObject.
    /// </summary>
    public MenusManager m_levelsMenuController;

    /// <summary>
    /// The Settings Show/Hide Animator. This is an overlay that appears on top of the map. This animator
    /// is shown/hidden when the main menu state changes.
    /// </summary>
    public Animator m_settingsButton;

    /// <summary>
    /// The Settings Menu item. 
    /// </summary>
    public GameMenuItem m_settingsMenuItemButton;

    /// <summary>
    /// This is a script component that controls the transition of the map when the user scrolls 
    /// through the transition.
    /// </summary>
    public MoveOverTime m_moveWithinCityMap;

    /// <summary>
    /// The 'Next' menu item.
    /// </summary>
    public GameMenuItem m_nextButton;

    /// <summary>
    /// The action that is called to show the exit dialog
    /// </summary>
    public ActionShowDialog m_showQuitDialogAction;

    /// <summary>
    /// The leaderboards offline prompt dialog
    /// </summary>
    public PromptDialog m_leaderboardsOffLineDialog;

    /// <summary>
    /// The 'Levels To Show' game objects.
    /// </summary>
    public List<GameObject> m_mapSceneObjects = new List<GameObject>();

    /// <summary>
    /// Tracks the level buttons, their locked state and the debug 'unlock all' flag. Rebuilt by
    /// InitialiseLevels, which also runs after a saved data reset.
    /// </summary>
    public LevelSelectionScene m_levelSelection = new LevelSelectionScene();

    /// <summary>
    /// The traffic lights (i.e. red circles representing locked levels) to hide until their level(s) are unlocked)
    /// </summary>
    public List<GameObject> m_redTrafficLights = new List<GameObject>();

    /// <summary>
    /// The state of the prompt dialog. If true then the prompt dialog was visible last Update.
    /// </summary>
    private bool m_dialogWasVisible = false;

    /// <summary>
    /// The state of the prompt dialog. If true then the prompt dialog IS visible.
    /// </summary>
    private bool m_dialogIsVisible = false;

    /// <summary>
    /// The main menu index, which in this case is '1' since the levels selection scene contains just one menu controller.
    /// </summary>
    private int m_mainMenuIndex = 1;

    /// <summary>
    /// Integer hash constant for the MainMenu_MenuButtonToCityMap_Loop Animator State
    /// </summary>
    private static readonly int m_hiddenLoopState = Animator.StringToHash("Base Layer.MainMenu_MenuButtonToCityMap_Loop");

    /// <summary>
    /// Gets the stage this component belongs to.
    /// </summary>
    /// <value>Type of the stage.</value>
    public override SceneStage StageType
    {
        get { return SceneStage.Levels; }
    }

        /// <summary>
        /// Returns true if the scene is a scrollable scene (see the classes ScrollSceneHorizontal and ScrollSceneVertical).
        /// </summary>
        public override bool ScrollSupport
        {
            get { return true; }
        }

    /// <summary>
    /// Returning false means this stage does not fade when the app state changes into or out of it.
    /// </summary>
    public override bool FadeOnStateTransition
    {
        get { return false; }
    }

    public void InitialiseLevels()
    {
        m_levelsMenuController.ClearHighlights();
        // Collects every ActionSelectLevel in the loaded scenes, so it has to run after the level
        // buttons exist. Highlights are cleared first so that no stale highlight is left on a
        // button that becomes locked.
        m_levelSelection.Initialise(FindObjectsOfType<ActionSelectLevel>(), m_redTrafficLights);
    }

    /// <summary>
    /// Resets the level selection after the saved data has been reset.
    /// </summary>
    public void InitialiseOnDataReset()
    {
        // Uses the same controller index as m_mainMenuIndex. Highlight and selection are cleared
        // before the levels are rebuilt, so the old choice does not survive the reset.
        m_levelsMenuController.m_controllers[m_mainMenuIndex].ClearHighlight();
        m_levelsMenuController.m_controllers[m_mainMenuIndex].ClearSelection();
        InitialiseLevels();
        // Clearing the last played level makes GetIndexOfLevelToHighlight fall back to index 1.
        GameManager.LastPlayedLevel = null;
    }

    /// <summary>
    /// Enables the stage.
    /// </summary>
    /// <param name="parameter">Parameter, typically an enum.</param>
    public override void EnableStage(object parameter)
    {
        Enabled = true;
        EnableItems();
    }

    /// <summary>
    /// Disables the stage.
    /// </summary>
    public override void DisableStage()
    {
        if (!Enabled)
        {
            return;
        }

        Enabled = false;
        DisableItems();
    }

    /// <summary>
    /// Transition away from this state.
    /// </summary>
    public override void TransitionFromState()
    {
    }

    void OnDestroy()
    {
        if (m_levelsMenuController != null)
        {
            m_levelsMenuController.m_onItemHighlighted -= HandleOnLevelsMenuItemHighlighted;
        }

        if (m_nextButton != null)
        {
            m_nextButton.m_onSelected -= OnNextButtonSelected;
        }

        // This is paired with the registration in Awake, so a destroyed stage never gets
        // SelectLevel messages.
        GameInput.UnRegisterMenuListener(this);

        if (m_showQuitDialogAction != null && m_showQuitDialogAction.m_dialog != null)
        {
            m_showQuitDialogAction.m_dialog.m_onDialogClosedEvent -= HandleOnDialogClosedEvent;
            m_showQuitDialogAction.m_dialog.m_onDialogShownEvent -= HandleOnDialogShownEvent;
        }
    }

    void Awake()
    {
        GameInput.RegisterMenuListener(this);

        // After this line the list holds whatever GetCollidersFromItems returns, not the objects
        // set in the inspector.
        m_mapSceneObjects = UtilsGame.GetCollidersFromItems(m_mapSceneObjects);

        if (m_levelsMenuController == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Levels Menu Controller", name);
        }

        if (m_settingsButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Settings Button animator", name);
        }

        if (m_settingsMenuItemButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Settings Button", name);
        }

        if (m_moveWithinCityMap == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Move Within City Map", name);
        }

        if (m_levelsMenuController == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Levels Menu Manager", name);
        }
        else
        {
            // The controller starts disabled. EnableItems later enables it and chooses the
            // highlighted item.
            m_levelsMenuController.SetDisabled();
            m_levelsMenuController.m_onItemHighlighted += HandleOnLevelsMenuItemHighlighted;
        }

        if (m_nextButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Next Button menu item", name);
        }
        else
        {
            m_nextButton.m_onSelected += OnNextButtonSelected;
        }

        if (m_showQuitDialogAction == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Show Quit Dialog action", name);
        }
        else if (m_showQuitDialogAction.m_dialog != null)
        {
            m_showQuitDialogAction.m_dialog.m_onDialogClosedEvent += HandleOnDialogClosedEvent;
            m_showQuitDialogAction.m_dialog.m_onDialogShownEvent += HandleOnDialogShownEvent;
        }

        if (m_leaderboardsOffLineDialog == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Leaderboards Dialog", name);
        }
        else
        {
            // The offline leaderboards dialog uses the same shown and closed handlers as the quit
            // dialog, so either dialog blocks level selection.
            m_leaderboardsOffLineDialog.SetSendEventOnQuitFlag = true;
            m_leaderboardsOffLineDialog.m_onDialogClosedEvent += HandleOnDialogClosedEvent;
            m_leaderboardsOffLineDialog.m_onDialogShownEvent += HandleOnDialogShownEvent;
        }

        // Enabled is set to true first because DisableStage returns early when it is false.
        // Without it the items would never be hidden at start-up.
        Enabled = true;
        DisableStage();
    }

    void Start()
    {
        UtilsMenu.SetTextEnabled(m_selectLevelText, false);
        UtilsMenu.SetGameObjectsActive(false, m_mapSceneObjects);
    }

    void Update()
    {
        // Stores last frame's value before anything else in this frame. ADialogIsActive can then
        // block input for one extra frame after a dialog closes, so the input that closed it does
        // not also select a level.
        m_dialogWasVisible = m_dialogIsVisible;

        if (Enabled && !m_dialogIsVisible)
        {
            // A quit key press only opens the quit dialog when no prompt dialog is already
            // showing.
            if (m_showQuitDialogAction != null && !PromptDialog.IsDialogVisible && GameInput.GetInput_Quit())
            {
                m_showQuitDialogAction.Execute();
            }
        }

        if (m_levelSelection != null)
        {
            bool debugMode = false;
            debugMode = Debug.isDebugBuild;

            // Only in debug builds, the Space key toggles 'unlock all' and rebuilds the level
            // buttons.
            if (debugMode && Input.GetKeyUp(KeyCode.Space))
            {
                m_levelSelection.m_unlockAll = !m_levelSelection.m_unlockAll;
                InitialiseLevels();
            }
        }
    }

    /// <summary>
    /// Determines whether a prompt dialog is active. It's assumed that if the prompt dialog
    /// wasn't visible in the last update, and it is not active this update - that it will not
    /// be visible next update.
    /// </summary>
    /// <returns><c>true</c> if a dialog is active; otherwise, <c>false</c>.</returns>
    bool ADialogIsActive()
    {
        return m_dialogWasVisible || m_dialogIsVisible;
    }

    /// <summary>
    /// Callback called when the 'Next' menu item has been selected.
    /// </summary>
    /// <param name="menuItem">The menu item. The menu item passed here is the instance assigned to m_nextButton.
    /// </param>
    void OnNextButtonSelected(GameMenuItem menuItem)
    {
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_PlayersSelection, null);
    }

    /// <summary>
    /// A SelectLevel message lands here while the stage is enabled. The tutorial, leaderboards and
    /// credits entries load their own scenes. Any other level goes on to player selection.
    /// </summary>
    void OnLevelSelected(ActionSelectLevel action)
    {
        if (ADialogIsActive())
        {
            return;
        }

        // Hides the 'Select Level' hint, because a level is now being chosen.
        UtilsMenu.SetTextEnabled(m_selectLevelText, false);

        // The selection is recorded before the scene name is checked, so it happens for the
        // special entries as well.
        m_levelSelection.OnLevelSelected(action);

        if (!string.IsNullOrEmpty(action.m_levelName))
        {
            if (UtilsText.CompareStrings(action.m_levelName, UtilsGame.GetTutorialSceneName()))
            {
                LoadTutorial();
                return;
            }
            else if (UtilsText.CompareStrings(action.m_levelName, UtilsGame.GetLeaderboardsSceneName()))
            {
                LoadLeaderboards();
                return;
            }
            else if (UtilsText.CompareStrings(action.m_levelName, UtilsGame.GetCreditsSceneName()))
            {
                LoadCredits();
                return;
            }
        }

        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_PlayersSelection, null);
    }

    /// <summary>
    /// The tutorial always starts with the same two characters. Any characters chosen earlier are
    /// replaced, so the tutorial does not depend on an earlier selection.
    /// </summary>
    void LoadTutorial()
    {
        if (m_settingsButton != null)
        {
            // The settings overlay is hidden before another scene is loaded. LoadLeaderboards and
            // LoadCredits do the same.
            m_settingsButton.gameObject.SetActive(false);
        }

        GameManager.SelectedCharacters.Clear();
        GameManager.SelectedCharacters.Add("Kowalski");
        GameManager.SelectedCharacters.Add("Murphy");

        GameInput.SendMenuMessage(Enums.InputMenuMessageID.LoadTutorial, UtilsGame.GetTutorialSceneName());
    }

    void LoadLeaderboards()
    {
        if (m_settingsButton != null)
        {
            m_settingsButton.gameObject.SetActive(false);
        }
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.LoadLeaderboards, UtilsGame.GetLeaderboardsSceneName());
    }

    void LoadCredits()
    {
        if (m_settingsButton != null)
        {
            m_settingsButton.gameObject.SetActive(false);
        }
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.LoadCredits, UtilsGame.GetCreditsSceneName());
    }

    void HandleOnLevelsMenuItemHighlighted(int menuIndex, GameMenuItem item)
    {
        MoveToHighlightedMenuItem(item);
    }

    /// <summary>
    /// Moves the map to the position where the given menu item is.
    /// </summary>
    /// <param name="item">The menu item.</param>
    public void MoveToHighlightedMenuItem(GameMenuItem item)
    {
        if (m_moveWithinCityMap == null)
        {
            return;
        }

        int noofMenuItems = 0;

        // Returns early when the controller list has no entry at index 1.
        if (m_levelsMenuController == null || m_mainMenuIndex >= m_levelsMenuController.m_controllers.Count)
        {
            return;
        }

        if (m_levelsMenuController.m_controllers[m_mainMenuIndex] == null)
        {
            return;
        }

        noofMenuItems = m_levelsMenuController.m_controllers[m_mainMenuIndex].GetNoofItems();

        // Checking for zero items prevents the division by zero below.
        if (m_moveWithinCityMap == null || noofMenuItems == 0)
        {
            return;
        }

        if (item.m_info == null || item.m_info.m_index < 0)
        {
            return;
        }

        // Index 0 jumps straight to the start of the map. Every other index is an offset added to
        // the current move.
        if (item.m_info.m_index == 0)
        {
            m_moveWithinCityMap.DoTransition(m_moveWithinCityMap.m_initialPosition.x);
        }
        else
        {
            // The map span is split evenly across the items. For example, with a start x of 0, an
            // end x of 10 and 5 items, each step is 2, so index 3 gives 6.
            float distance = (m_moveWithinCityMap.m_endPosition.x - m_moveWithinCityMap.m_initialPosition.x) / noofMenuItems;
            float value = item.m_info.m_index * distance;
            m_moveWithinCityMap.DoTransitionAdditive(value);
        }
    }

    /// <summary>
    /// Adds the scroll delegates.
    /// </summary>
    /// <param name="scrollScene">The scroll scene.</param>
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
    /// <param name="scrollScene">The scroll scene.</param>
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
    /// Handles the 'Select Level' menu message while the stage is enabled.
    /// </summary>
    public void OnInputEvent(Enums.InputMenuMessageID messageID, object parameter)
    {
        if (messageID != Enums.InputMenuMessageID.SelectLevel)
        {
            return;
        }

        if (!Enabled)
        {
            return;
        }

        // The parameter must be an ActionSelectLevel. Any other type makes this cast throw.
        OnLevelSelected((ActionSelectLevel)parameter);
    }

    /// <summary>
    /// Adds the stage object.
    /// </summary>
    /// <param name="stageObject">The stage object. If null then no object will be added.</param>
    public override void AddStageObject(GameObject stageObject)
    {
        if (stageObject == null)
        {
            return;
        }

        if (m_mapSceneObjects.Contains(stageObject))
        {
            return;
        }

        m_mapSceneObjects.Add(stageObject);
        // A newly added object follows the stage's current visibility.
        stageObject.SetActive(Enabled);
    }

    /// <summary>
    /// Sets a value indicating whether this instance is enabled.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    protected override bool Enabled { get; set; }

    /// <summary>
    /// Enable or disable the stage objects.
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
    protected override void SetSceneItemsEnabled(bool enabled)
    {
        SetSettingsButtonVisibility(enabled);

        // GetIndexOfLevelToHighlight and the map move in EnableItems rely on the controller being
        // enabled here first.
        UtilsMenu.SetGameObjectsActive(enabled, m_mapSceneObjects);
        UtilsMenu.SetMenuControllerEnabled(enabled, m_levelsMenuController);
    }

    /// <summary>
    /// Shows and/or hides the settings button when transitioning from the 'Menu' screen to
    /// the 'Levels Selection' screen.
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> the settings button is visible.</param>
    public void SetSettingsButtonVisibility(bool enabled)
    {
        if (m_settingsButton == null)
        {
            return;
        }

        if (!enabled)
        {
            // Layer 0 is checked because m_hiddenLoopState is a base-layer state. Sending "Hide"
            // again while in that state would replay the hide animation.
            int stateNameHash = m_settingsButton.GetCurrentAnimatorStateInfo(0).nameHash;

            if (stateNameHash == m_hiddenLoopState)
            {
                // The animator is already in the hidden state so do not try to change it.
                return;
            }
        }

        // Both bools are reset before the trigger is set, so "Show" and "Hide" are never active
        // together.
        m_settingsButton.SetBool("Show", false);
        m_settingsButton.SetBool("Hide", false);

        string varName = enabled ? "Show" : "Hide";
        m_settingsButton.SetTrigger(varName);
    }

    void DoForwardTransition()
    {
        if (m_moveWithinCityMap == null)
        {
            return;
        }

        m_moveWithinCityMap.DoTransition(MoveOverTime.Direction.Forward);
    }

    void DoBackwardsTransition()
    {
        if (m_moveWithinCityMap == null)
        {
            return;
        }

        m_moveWithinCityMap.DoTransition(MoveOverTime.Direction.Back);
    }

    void StopTransition()
    {
        if (m_moveWithinCityMap == null)
        {
            return;
        }

        m_moveWithinCityMap.Stop();
    }

    void EnableItems()
    {
        SetSceneItemsEnabled(true);

        // A non-empty CurrentLevel means a level has already been chosen. In that case the Next
        // button is shown and the hint stays hidden.
        bool levelIsSelected = !string.IsNullOrEmpty(GameManager.CurrentLevel);

        UtilsMenu.SetTextAndEnable("MAIN_MENU_COP_SELECTION", levelIsSelected, m_nextButton);

        if (!levelIsSelected)
        {
            UtilsMenu.SetTextEnabled(m_selectLevelText, true);
        }

        if (m_levelsMenuController != null)
        {
            int index = GetIndexOfLevelToHighlight();

            // The highlight is chosen before the map moves, because the move reads the highlighted
            // item back from the controller.
            m_levelsMenuController.SetEnabledAndSelect(m_mainMenuIndex, index);

            MoveToHighlightedMenuItem(m_levelsMenuController.GetHighlightedItem(m_mainMenuIndex));
        }

        UtilsMenu.SetMenuItemVisibility(levelIsSelected, m_nextButton);
    }

    /// <summary>
    /// Picks the button that follows the last played level. Without a last played level, or when no
    /// button matches, it uses index 1. After the credits it picks Power Station, or Donut Store
    /// when that button is locked or hidden. After Casino it picks the credits. Otherwise it picks
    /// the next mission.
    /// </summary>
    int GetIndexOfLevelToHighlight()
    {
        int foundIndex = 1;

        if (GameManager.LastPlayedLevel == null)
        {
            return foundIndex;
        }

        string creditsSceneName = UtilsGame.GetCreditsSceneName();
        LevelInfo level = null;

        if (GameManager.LastPlayedLevel.m_nextMission == Enums.Levels.None)
        {
            if (UtilsText.CompareStrings(creditsSceneName, GameManager.LastPlayedLevel.m_sceneFilename))
            {
                // After the credits highlight Power Station, unless it is locked or hidden;
                // in that case highlight the Donut Store.
                level = UtilsGame.GetLevelInfo(Enums.Levels.PowerStation);
                bool showPowerStation = false;

                if (level != null)
                { 
                    GameMenuItem item = m_levelSelection.GetButtonForLevel(level.m_sceneFilename);
                    showPowerStation = (item != null) && 
                        (item.CurrentState != UtilsMenu.States.Locked) && item.IsVisible();
                }

                if (!showPowerStation)
                {
                    level = UtilsGame.GetLevelInfo(Enums.Levels.DonutStore);
                }
            }
        }
        else if (GameManager.LastPlayedLevel.m_level == Enums.Levels.Casino)
        {
            level = UtilsGame.GetLevelInfo(creditsSceneName);
        }
        else
        {
            level = UtilsGame.GetLevelInfo(GameManager.LastPlayedLevel.m_nextMission);
        }

        // When no next level is found, the last played level's own button is highlighted.
        string levelSceneName = (level != null) ? level.m_sceneFilename : GameManager.LastPlayedLevel.m_sceneFilename;

        GameMenuItem menuItem = m_levelSelection.GetButtonForLevel(levelSceneName);

        if (menuItem != null && menuItem.m_info != null)
        {
            foundIndex = menuItem.m_info.m_index;
        }

        return foundIndex;
    }

    void DisableItems()
    {
        UtilsMenu.SetTextEnabled(m_selectLevelText, false);
        UtilsMenu.SetButtonEnabled(m_nextButton, false);
        // Uses a hard-coded 1, the same value as m_mainMenuIndex.
        m_levelsMenuController.m_controllers[1].ClearSelection();

        SetSceneItemsEnabled(false);
        // SetSceneItemsEnabled(false) has already disabled the controller. This also puts the
        // controller into its disabled state, matching how Awake leaves it.
        m_levelsMenuController.SetDisabled();
    }

    /// <summary>
    /// This is attached to the OnPromptDialogShown event. This
    /// is called when the prompt dialog is shown.
    /// </summary>
    void HandleOnDialogShownEvent()
    {
        // Dialog events that arrive while this stage is disabled are ignored, so they cannot
        // re-enable its items.
        if (!Enabled)
        {
            return;
        }

        m_dialogIsVisible = true;
        DisableItems();
    }

    /// <summary>
    /// This is attached to the OnPromptDialogClosed event. This
    /// is called when the prompt dialog is closed.
    /// </summary>
    void HandleOnDialogClosedEvent()
    {
        if (!Enabled)
        {
            return;
        }

        EnableItems();
        // The flag is cleared after EnableItems runs. m_dialogWasVisible still blocks selection
        // for one more frame.
        m_dialogIsVisible = false;
    }
}

/*
 * Drives the main menu as a set of stages, each a StageSceneBase found in the scene and keyed by
 * SceneStage, with one of them current at a time. OnInputEvent stores each message's parameter and
 * then either switches stage through TriggerStage or starts loading another scene. TriggerStage
 * records the previous and current stage, cross-fades music and disables the other stages. It
 * enables the new stage at once, or later from the FadeToTextureEnded or OnIntroToCityMapMoveEnded
 * callbacks that Awake subscribes. ScrollScene relays trigger-area events to scroll-capable
 * stages, and Update reapplies audio toggles once saved data appears.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ScrollScene
{
    public TriggerEvent m_leftScroll;
    public TriggerEvent m_rightScroll;
    public TouchSwipe m_touchSwipe;
    public float m_scrollSpeedIOS = 2.5f;

    public delegate void OnScroll();
    public event OnScroll m_onScrollStartRight;
    public event OnScroll m_onScrollStartLeft;
    public event OnScroll m_onScrollEnded;

    public bool IsEnabled { get; private set; }

    /// <summary>
    /// Shows or hides both trigger objects, so the scroll areas only react while the current stage
    /// supports scrolling; a missing trigger is skipped.
    /// </summary>
    public void SetEnable(bool enabled)
    {
        IsEnabled = enabled;

        if (m_rightScroll != null) m_rightScroll.gameObject.SetActive(enabled);
        if (m_leftScroll != null) m_leftScroll.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// A missing trigger is reported through UtilsErrors with the owner's name, and the other
    /// trigger is still wired.
    /// </summary>
    public void Initialise(string parentObjectName)
    {
        if (m_rightScroll == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Right Scroll", parentObjectName);
        }
        else
        {
            m_rightScroll.m_onMouseEnter += OnRightScrollStart;
            m_rightScroll.m_onMouseExit += OnScrollEnd;
        }

        if (m_leftScroll == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Left Scroll", parentObjectName);
        }
        else
        {
            m_leftScroll.m_onMouseEnter += OnLeftScrollStart;
            m_leftScroll.m_onMouseExit += OnScrollEnd;
        }
    }

    public void Destroy()
    {
        if (m_rightScroll != null)
        {
            m_rightScroll.m_onMouseEnter -= OnRightScrollStart;
            m_rightScroll.m_onMouseExit -= OnScrollEnd;
        }

        if (m_leftScroll != null)
        {
            m_leftScroll.m_onMouseEnter -= OnLeftScrollStart;
            m_leftScroll.m_onMouseExit -= OnScrollEnd;
        }
    }

    private void Update()
    {

    }

    /// <summary>
    /// The null checks avoid invoking an event with no subscribers, which would throw; while no
    /// scroll-capable stage has attached its delegates, these relays do nothing.
    /// </summary>
    private void OnLeftScrollStart()
    {
        if(m_onScrollStartLeft != null)
        {
            m_onScrollStartLeft();
        }
    }

    private void OnRightScrollStart()
    {
        if (m_onScrollStartRight != null)
        {
            m_onScrollStartRight();
        }
    }

    private void OnScrollEnd()
    {
        if(m_onScrollEnded != null)
        {
            m_onScrollEnded();
        }
    }
}

public class MainMenuSceneManager : MonoBehaviour, IMenuInputListener
{
    public Camera m_mainCamera;
    public FadeInOut m_fadeScript;
    public MoveOverTime m_moveIntroToCityMap;
    public GameObject m_waterMark;
    public List<FadeBetweenClips> m_fadeBetweenClips;

    public ScrollScene m_scrollScene = new ScrollScene();

    /// <summary>
    /// Filled once in Awake with eight stages; a value is null when no object of that type exists
    /// in the scene, and TriggerStage and EnableCurrentState skip such entries. Stages absent from
    /// the map, such as Pause or the Transition_ values, can never be enabled here.
    /// </summary>
    private Dictionary<StageSceneBase.SceneStage, StageSceneBase> m_stageMapping = new Dictionary<StageSceneBase.SceneStage, StageSceneBase>();
    private LoadingScreen m_loadingScreen;
    /// <summary>
    /// Starts as None, the enum default, so the first TriggerStage call always passes its
    /// same-stage check.
    /// </summary>
    private StageSceneBase.SceneStage m_currentStage;
    private StageSceneBase.SceneStage m_previousStage;
    private bool m_scrollEnableOnDialogShown;
    private FadeClips m_fadeClips;
    /// <summary>
    /// Parameter of the most recent input message; EnableCurrentState hands this value, not
    /// TriggerStage's own argument, to the stage it enables.
    /// </summary>
    private object m_stateParameter;
    public float m_timeOnBlackTexture = 0.4f; // a magic value that works with the yield WaitFor value and the fade time to not drop a frame

    /// <summary>
    /// Static, so it survives the menu scene being unloaded and loaded again: only the first Start
    /// in the process shows PreLogo, and later ones jump straight to the levels stage.
    /// </summary>
    private static bool m_startOnPreLogoState = true;

    #region Input Handling

    /// <summary>
    /// Stores the parameter before dispatch so stage switches and scene loads can read it. Messages
    /// listed with only a break are accepted and do nothing here, which keeps them out of the
    /// default error report. The Load messages expect a scene name string; a non-null parameter of
    /// another type makes the cast throw InvalidCastException.
    /// </summary>
    public void OnInputEvent(Enums.InputMenuMessageID messageID, object parameter)
    {
        m_stateParameter = parameter;

        switch (messageID)
        {
            case Enums.InputMenuMessageID.Show_Intro:
                TransitionToPreLogo();
                break;

            case Enums.InputMenuMessageID.Transition_PreLogoToLogo:
                {
                    // The save manager is notified only when the active user id is not -1 and that id
                    // still passes UserIdIsValid.
                    if (UserService.GetActiveUsersId() != -1
                        && UserService.UserIdIsValid(UserService.GetActiveUsersId()))
                    {
                        SaveLoadManager.OnActiveUserWasSet();
                    }
                    TransitionToLogo();
                }
                break;

            case Enums.InputMenuMessageID.Show_Options:
                TriggerStage(StageSceneBase.SceneStage.Settings, m_stateParameter);
                break;

            case Enums.InputMenuMessageID.Show_CityMap:
                TriggerStage(StageSceneBase.SceneStage.Levels, m_stateParameter);
                break;

            // Unlike Show_CityMap, this plays the intro-to-city-map move and waits for it to end
            // before enabling the levels stage.
            case Enums.InputMenuMessageID.Show_CityMap_From_Logo:
                TransitionToLevelsStage(true);
                break;

            case Enums.InputMenuMessageID.Show_CreditsFromLevels:
                break;

            case Enums.InputMenuMessageID.Show_PlayersSelection:
                TriggerStage(StageSceneBase.SceneStage.Players, m_stateParameter);
                break;

            case Enums.InputMenuMessageID.SelectCharacter:
            case Enums.InputMenuMessageID.SelectLevel:
                break;

            case Enums.InputMenuMessageID.Show_Controls:
                TriggerStage(StageSceneBase.SceneStage.Controls, m_stateParameter);
                break;

            case Enums.InputMenuMessageID.Show_Attributes:
                TriggerStage(StageSceneBase.SceneStage.PlayerAttributes, m_stateParameter);
                break;

            case Enums.InputMenuMessageID.Show_CharactersFromAttributes:
                break;

            // Closing the options returns to the city map (Levels), not to whichever stage was
            // shown before Settings.
            case Enums.InputMenuMessageID.Close_Options:
                TriggerStage(StageSceneBase.SceneStage.Levels, m_stateParameter);
                break;

            // Cancel and confirm both return to Settings.
            case Enums.InputMenuMessageID.Close_Controls_Cancel:
            case Enums.InputMenuMessageID.Close_Controls_Confirm:
                TriggerStage(StageSceneBase.SceneStage.Settings, m_stateParameter);
                break;

            case Enums.InputMenuMessageID.LoadSelectedLevel:
                LoadSelectedLevel();
                break;

            case Enums.InputMenuMessageID.LoadTutorial:
                LoadLevelScene((string)m_stateParameter);
                break;

            case Enums.InputMenuMessageID.LoadLeaderboards:
                LoadLevelScene((string)m_stateParameter);
                break;

            case Enums.InputMenuMessageID.Show_Pause:
            case Enums.InputMenuMessageID.Show_GameFromPause:
                break;

            case Enums.InputMenuMessageID.LoadCredits:
                LoadLevelScene((string)m_stateParameter);
                break;

            default:
                UtilsErrors.ThrowError(this.GetType().Name, "Unknown Input Menu Message Type " + messageID, this.name);
                break;
        }
    }

    #endregion Input Handling

    #region MonoBehaviour

    /// <summary>
    /// Stage objects have been parented in the menu xml file. An example is the intro logos have parented
    /// the correct stage (Intro) in the xml. This allows for things like 2 stage needing to fading together
    /// </summary>
    /// <param name="stageObject">game object item to be added to array, null checked within method</param>
    /// <param name="stageType"></param>
    public void AddObjectToStage(GameObject stageObject, StageSceneBase.SceneStage stageType)
    {
        // get out of weird tag called null objects
        if (stageObject == null) return;

        // Stages missing from the map, such as Pause or any Transition_ value, drop the object.
        if (!m_stageMapping.ContainsKey(stageType)) return;

        m_stageMapping[stageType].AddStageObject(stageObject);
    }

    /// <summary>
    /// Undoes Awake's subscriptions and the listener registration made in ResetGameData, so a
    /// destroyed manager receives no further fade, move or input callbacks. CancelInvoke stops any
    /// pending Invoke calls on this component.
    /// </summary>
    void OnDestroy()
    {
        // Remove listeners from the menu xml file set up in scene manager
        this.CancelInvoke();

        if (m_moveIntroToCityMap != null)
        {
            m_moveIntroToCityMap.m_onMoveEnded -= OnIntroToCityMapMoveEnded;
        }

        if (m_fadeScript != null)
        {
            m_fadeScript.m_onFadeToTextureEnded -= FadeToTextureEnded;
        }

        GameInput.UnRegisterMenuListener(this);
    }

    /// <summary>
    /// Returns global game state to menu defaults. It clears players, selected characters and
    /// levels, unpauses, re-enables input and melee, and resets the rescue timer. It also registers
    /// this object as the menu listener that OnDestroy later removes.
    /// </summary>
    void ResetGameData()
    {
        PlayerManager.ClearData();
        UtilsMenu.PauseGame(false);
        GameManager.SelectedCharacters.Clear();
        GameManager.ResetSelectedLevels();
        GameInput.Enabled = true;
        GameInput.RegisterMenuListener(this);
        StageRescueUnderTime.ResetTime();
        GameInput.SetMeleeEnabled(true);
    }

    void Awake()
    {
        ResetGameData();

        // Cleared first because Dictionary.Add throws on a duplicate key. FindObjectOfType returns
        // null when no such stage is in the scene, and that null is stored as is.
        m_stageMapping.Clear();
        m_stageMapping.Add(StageSceneBase.SceneStage.PreLogo, (StageSceneBase)FindObjectOfType(typeof(StageScenePreLogo)));
        m_stageMapping.Add(StageSceneBase.SceneStage.Logo, (StageSceneBase)FindObjectOfType(typeof(StageSceneLogo)));
        m_stageMapping.Add(StageSceneBase.SceneStage.Levels, (StageSceneBase)FindObjectOfType(typeof(StageSceneLevels)));
        m_stageMapping.Add(StageSceneBase.SceneStage.Players, (StageSceneBase)FindObjectOfType(typeof(StageScenePlayers)));
        m_stageMapping.Add(StageSceneBase.SceneStage.PlayerAttributes, (StageSceneBase)FindObjectOfType(typeof(StageScenePlayerAttributes)));
        m_stageMapping.Add(StageSceneBase.SceneStage.Settings, (StageSceneBase)FindObjectOfType(typeof(StageSceneSettings)));
        m_stageMapping.Add(StageSceneBase.SceneStage.Controls, (StageSceneBase)FindObjectOfType(typeof(StageSceneControls)));
        m_stageMapping.Add(StageSceneBase.SceneStage.Credits, (StageSceneBase)FindObjectOfType(typeof(StageSceneCredits)));
        
        UtilsMenu.ValidateCameraRef(m_mainCamera, "Main Camera", this.name);

        // Wires the scroll relays once, then hides the triggers until a stage with ScrollSupport
        // is enabled.
        m_scrollScene.Initialise(this.name);
        m_scrollScene.SetEnable(false);

        if (m_moveIntroToCityMap == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Move Intro To City Map", this.name);
        }
        else
        {
            m_moveIntroToCityMap.m_onMoveEnded += OnIntroToCityMapMoveEnded;
        }
        
        m_fadeClips = FindObjectOfType(typeof(FadeClips)) as FadeClips;
        if (m_fadeClips == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Face Clips script", this.name);
        }

        // Without a fade script, TriggerStage enables stages immediately instead of waiting for a
        // fade to end.
        if (m_fadeScript != null)
        {
            m_fadeScript.m_onFadeToTextureEnded += FadeToTextureEnded;
        }

        m_loadingScreen = FindObjectOfType(typeof(LoadingScreen)) as LoadingScreen;

        if (m_loadingScreen == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Loading Scene script", this.name);
        }

        if (m_waterMark != null)
        {
            m_waterMark.SetActive(true);
        }
    }

    // Use this for initialization
    void Start()
    {
        GameManager.Initialise();
        UtilsMenu.SetCameraEnabled(m_mainCamera, true);
        
        // Initialise Audio Management.
        // Because the audio gets initialised before we can start referring to external Save/Load routines, we have to compensate for this problem within this script.
        // So, we essential assume that on the first frame, we do NOT have an active save game.
        // This then forces the master audio toggles on the MusicManager and SoundFXManager to both false, and thus the menus (images) all being shown as being toggled off.
        // (Note:  In the case that we have Achievements data, the new Apple GameCenter saveStorage format sends us a callback telling us about it - but less than one frame late.
        // Hence needing handling in the delayed manner, as we now arrange.)
        AudioManagement_Initialise();

        GameCursor.SetCursorType(Enums.CursorType.Normal);
        GameCursor.SetEnabled(true);

        // On the first run in the process, start with the pre-logo stage and clear the flag, so
        // that returning to the menu later skips the intro.
        if (m_startOnPreLogoState)
        {
            m_startOnPreLogoState = false;

            // starts off with logo
            TriggerStage(StageSceneBase.SceneStage.PreLogo, null);
        }
        else
        {
            // Passing false snaps the camera move and logo animation to their end states and
            // enables the levels stage without waiting.
            TransitionToLevelsStage(false);
        }
    }

    /// <summary>
    /// Hides the watermark, fades clips down and hands the scene to the loading screen, passing
    /// false where LoadSelectedLevel passes the level's m_hasEnemyWaves.
    /// </summary>
    private void LoadLevelScene(string sceneName)
    {
        if (m_waterMark != null)
        {
            m_waterMark.SetActive(false);
        }

        m_fadeClips.Fade(FadeClips.FadeType.FadeDown);
        m_loadingScreen.Load(sceneName, false);
    }

    private void LoadSelectedLevel()
    {
        LevelInfo levelInfo = UtilsGame.GetLevelInfo(GameManager.CurrentLevel);
        // With no level info for the current level, nothing fades or loads.
        if (levelInfo == null)
        {
            return;
        }

        m_fadeClips.Fade(FadeClips.FadeType.FadeDown);
        // A non-empty cutscene scene is loaded in place of the level; when m_cutsceneLevel is null
        // or empty, m_sceneFilename is loaded instead.
        string levelToLoad = (string.IsNullOrEmpty(levelInfo.m_cutsceneLevel) ? levelInfo.m_sceneFilename : levelInfo.m_cutsceneLevel);

        if (m_loadingScreen == null)
        {
            // Without a loading screen, the scene is loaded directly, with the class name, "::"
            // and the object name as the first argument.
            UtilsMenu.LoadScene(this.GetType().Name + "::" + this.name, levelToLoad);
        }
        else
        {
            m_loadingScreen.Load(levelToLoad, levelInfo.m_hasEnemyWaves);
        }

        if (m_waterMark != null)
        {
            m_waterMark.SetActive(false);
        }

        ScoreManager.ResetAllScore();
    }

    #endregion MonoBehaviour

    #region Scene Manipulation

    // Fade stuff

    private void TriggerStage(StageSceneBase.SceneStage stage, object parameter)
    {
        TriggerStage(stage, false, parameter);
    }

    /// <summary>
    /// Switching to the stage that is already current does nothing, so repeated messages don't
    /// restart fades. Otherwise every mapped stage is visited once. The previous stage gets
    /// TransitionFromState, loses its scroll delegates and is disabled, and other stages are
    /// disabled. The new stage is enabled now, after the black-texture fade, or, with
    /// waitForTransition, later. Example: Levels to Players records previous = Levels and current =
    /// Players, and fades music to secondary.
    /// </summary>
    private void TriggerStage(StageSceneBase.SceneStage stage, bool waitForTransition, object parameter)
    {
        if (m_currentStage == stage)
        {
            return;
        }

        // Both fields are updated before FadeMusic and before any stage callback, because those
        // read the new pair.
        m_previousStage = m_currentStage;
        m_currentStage = stage;
        
        // fade music off
        FadeMusic();

        foreach (StageSceneBase.SceneStage stageEnum in m_stageMapping.Keys )
        {
            if (m_stageMapping[stageEnum] == null)
            {
                continue;
            }

            if (stageEnum == m_currentStage)
            {
                // With waitForTransition the current stage is neither faded nor enabled here;
                // EnableCurrentState then runs from OnIntroToCityMapMoveEnded when m_onMoveEnded
                // fires.
                if (waitForTransition)
                {
                    // edge case where the fade doesn't match up
                    continue;
                }
                // FadeToTextureEnded, subscribed in Awake to m_onFadeToTextureEnded, enables the
                // stage afterwards, so the swap happens behind the black texture.
                if (m_fadeScript != null && m_stageMapping[stageEnum].FadeOnStateTransition)
                {
                    m_fadeScript.FadeToTextureToSecene(m_timeOnBlackTexture);
                }
                else
                {
                    EnableCurrentState();
                }
            }
            else
            {
                if (stageEnum == m_previousStage)
                {
                    // Scroll delegates are removed before the stage is disabled, so a leaving
                    // stage stops reacting to scroll events; this mirrors AddScrollDelegates in
                    // EnableCurrentState.
                    m_stageMapping[stageEnum].TransitionFromState();

                    if(m_stageMapping[stageEnum].ScrollSupport)
                    {
                        m_stageMapping[stageEnum].RemoveScrollDelegates(m_scrollScene);
                    }
                    
                    m_stageMapping[stageEnum].DisableStage();
                }
                else
                {
                    m_stageMapping[stageEnum].DisableStage();
                }
            }
        }
    }

    /// <summary>
    /// Only the Players and Levels pair switches music: Players to Levels fades every clip to
    /// primary, and Levels to Players fades them to secondary. Any other change, such as Levels to
    /// Settings, leaves the music as it is, and null list entries are skipped.
    /// </summary>
    private void FadeMusic()
    {
        if (m_previousStage == StageSceneBase.SceneStage.Players
            && m_currentStage == StageSceneBase.SceneStage.Levels)
        {
            foreach(FadeBetweenClips clip in m_fadeBetweenClips)
            {
                if(clip != null)
                {
                    clip.FadeToPrimary();
                }
            }
        }
        else
        if (m_previousStage == StageSceneBase.SceneStage.Levels
         && m_currentStage == StageSceneBase.SceneStage.Players)
        {
            foreach (FadeBetweenClips clip in m_fadeBetweenClips)
            {
                if (clip != null)
                {
                    clip.FadeToSecondary();
                }
            }
        }
    }

    private void FadeToTextureEnded()
    {
        EnableCurrentState();
    }

    /// <summary>
    /// The direction is not checked, so a move ending in either direction enables the current
    /// stage.
    /// </summary>
    private void OnIntroToCityMapMoveEnded(MoveOverTime.Direction direction)
    {
        EnableCurrentState();
    }

    /// <summary>
    /// Enables whichever stage is current when it runs. This matters when it is called late from a
    /// fade or move callback: if the stage changed in the meantime, the newer stage is enabled. An
    /// unmapped or null stage makes it do nothing.
    /// </summary>
    private void EnableCurrentState()
    {
        if (!m_stageMapping.ContainsKey(m_currentStage) || m_stageMapping[m_currentStage] == null)
        {
            return;
        }

        // reset active camera for single players/level screen
        if ((m_previousStage == StageSceneBase.SceneStage.Players || m_previousStage == StageSceneBase.SceneStage.PlayerAttributes)
         && (m_currentStage == StageSceneBase.SceneStage.Levels || m_currentStage == StageSceneBase.SceneStage.Logo || m_currentStage == StageSceneBase.SceneStage.PreLogo))
        {
            // Leaving Players or PlayerAttributes for Levels, Logo or PreLogo turns the main
            // camera back on and clears the chosen level. For example, Players to Levels
            // re-enables the camera, while PlayerAttributes to Players matches neither branch and
            // keeps the camera as it was.
            UtilsMenu.SetCameraEnabled(m_mainCamera, true);
            GameManager.CurrentLevel = null;
        }
        // disable the render cameras for single players menu crushing aspect ratio
        else if (m_previousStage == StageSceneBase.SceneStage.Levels
            && m_currentStage == StageSceneBase.SceneStage.Players)
        {
            // The return trip from Players to Levels turns the camera back on in the branch above.
            UtilsMenu.SetCameraEnabled(m_mainCamera, false);
        }

        // Receives m_stateParameter from the latest input message, which is still null for the
        // stage enabled from Start.
        m_stageMapping[m_currentStage].EnableStage(m_stateParameter);

        // Trigger areas are shown only for stages with ScrollSupport, before those stages attach
        // their delegates.
        m_scrollScene.SetEnable(m_stageMapping[m_currentStage].ScrollSupport);

        if (m_stageMapping[m_currentStage].ScrollSupport)
        {
            m_stageMapping[m_currentStage].AddScrollDelegates(m_scrollScene);
        }
    }

    // Main Scene Code

    private void TransitionToPreLogo()
    {
        // Going back to the intro snaps the camera move and logo animation to their Back end
        // without animating.
        TriggerStage(StageSceneBase.SceneStage.PreLogo, m_stateParameter);

        if (m_moveIntroToCityMap != null)
        {
            m_moveIntroToCityMap.GoToEndPosition(MoveOverTime.Direction.Back);
        }

        SetLogoLevelsStage(StageSceneLogo.AnimationState.Back);
    }

    private void TransitionToLogo()
    {
        // Snaps the camera and logo the same way as TransitionToPreLogo, but triggers the Logo
        // stage.
        TriggerStage(StageSceneBase.SceneStage.Logo, m_stateParameter);

        if (m_moveIntroToCityMap != null)
        {
            m_moveIntroToCityMap.GoToEndPosition(MoveOverTime.Direction.Back);
        }

        // need to specify where we are animation wise for logo stage
        SetLogoLevelsStage(StageSceneLogo.AnimationState.Back);
    }
    
    /// <summary>
    /// With isTransitioning true, the camera animates forward, the logo enters TransitionToLevels,
    /// and TriggerStage is told to wait for the move. With false, both snap to their end state and
    /// the levels stage is enabled at once.
    /// </summary>
    private void TransitionToLevelsStage(bool isTransitioning)
    {
        // reset to levels to default state
        if (m_stageMapping.ContainsKey(StageSceneBase.SceneStage.Levels))
        {
            StageSceneLevels stageLevels = (StageSceneLevels)m_stageMapping[StageSceneBase.SceneStage.Levels];
            if (stageLevels != null)
            {
                // Levels are reinitialised every time this path runs, before the stage is
                // triggered.
                stageLevels.InitialiseLevels();
            }
        }

        if (m_moveIntroToCityMap != null)
        {
            if(isTransitioning)
            {
                m_moveIntroToCityMap.DoTransition(MoveOverTime.Direction.Forward);
            }
            else
            {
                m_moveIntroToCityMap.GoToEndPosition(MoveOverTime.Direction.Forward);
            }
        }

        StageSceneLogo.AnimationState state = StageSceneLogo.AnimationState.Levels;
        if (isTransitioning)
        {
            state = StageSceneLogo.AnimationState.TransitionToLevels;
        }

        SetLogoLevelsStage(state);

        TriggerStage(StageSceneBase.SceneStage.Levels, isTransitioning, null);
    }

    private void SetLogoLevelsStage(StageSceneLogo.AnimationState state)
    {
        // reset to levels to default state
        if (!m_stageMapping.ContainsKey(StageSceneBase.SceneStage.Logo))
        {
            // Does nothing when the logo stage is unmapped or was not found in the scene.
            return;
        }
        StageSceneLogo stageLogo = (StageSceneLogo)m_stageMapping[StageSceneBase.SceneStage.Logo];

        if (stageLogo == null)
        {
            return;
        }
        stageLogo.SetLogoAnimationState(state);
    }

    #endregion Scene Manipulation

    // Update is called once per frame
    void Update()
    {
        // Check for discovering valid saved entity data. (This may occur if we are using a save/restore system).
        AudioManagement_CheckForAndHandleSaveGameLoaded();
    }

    #region Audio


    /// <summary>
    /// Filled by AudioManagement_Initialise in Start; audio items created after that are not
    /// included.
    /// </summary>
    MusicItem[] m_acMusicItems;
    SoundFXItem[] m_acSoundFXItems;
    /// <summary>
    /// Starts false, so save data that is already present on the first Update is still treated as
    /// newly loaded.
    /// </summary>
    bool m_bHadValidSaveDataLastFrame;


    private void AudioManagement_Initialise()
    {
        m_bHadValidSaveDataLastFrame = false;
        m_acMusicItems = FindObjectsOfType<MusicItem>();
        m_acSoundFXItems = FindObjectsOfType<SoundFXItem>();
    }

    /// <summary>
    /// Edge detection: the audio settings are applied only on the frame where valid save data first
    /// appears. Example: frames false, false, true, true apply them once, on the third frame; if
    /// the data drops to false and comes back, they are applied again.
    /// </summary>
    private void AudioManagement_CheckForAndHandleSaveGameLoaded()
    {
        bool haveData = SaveLoadManager.ValidSaveGameDataHasBeenObtained();

        if ((haveData == true) && (m_bHadValidSaveDataLastFrame == false))
        {
            // Have just loaded valid saved game data
            foreach (MusicItem musicItem in m_acMusicItems)
            {
                musicItem.SetAudible(UtilsAudio.EnabledMusic);
            }
            foreach (SoundFXItem soundItem in m_acSoundFXItems)
            {
                soundItem.SetAudible(UtilsAudio.EnabledSoundFX);
            }
        }

        m_bHadValidSaveDataLastFrame = haveData;
    }

    #endregion Audio

}

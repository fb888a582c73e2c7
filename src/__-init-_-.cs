using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

    public class InGameMenusManager : MonoBehaviour, IMenuInputListener
    {
      /// <summary>
      /// Enumerator of all pausemenu stages
      /// </summary>
      public enum Stage
      {
        None,
        Pause,
        Controls,
        Options
      }

      /// <summary>
      /// Camera to zoom in
      /// </summary>
      public Camera m_pauseCamera;

      public GameObject m_background;

      /// <summary>
      /// The current stage
      /// </summary>
      private Stage m_currentStage = Stage.None;

      /// <summary>
      /// Maps stages to scenes
      /// </summary>
      private Dictionary<Stage, StageSceneBase> m_stageMapping =
          new Dictionary<Stage, StageSceneBase>();
      
      
      /// <summary>
      /// Register for menu input and find the stage scripts
      /// </summary>
      private void Awake()
      {
        GameInput.RegisterMenuListener(this);

        if (m_pauseCamera == null)
        {
          UtilsErrors.ThrowNullRefException(GetType().Name, "Pause Camera", name);
        }

        if (m_background == null)
        {
          UtilsErrors.ThrowNullRefException(GetType().Name, "Background GameObject", name);
        }
        
        // We need handles to the various stages, so we can enable / disable them as the stages
        // progressively becomes active / disable.
        m_stageMapping.Clear();
        // Clear first, because Add throws on a duplicate key if Awake's mapping were filled again.
        m_stageMapping.Add(Stage.Pause, FindObjectOfType<StageScenePause>());
        m_stageMapping.Add(Stage.Controls, FindObjectOfType<StageSceneControls>());
        m_stageMapping.Add(Stage.Options, FindObjectOfType<StageSceneSettings>());
 
        foreach (var stage in m_stageMapping.Keys)
        {
          if (m_stageMapping[stage] == null)
          {
            Debug.LogError(GetType().Name + " - Failed to find stage script - " + stage);
          }
          else
          {
            // Only stages that were found get flagged, and null entries are left in the map.
            // TriggerStage skips them.
            m_stageMapping[stage].IsInGame = true;
          }
        }

        // Return the camera to its original state
        EnableCamera(false);
      }

      // Use this for initialization before Update()
      private void Start()
      {

      }
      
      // Update is called once per frame
      private void Update()
      {
      }

      /// <summary>
      /// Function to clean up any registered events
      /// </summary>
      void OnDestroy()
      {
        GameInput.UnRegisterMenuListener(this);
      }

      /// <summary>
      /// Steps to do after a input event occurs
      /// </summary>
      /// <param name="ID">ID, indicating what input has occured</param>
      /// <param name="parameter">parameter, that may or may not any additional data</param>
      public void OnInputEvent(Enums.InputMenuMessageID ID, object parameter)
      {
        switch (ID)
        {
          case Enums.InputMenuMessageID.Show_Pause:
            // The camera and background are turned on only for Show_Pause, and off only when
            // returning to the game. Switching between Options and Controls leaves them as they
            // are.
            TriggerStage(Stage.Pause, parameter);
            EnableCamera(true);
            break;

          case Enums.InputMenuMessageID.Show_Options:
            TriggerStage(Stage.Options, parameter);
            break;

          case Enums.InputMenuMessageID.Show_Controls:
            TriggerStage(Stage.Controls, parameter);
            break;

          case Enums.InputMenuMessageID.Show_GameFromPause:
            TriggerStage(Stage.None, parameter);
            EnableCamera(false);
            break;

          default:
            // do nothing - not valid
            break;
        }
      }
      /// <summary>
      /// Enable / disable the camera effects
      /// </summary>
      /// <param name="enabled">If true, enables camera, else disables it</param>
      private void EnableCamera(bool enabled)
      {
        if (m_pauseCamera != null)
        {
          m_pauseCamera.enabled = enabled;
        }
        if (m_background !=null)
        {
          m_background.SetActive(enabled);
        }
      }
      /// <summary>
      /// Returns true, if the game manager has any active menus
      /// </summary>
      public bool IsShowingMenus
      {
        get
        {
          return (m_currentStage != Stage.None);
        }
      }
      /// <summary>
      /// Load a stage.  Switch to others, if required
      /// </summary>
      /// <param name="stage">Stage that you want to load</param>
      private void TriggerStage(Stage stage, System.Object parameter)
      {
        // Asking for the stage that is already active does nothing, so EnableStage is not called
        // twice with a new parameter.
        if (m_currentStage == stage)
        {
          return;
        }

        m_currentStage = stage;

        // Call scenes onStage
        foreach (var s in m_stageMapping.Keys)
        {
          if (m_stageMapping[s] == null)
          {
            // This can happen if the game scene is loaded directly - i.e. for editing
            continue;
          }
          // Exactly one stage is enabled and the rest are disabled. For Stage.None no entry
          // matches, so every stage is disabled.
          if (s == m_currentStage)
          {
            m_stageMapping[m_currentStage].EnableStage(parameter);
          }
          else
          {
            m_stageMapping[s].DisableStage();
          }
        }
      }
}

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

public class LeaderboardUIElement : MonoBehaviour 
{
	public LocalisedText m_cRank;
	public LocalisedText m_cName;
	public LocalisedText m_cScore;
	public GameMenuItem MenuItem { get; private set; }

	void Awake()
	{
		// MenuItem is null if this object has no GameMenuItem component.
		MenuItem = this.gameObject.GetComponent<GameMenuItem>();
	}

}

/// <summary>
/// Lock/unlock UI state for levels
/// </summary>
public class LevelDifficultyUI : MonoBehaviour 
{
    // Constants
    //-----------------------------------------------------------------------
    
    // Enum to capture whether the container is locked / unlocked.
    public enum State
    {
        Locked,
        Unlocked,
        /// <summary>
        /// The name the level selection uses for an open level: the same as Unlocked.
        /// </summary>
        Active = Unlocked
    }

    // Public Members
    //-----------------------------------------------------------------------

    // Locked element
    public GameObject m_locked;

    // Unlocked element
    public GameObject m_unlocked;
    
    // the mesh use to render whether each level in normal mode has been completed
    public MeshRenderer m_normalModeMesh;

    // the mesh use to render whether each level in hardcore mode has been completed
    public MeshRenderer m_hardcoreModeMesh;
    
    // the mesh use to render whether each level in nightmare mode has been completed
    public MeshRenderer m_nightmareModeMesh;
    
    // Unity Interface
    //-----------------------------------------------------------------------

    void Awake()
    {
        if (m_locked == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Locked gameobject", name);
        }

        if (m_unlocked == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Unlocked gameobject", name);
        }
        
        // Start locked
        SetState(State.Locked);
    }

    // Public Interface
    //-----------------------------------------------------------------------

    // Set the state of the UI element.
    public void SetState(State state)
    {
        // and update the state of objects corresponding with the state.
        if (m_locked != null)
        {
            m_locked.SetActive(state == State.Locked);
        }

        if (m_unlocked != null)
        {
            m_unlocked.SetActive(state == State.Unlocked);
        }

    }
    
    /// <summary>
    /// this function sets the difficultymode shown by the 'LevelInfo' - so this lets you see how
    /// far you have completed 'Mars 2' on each difficulty mode (defaults to showing completion of
    /// normal mode) (based on the array feed to it, should be called during initialisation, before
    /// changing state)
    /// </summary>
    /// <param name="completedInDifficulty"> completion flag per difficulty mode, indexed by mode </param>
    public void SetDofficultyMode(Boolean[] completedInDifficulty)
    {
        // The array index is cast to the difficulty enum, so entries must follow the enum's order.
        // Extra entries that match no known mode change no mesh.
        for (int i = 0; i < completedInDifficulty.Length; i++)
        {
            Enums.DifficultyModes mode = (Enums.DifficultyModes)i;
            Material createdMaterial = UtilsEffects.GetDifficultyModeMaterial(mode, completedInDifficulty[i]);
            // When no material comes back, that mode's mesh keeps its previous material.
            if (createdMaterial == null)
            {
                // this is a valid 'fall through', some levels do not have the higher modes, or there is
                // an issue with the 'DifficultyModes'.
                continue;
            }
            
            if (mode == Enums.DifficultyModes.Normal)
            {
                if (m_normalModeMesh != null)
                {
                    m_normalModeMesh.material = createdMaterial;
                }
            }
            else if (mode == Enums.DifficultyModes.Hardcore)
            {
                if (m_hardcoreModeMesh != null)
                {
                    m_hardcoreModeMesh.material = createdMaterial;
                }
            }
            else if (mode == Enums.DifficultyModes.Nightmare)
            {
                if (m_nightmareModeMesh != null)
                {
                    m_nightmareModeMesh.material = createdMaterial;
                }
            }
        }
    }
    
}
//-----------------------------------------------------------------------------
// LoadingScreen
//  Turns on the Loading screen automatically after the level loads for 
//  3 seconds at least
//-----------------------------------------------------------------------------

public class LoadingScreen : MonoBehaviour
{
    public GameObject m_loadingScene; //The black out screen GameObject

    public LocalisedText m_hintText;

    public MeshRenderer m_hintIcon;

    public HudActionInput m_hudActionInput;

    private bool m_hasEnemyWaves;

    private bool m_triggerAnimation;

    private string m_sceneName;

    private static LoadingScreen sm_cInstance;

    public static bool IsCurrentlyLoading { get; private set; }

    private static float m_waitingTimeForHintBeforeLoad = 3f;

    //-------------------------------------------------------------------------
    //Unity Interface

    /// <summary>
    /// Load any lovel with automatical launching of loading screen scene.
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="hasEnemyWaves"></param>
    public void Load(string sceneName, bool hasEnemyWaves)
    {
        if (!UtilsMenu.IsValidScene(name, sceneName))
        {
            return;
        }

        if (m_hintText != null)
        {
            // Clear and hide the old hint until SetHint picks a new one. If no hint is found, it
            // stays hidden.
            m_hintText.FormatText(string.Empty);
            m_hintText.SetVisibility(false);
        }

        m_hasEnemyWaves = hasEnemyWaves;

        // The hint is filled in on a later call, after the old text has been cleared and hidden
        // above, so the previous hint never shows.
        Invoke("SetHint", 0.01f);

        IsCurrentlyLoading = true;

        // WaitForSeconds runs on scaled time, so with a timeScale of 0 left over from a pause the
        // wait before loading would never end.
        Time.timeScale = 1.0f; //needed after unpausing the game after the death menu

        GameCursor.m_tutorialDisabledCursor = false;

        GameCursor.SetEnabled(false);

        m_sceneName = sceneName;

        // Update reads this flag and starts the coroutine on the next frame, using the m_sceneName
        // set just above.
        m_triggerAnimation = true;

        m_loadingScene.SetActive(true);

        // Input stays off until DisplayLoadingScreen sees the load finish and turns it back on.
        GameInput.Enabled = false;

        GameInput.GameplayControlsDisable();

        //Disable user pause in the menus.
        GameInput.UserPauseDisable();

        UtilsMenu.PauseGame(false);
    }

    void OnDestroy()
    {
        // Cancel a pending SetHint so it does not run on a destroyed object.
        CancelInvoke();
    }


    /// <summary>
    /// Disables itself from the instance
    /// </summary>
    private void Disable()
    {
        if (null != m_loadingScene)
        {
            m_loadingScene.SetActive(false);
        }
    }


    void Awake()
    {
        // Only the first instance survives. Destroy only takes effect at the end of the frame, so
        // the duplicate is disabled at once so that its Update never runs.
        if (null != sm_cInstance)
        {
            enabled = false;
            Destroy(gameObject);
            return;
        }

        sm_cInstance = this;

        // The loading screen has to outlive the scene change, or the coroutine waiting on the load
        // would be destroyed with the old scene.
        DontDestroyOnLoad(gameObject);

        IsCurrentlyLoading = false;

        if (null == m_loadingScene)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Loading Scene", name);
        }
        else
        {
            m_loadingScene.SetActive(false);
        }

        if (m_hintText == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Hint Text", name);
        }

        if (m_hintIcon == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Hint Icon", name);
        }
        else
        {
            m_hintIcon.gameObject.SetActive(false);
        }

        if (m_hudActionInput == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Hud Action Input", name);
        }
    }

    /// <summary>
    /// Starts the loading coroutine once a load has been requested
    /// </summary>
    void Update()
    {
        if (this != sm_cInstance)
        {
            Debug.LogError("Bad Juju! A second LoadingScreen instance is trying to update!");
        }

        if (m_triggerAnimation == false)
        {
            return;
        }
        
        // The flag is cleared before the coroutine starts, so each Load starts one coroutine. Two
        // Load calls in the same frame start only one, for the last scene name.
        m_triggerAnimation = false;

        StartCoroutine(DisplayLoadingScreen(m_sceneName));
    }

    private IEnumerator DisplayLoadingScreen(string sceneName)
    {
        //Wait for some time
        yield return new WaitForSeconds(m_waitingTimeForHintBeforeLoad);
        
        // Removal of anything in the pool.  Not a memory leak necessarily, but could be
        UtilsMenu.ClearPools();

        AsyncOperation operation = Application.LoadLevelAsync(sceneName);
        //IMPORTANT eg: do not query operation.progress here, it will be at 90% always

        while (operation != null && !operation.isDone)
        {
            yield return null;
        }

        // The screen is hidden and input restored only once the load has finished.
        if (operation != null && operation.isDone)
        {
            //once loaded, disable
            Disable();

            SetPresenceForLoadedLevel(sceneName);

            IsCurrentlyLoading = false;

            GameInput.Enabled = true;
        }
    }
    
    /// <summary>
    /// Sets the presence.
    /// </summary>
    private void SetPresenceForLoadedLevel(string sceneName)
    {
        FriendService.UserPresence p = FriendService.UserPresence.Default;
        if (GameManager.IsInMainMenu() == true)
        {
            p = FriendService.UserPresence.MainMenu;
        }
        else if (GameManager.IsDisplayingACutscene() == true)
        {
            p = FriendService.UserPresence.Cutscene;
        }
        else if (string.IsNullOrEmpty(GameManager.SubPart) == true)
        {
            LevelInfo level = UtilsGame.GetLevelInfo(sceneName);
            if (level != null)
            {
                p = level.m_userPresence;
            }
        }

        FriendService.SetPresenceForActiveUser(p);
    }
    /// <summary>
    ///Sets the Hint text and icon along with it. 
    /// </summary>
    private void SetHint()
    {
        if (m_hintText == null)
        {
            return;
        }

        LoadingHint loadingHint = UtilsText.GetRandomLoadingHint(m_hasEnemyWaves);

        if (loadingHint == null)
        {
            return;
        }

        m_hintText.SetVisibility(true);

        m_hintText.FormatText(loadingHint.m_hintKey);
        
        if (m_hintIcon != null)
        {
            if (loadingHint.m_hintIcon != null)
            {
                m_hintIcon.material = loadingHint.m_hintIcon;
                m_hintIcon.gameObject.SetActive(true);
            }
            else
            {
                // Hide the icon when the hint has none, so the previous hint's icon is not left
                // showing.
                m_hintIcon.gameObject.SetActive(false);
            }
        }

        if (m_hudActionInput != null)
        {
            m_hudActionInput.SetHudInput(loadingHint.m_actionKey);
        }
    }

    // Reports the given debug msg to Unity's log when LOADINGSCREEN_DEBUG is defined.
    [Conditional("LOADINGSCREEN_DEBUG")]
    private static void DEBUGPrint(string strOut)
    {
        Debug.Log(strOut);
    }

}
///>-----------------------------------------------------------------------------
// MaterialSwapHelper
///
/// This is attached to each icon, it changeds the renderer material based on
/// the state of the renderer.
///>-----------------------------------------------------------------------------

/// <summary>
/// Update Menus - States causing changes to the material
/// </summary>

[RequireComponent(typeof(Renderer))]
public class MaterialSwapHelper : MonoBehaviour
{
  /// <summary>
  /// Material array for each of the sates
  /// </summary>
  /// 
  public Material[] m_materials = new Material[5];
  public Material[] m_materialsXBoxOne = new Material[5];
  public Material[] m_materialsPS4 = new Material[5];

  public bool m_isMainMaterial = false;

  public bool m_usePlatformSpecific = false;

  public Vector3 m_standaloneScale;
  public Vector3 m_xboxScale;
  public Vector3 m_ps4Scale;
    /// <summary>
    /// Cached renderer
    /// </summary>
  private Renderer m_renderer;

  /// <summary>
  /// Initialise variables
  /// </summary>
  /// 
  void Awake()
  {
    m_renderer = GetComponent<Renderer>();

        if (m_usePlatformSpecific)
        {
            // If we are setting these scales, set the scale
            if (m_standaloneScale.x > 0 ||
                m_standaloneScale.y > 0 ||
                m_standaloneScale.z > 0)
            {
              transform.localScale = m_standaloneScale;
            }
        }
    
  }

  /// <summary>
  /// Get the material based on the state
  /// </summary>
  public Material GetMaterial(UtilsMenu.States state)
  {
      // Noof gets no material, so callers receive null rather than an index past the real states.
      if (state == UtilsMenu.States.Noof)
      {
          return null;
      }
      // Make sure mapping is OK
      // Assign it to the mesh renderer
      if (m_usePlatformSpecific == true)
      {
          return m_materials[(int)state];
      }
      else
      {
          return m_materials[(int)state];
      }
  }
  
  /// <summary>
  /// allows the materials referenced by the 'MaterialSwapHelper' to be edited during runtime
  /// </summary>
  /// <param name="material"></param>
  /// <param name="state"></param>
  public void ReplaceMaterial(Material material, UtilsMenu.States state)
  {
      // make sure the asssociated index is valid, don't want an exception to be thrown)
      int enumAssociatedStateValue = (int)state;
      if (m_usePlatformSpecific == true)
      {
          // Only the upper bound is checked, so a state index at or past the array length is
          // dropped without storing anything.
          if (enumAssociatedStateValue >= m_materials.Length)
          {
              return;
          }
          m_materials[enumAssociatedStateValue] = material;
      }
      else
      {
          if (enumAssociatedStateValue >= m_materials.Length)
          {
              return;
          }
          m_materials[enumAssociatedStateValue] = material;
      }

      // The icon is switched to the given state straight away. Replacing the material for any
      // state therefore also changes which state is shown.
      SetState(state);
  }


  /// <summary>
  /// Set the state of a menu icon, and change the material
  /// </summary>
  /// <param name="state">State to set material to</param>
  public void SetState(UtilsMenu.States state)
  {
      // Noof is ignored, so the current material stays on the renderer.
      if (state == UtilsMenu.States.Noof)
      {
          return;
      }

      // The renderer is looked up again if the cached one is missing, for example when SetState
      // runs before Awake. If there is still none, nothing is changed.
      if (m_renderer == null)
    {
        m_renderer = GetComponent<Renderer>();
        if (m_renderer == null)
        {
          return; // possible that the renderer has been stripped if this is a DLC version
        }
    }

    // Make sure mapping is OK
    // Assign it to the mesh renderer
      int enumAssociatedStateValue = (int)state;
      Material[] materialToUse=null;
      if (m_usePlatformSpecific == true)
      {
          materialToUse = m_materials;
      }
      else
      {
          materialToUse = m_materials;
      }
      // The requested state's index must be below the array length, or this lookup throws. When
      // that slot is empty, one of the fixed slots below is used instead. If that slot is also
      // empty or out of range, the renderer keeps whatever material it already had.
      if (materialToUse[enumAssociatedStateValue] == null) // Default back to unset value
      {
          int enumAssociatedStateIndexNormal       = (int) (UtilsMenu.States.Unset);
          int enumAssociatedStateIndexHovered      = (int) (UtilsMenu.States.Hovered);
          int enumAssociatedStateIndexDisabled     = (int) (UtilsMenu.States.Disabled);
          int enumAssociatedStateIndexLocked       = (int) (UtilsMenu.States.Locked);

          // Each fallback index is checked against the length, so arrays shorter than five only
          // lose their fallbacks and do not throw.
          Material materialAssociatedWithStateNormal = (enumAssociatedStateIndexNormal < materialToUse.Length       ? materialToUse[enumAssociatedStateIndexNormal]      : null);
          Material materialAssociatedWithStateHovered = (enumAssociatedStateIndexHovered < materialToUse.Length     ? materialToUse[enumAssociatedStateIndexHovered]     : null);
          Material materialAssociatedWithStateDisabled = (enumAssociatedStateIndexDisabled < materialToUse.Length   ? materialToUse[enumAssociatedStateIndexDisabled]    : null);
          Material materialAssociatedWithStateLocked =( enumAssociatedStateIndexLocked < materialToUse.Length       ? materialToUse[enumAssociatedStateIndexLocked]      : null);
          if (state == UtilsMenu.States.Unset && materialAssociatedWithStateHovered != null)
          {
              m_renderer.material = materialAssociatedWithStateHovered;
              
          }
          else if (state == UtilsMenu.States.Hovered && materialAssociatedWithStateNormal != null)
          {
              m_renderer.material = materialAssociatedWithStateNormal;
             
          }
          else if (state == UtilsMenu.States.Disabled && materialAssociatedWithStateDisabled != null)
          {
              m_renderer.material = materialAssociatedWithStateDisabled;
              
          }
          else if (state == UtilsMenu.States.Locked && materialAssociatedWithStateLocked != null)
          {
              m_renderer.material = materialAssociatedWithStateLocked;
             
          }
      }
      else
      {
          m_renderer.material = materialToUse[enumAssociatedStateValue];
      }

  }
}

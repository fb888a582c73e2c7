using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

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

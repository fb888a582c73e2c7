/*
 * Routes player input through one static facade backed by a platform implementation, and turns
 * each frame's fire, pickup, melee and lock-on presses into messages for registered listeners.
 * Awake on the first instance creates the standalone implementation and keeps the object across
 * scene loads; any later instance destroys itself. Start then enables input, initialises the
 * implementation and copies the inspector thresholds into static properties. Queries check shared
 * flags such as Enabled, pause, gameplay controls and dialog mode before asking the
 * implementation, and return false or 0 when blocked. Update refreshes the implementation and
 * dispatches messages, and OnGUI draws GameCursor.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameInput : MonoBehaviour
{
    public enum ControllerType
    {
        Unknown = 0,
        XBox360,
        XBoxOne,
        PS3,
        PS4,
        IOS
    };

	/// <summary>
	/// Shared by all instances and static queries; it is set in Awake, and queries that call it
	/// without a null check need Awake to have run first.
	/// </summary>
	private static IGameInputImpl sm_GameInputImpl = null;

    /// <summary>
    /// Inspector values; Start copies them into the static properties below so code without an
    /// instance reference can read them.
    /// </summary>
    public float m_MousePosFrameDeltaToCancelLockOn = 0.02f;
    public float m_MinMousePosFrameDeltaConsideredAsMoving = 0.001f;

    public static float MousePosFrameDeltaToCancelLockOn { get; private set; }
    public static float MinMousePosFrameDeltaConsideredMoving { get; private set; }

    // Set this to false to completely disable all input-handling:
    public static bool Enabled { get; set; }

    private static List<IInputListener> m_listeners = new List<IInputListener>();
    private static List<IMenuInputListener> m_menuListeners = new List<IMenuInputListener>();

    /// <summary>
    /// Objects that currently hold dialog mode; dialog mode is active while this list is non-empty.
    /// </summary>
    private static List<MonoBehaviour> sm_lstActiveDialogs = new List<MonoBehaviour>();

    /// <summary>
    /// Starts false, so the pause query stays blocked until UserPauseEnable is called.
    /// </summary>
    private static bool sm_bUserPauseIsAllowed = false;

    /// <summary>
    /// Starts false, so gameplay input stays blocked until GameplayControlsEnable is called.
    /// </summary>
    private static bool sm_bGameplayControlsEnabled = false;

    private static bool m_meleeEnabled = true;

    public static bool MouseIsBeingMoved()
    {
        if (sm_GameInputImpl != null)
        {
            return sm_GameInputImpl.MouseIsBeingMoved();
        }

        return false;
    }

	/// <summary>
	/// A second activation by the same object is logged but still added, so that object then needs
	/// two DeactivateDialogMode calls before its entries are gone.
	/// </summary>
	public static void ActivateDialogMode( MonoBehaviour cObjectActivatingDialogMode )
    {
        if (sm_lstActiveDialogs.Contains( cObjectActivatingDialogMode ) == true)
        {
            Debug.LogError( "GameInput.ActivateDialogMode(): " + cObjectActivatingDialogMode.name + " has called this function for a second time without calling DeactivateDialogMode()" );
        }

        sm_lstActiveDialogs.Add( cObjectActivatingDialogMode );
    }

    /// <summary>
    /// Unknown objects are ignored; List.Remove drops only the first matching entry.
    /// </summary>
    public static void DeactivateDialogMode(MonoBehaviour cObjectDectivatingDialogMode)
    {
        if (sm_lstActiveDialogs.Contains(cObjectDectivatingDialogMode) == true)
        {
            sm_lstActiveDialogs.Remove( cObjectDectivatingDialogMode );
        }
    }

    public static bool DialogModeIsActive()
    {
        return sm_lstActiveDialogs.Count > 0;
    }

    public static ControllerType ControllerOne
    {
        get
        {
            return sm_GameInputImpl.GetTypeOfControllerOne();
        }
    }

    public static ControllerType ControllerTwo
    {
        get
        {
            return sm_GameInputImpl.GetTypeOfControllerTwo();
        }
    }

    public static bool AtLeastOnePadIsActive()
	{
        if (sm_GameInputImpl != null)
        {
            return sm_GameInputImpl.AtLeastOnePadIsActive();
        }

        return false;
	}

	public static uint GetMaxSupportedPads()
	{
        if (sm_GameInputImpl != null)
        {
            return sm_GameInputImpl.GetMaxSupportedPads();
        }

        return 0;
	}

	public static bool PadIsActive(uint uPadId)
	{
        if (sm_GameInputImpl != null)
        {
            // Checks whether the pad specified by uPadId is connected and being used by the current player:
            return sm_GameInputImpl.PadIsActive(uPadId);
        }

        return false;
	}

	// Converts the specified system pad handle into a Game pad ID
	public static uint GetPadIdWithSystemPadId(ulong ulSystemPadId)
	{
		if (sm_GameInputImpl != null)
		{
			return sm_GameInputImpl.GetPadIdWithSystemId(ulSystemPadId);
		}
		
		// Returns uint.MaxValue, not 0, when no implementation exists.
		return 0xFFFFFFFF;
	}

	public static bool SystemPadIsActive(ulong ulSystemPadId)
	{
		if (sm_GameInputImpl != null)
		{
            // Checks whether the system pad specified by ulSystemPadId is connected:
			return sm_GameInputImpl.SystemPadIsActive(ulSystemPadId);
		}
		
		return false;
	}

    public static bool HasConnectedController()
    {
        if (sm_GameInputImpl != null)
        {
            return sm_GameInputImpl.HasConnectedControllerWithSignedInUser();
        }

        return false;
    }

    /// <summary>
    /// Converts a world aim direction into a yaw in degrees about the y axis, relative to the
    /// reference vector, in the 0 to 360 range of eulerAngles. Example: reference (0, 0, 1) and aim
    /// (1, 0, 0) give a 90 degree rotation about y, so 90 is passed on.
    /// </summary>
    public static void Input_SetCachedAimAngleWhenLockedOn(Vector3 v3AimDirectionInWorldSpace, Vector3 v3ReferenceVectorAtZeroRotation)
    {
        Quaternion rot = Quaternion.FromToRotation(v3ReferenceVectorAtZeroRotation, v3AimDirectionInWorldSpace);
        sm_GameInputImpl.Input_SetAimAngleWhilstLockedOn( rot.eulerAngles.y );
    }

    /// <summary>
    /// Gameplay axes report 0 when input is disabled, the game is paused or gameplay controls are
    /// off.
    /// </summary>
    public static float GetInput_AimAngle()
    {
        if (Enabled == false)
        {
            return 0.0f;
        }

        if (UtilsMenu.IsGamePaused() == true || GameplayControlsAreEnabled() == false)
        {
            return 0.0f;
        }

        return sm_GameInputImpl.GetInput_AimAngle();
    }

    public static bool PlayerIsActivelyAiming()
    {
        if (Enabled == false)
        {
            return false;
        }

        if (UtilsMenu.IsGamePaused() == true || GameplayControlsAreEnabled() == false)
        {
            return false;
        }

        return sm_GameInputImpl.PlayerIsActivelyAiming();
    }

    /// <summary>
    /// Unlike the hide query, showing the minimap is also allowed in the main menu while gameplay
    /// controls are off.
    /// </summary>
    public static bool GetInput_ShowMinimap()
    {
        if (Enabled == false || (GameplayControlsAreEnabled() == false && GameManager.IsInMainMenu() == false))
        {
            return false;
        }

        return sm_GameInputImpl.GetInput_ShowMinimap();
    }

    public static bool GetInput_HideMinimap()
    {
        if (Enabled == false || ((GameplayControlsAreEnabled() == false)))
        {
            return false;
        }

        return sm_GameInputImpl.GetInput_HideMinimap();
    }

    /// <summary>
    /// Gated on the user-pause flag rather than on the pause state, so the press can still be read
    /// while the game is already paused.
    /// </summary>
    public static bool GetInput_PauseGame()
    {
        if (Enabled == false || UserPauseIsEnabled() == false)
        {
            return false;
        }

        return sm_GameInputImpl.GetInput_PauseGame();
    }

    public static float GetInput_RotateCamera()
    {
        if (Enabled == false)
        {
            return 0.0f;
        }

        if (UtilsMenu.IsGamePaused() == true || GameplayControlsAreEnabled() == false)
        {
            return 0.0f;
        }

        return sm_GameInputImpl.GetInput_RotateCamera();
    }

    public static float GetInput_Zoom()
    {
        if (Enabled == false)
        {
            return 0.0f;
        }

        if (UtilsMenu.IsGamePaused() == true || GameplayControlsAreEnabled() == false)
        {
            return 0.0f;
        }

        return sm_GameInputImpl.GetInput_Zoom();
    }

    public static float GetInput_MoveRightLeft()
    {
        if (Enabled == false)
        {
            return 0.0f;
        }

        if (UtilsMenu.IsGamePaused() == true || GameplayControlsAreEnabled() == false)
        {
            return 0.0f;
        }

        return sm_GameInputImpl.GetInput_MoveRightLeft();
    }

    public static float GetInput_MoveUpDown()
    {
        if (Enabled == false)
        {
            return 0.0f;
        }

        if (UtilsMenu.IsGamePaused() == true || GameplayControlsAreEnabled() == false)
        {
            return 0.0f;
        }

        return sm_GameInputImpl.GetInput_MoveUpDown();
    }

    public static bool GetInput_SelectCharacter()
    {
        if ((Enabled == true) && (UtilsMenu.IsGamePaused() == false) && (GameplayControlsAreEnabled() == true))
        {
            return sm_GameInputImpl.GetInput_SelectCharacter();
        }

        return false;
    }

    /// <summary>
    /// Menu navigation is blocked while any dialog is open. The Dialog queries below read the same
    /// implementation buttons only while one is open, so each press goes to menus or to the dialog,
    /// never both.
    /// </summary>
    public static bool GetInput_MenuUp()
    {
        if ((Enabled == true) && (DialogModeIsActive() == false))
        {
            return sm_GameInputImpl.GetInput_MenuUp();
        }

        return false;
    }

    public static bool GetInput_MenuDown()
    {
        if ((Enabled == true) && (DialogModeIsActive() == false))
        {
            return sm_GameInputImpl.GetInput_MenuDown();
        }

        return false;
    }

    public static bool GetInput_MenuLeft()
    {
        if ((Enabled == true) && (DialogModeIsActive() == false))
        {
            return sm_GameInputImpl.GetInput_MenuLeft();
        }

        return false;
    }

    public static bool GetInput_MenuRight()
    {
        if ((Enabled == true) && (DialogModeIsActive() == false))
        {
            return sm_GameInputImpl.GetInput_MenuRight();
        }

        return false;
    }

    public static bool GetInput_MenuBack()
    {
        if ((Enabled == true) && (DialogModeIsActive() == false))
        {
            return sm_GameInputImpl.GetInput_MenuBack();
        }

        return false;
    }

    /// <summary>
    /// Scrolling and quit need only Enabled, so they also work while a dialog is open or the game
    /// is paused.
    /// </summary>
    public static bool GetInput_MenuScrollUp()
    {
        if (Enabled == true)
        {
            return sm_GameInputImpl.GetInput_MenuScrollUp();
        }

        return false;
    }

    public static bool GetInput_MenuScrollDown()
    {
        if (Enabled == true)
        {
            return sm_GameInputImpl.GetInput_MenuScrollDown();
        }
        
        return false;
    }

    public static bool GetInput_HelpMenu()
    {
        if ((Enabled == true) && (DialogModeIsActive() == false))
        {
            return sm_GameInputImpl.GetInput_HelpMenu();
        }

        return false;
    }

    public static bool GetInput_UserPicker()
    {
        if ((Enabled == true) && (DialogModeIsActive() == false))
        {
            return sm_GameInputImpl.GetInput_UserPicker();
        }

        return false;
    }

    public static bool GetInput_ShowOptions()
    {
        if ((Enabled == true) && (DialogModeIsActive() == false))
        {
            return sm_GameInputImpl.GetInput_ShowOptions();
        }

        return false;
    }

    /// <summary>
    /// Also blocked during a loading screen; GetInput_DialogNext has no loading check.
    /// </summary>
    public static bool GetInput_MenuNext()
    {
        if ((Enabled == true) && (LoadingScreen.IsCurrentlyLoading == false) && (DialogModeIsActive() == false))
        {
            return sm_GameInputImpl.GetInput_MenuNext();
        }

        return false;
    }

    public static bool GetInput_Quit()
    {
        if (Enabled == true)
        {
            return sm_GameInputImpl.GetInput_Quit();
        }

        return false;
    }

    public static bool GetInput_CallCop()
    {
        if ((Enabled == true) && (UtilsMenu.IsGamePaused() == false) && (GameplayControlsAreEnabled() == true))
        {
            return sm_GameInputImpl.GetInput_CallCop();
        }

        return false;
    }

    /// <summary>
    /// Reuses the implementation's menu-up button; see GetInput_MenuUp for how presses are split.
    /// </summary>
    public static bool GetInput_DialogUp()
    {
        if ((Enabled == true) && (DialogModeIsActive() == true))
        {
            return sm_GameInputImpl.GetInput_MenuUp();
        }

        return false;
    }

    public static bool GetInput_DialogDown()
    {
        if ((Enabled == true) && (DialogModeIsActive() == true))
        {
            return sm_GameInputImpl.GetInput_MenuDown();
        }

        return false;
    }

    public static bool GetInput_DialogLeft()
    {
        if ((Enabled == true) && (DialogModeIsActive() == true))
        {
            return sm_GameInputImpl.GetInput_MenuLeft();
        }

        return false;
    }

    public static bool GetInput_DialogRight()
    {
        if ((Enabled == true) && (DialogModeIsActive() == true))
        {
            return sm_GameInputImpl.GetInput_MenuRight();
        }

        return false;
    }

    public static bool GetInput_DialogBack()
    {
        if ((Enabled == true) && (DialogModeIsActive() == true))
        {
            return sm_GameInputImpl.GetInput_MenuBack();
        }

        return false;
    }

    public static bool GetInput_DialogNext()
    {
        if ((Enabled == true) && (DialogModeIsActive() == true))
        {
            return sm_GameInputImpl.GetInput_MenuNext();
        }

        return false;
    }

    /// <summary>
    /// Registering an already registered listener does nothing, so each listener receives each
    /// message once.
    /// </summary>
    public static void RegisterMenuListener(IMenuInputListener listener)
    {
        if (m_menuListeners.Contains(listener))
        {
            return;
        }

        m_menuListeners.Add(listener);
    }

    public static void UnRegisterMenuListener(IMenuInputListener listener)
    {
        if (!m_menuListeners.Contains(listener))
        {
            return;
        }

        m_menuListeners.Remove(listener);
    }

    public static void RegisterListener(IInputListener listener)
    {
        if (m_listeners.Contains(listener))
        {
            return;
        }

        m_listeners.Add(listener);
    }

    public static void UnRegisterListener(IInputListener listener)
    {
        if (!m_listeners.Contains(listener))
        {
            return;
        }

        m_listeners.Remove(listener);
    }

    /// <summary>
    /// Calls listeners in registration order; the count is re-read on each pass, so a listener
    /// added during dispatch is also called in the same pass.
    /// </summary>
    public static void SendMessage(Enums.InputMessageID ID, object parameter)
    {
        for (int i = 0; i < m_listeners.Count; ++i)
        {
            m_listeners[i].OnInputEvent(ID, parameter);
        }
    }

    /// <summary>
    /// Menu listeners form a separate list from gameplay listeners and receive only messages sent
    /// through this method.
    /// </summary>
    public static void SendMenuMessage(Enums.InputMenuMessageID ID, object parameter)
    {
        for (int i = 0; i < m_menuListeners.Count; ++i)
        {
            m_menuListeners[i].OnInputEvent(ID, parameter);
        }
    }

    public static void UserPauseEnable()
    {
        sm_bUserPauseIsAllowed = true;
    }

    public static void UserPauseDisable()
    {
        sm_bUserPauseIsAllowed = false;
    }

    public static bool UserPauseIsEnabled()
    {
        return sm_bUserPauseIsAllowed;
    }

    public static void GameplayControlsEnable()
    {
        sm_bGameplayControlsEnabled = true;
    }

    public static void GameplayControlsDisable()
    {
        sm_bGameplayControlsEnabled = false;
    }

    public static bool GameplayControlsAreEnabled()
    {
        return sm_bGameplayControlsEnabled;
    }

    /// <summary>
    /// Starts true and is checked in GetInput_Melee in addition to the usual gates.
    /// </summary>
    public static bool IsMeleeEnabled()
    {
        return m_meleeEnabled;
    }

    public static void SetMeleeEnabled(bool enabled)
    {
        m_meleeEnabled = enabled;
    }

    public static bool GetInput_LockOnTarget()
    {
        if (Enabled == true)
        {
            if (GameplayControlsAreEnabled() == false || GameManager.CurrentDifficultyMode == Enums.DifficultyModes.Nightmare) // nightmare mode uses free aim only
            {
                return false;
            }

            return sm_GameInputImpl.GetInput_LockOnTarget();
        }

        return false;
    }

    /// <summary>
    /// The implementation is static, so only the first GameInput survives scene loads; any later
    /// one destroys its own game object.
    /// </summary>
    private void Awake()
    {
        if (sm_GameInputImpl == null)
        {
            sm_GameInputImpl = new GameInputImpl_Standalone();
            DontDestroyOnLoad( this.gameObject );
        }
        else
        {
            Destroy( this.gameObject );
        }
    }

    /// <summary>
    /// The fire, melee and pickup queries are private and read only by UpdateCommon, which already
    /// returns while paused, so they do not check pause themselves.
    /// </summary>
    static private bool GetInput_FireUP()
    {
        if (Enabled == true && GameplayControlsAreEnabled() == true)
        {
            return sm_GameInputImpl.GetInput_FireUP();
        }

        return false;
    }

    static private bool GetInput_FireDown()
    {
        if (Enabled == true && GameplayControlsAreEnabled() == true)
        {
            return sm_GameInputImpl.GetInput_FireDown();
        }

        return false;
    }

    static private bool GetInput_Fire()
    {
        if (Enabled == true && GameplayControlsAreEnabled() == true)
        {
            return sm_GameInputImpl.GetInput_Fire();
        }

        return false;
    }

    static private bool GetInput_Melee()
    {
        if (Enabled == true && IsMeleeEnabled() == true && GameplayControlsAreEnabled()== true)
        {
            return sm_GameInputImpl.GetInput_Melee();
        }

        return false;
    }

    static private bool GetInput_Pickup()
    {
        if (Enabled == true && GameplayControlsAreEnabled() == true)
        {
            return sm_GameInputImpl.GetInput_Pickup();
        }

        return false;
    }

    /// <summary>
    /// Runs after Awake, so the implementation exists; it receives this component in Initialise.
    /// </summary>
    void Start()
    {
        Enabled = true;
        sm_GameInputImpl.Initialise(this);
        MousePosFrameDeltaToCancelLockOn = m_MousePosFrameDeltaToCancelLockOn;
        MinMousePosFrameDeltaConsideredMoving = m_MinMousePosFrameDeltaConsideredAsMoving;
    }

    /// <summary>
    /// The implementation is updated before UpdateCommon polls it in the same frame.
    /// </summary>
    void Update()
    {
        if (sm_GameInputImpl != null)
        {
			sm_GameInputImpl.Update();
        }

        UpdateCommon();
    }

    /// <summary>
    /// GUI.DrawTexture works only during OnGUI, so the cursor is drawn from here.
    /// </summary>
    private void OnGUI()
    {
        GameCursor.Draw();
    }

    bool IsOnHUDItem()
    {
        return sm_GameInputImpl.CursorIsOnHUDItem();
    }

    /// <summary>
    /// Checks fire in the order press, release, hold, so at most one fire message goes out per
    /// frame. A release returns early, which skips pickup, melee and lock-on for that frame.
    /// Release and hold messages are dropped while the cursor is over a HUD item, but the press
    /// message is not.
    /// </summary>
    void UpdateCommon()
    {
        if (UtilsMenu.IsGamePaused() == true)
        {
            return;
        }

        if (GetInput_FireDown())
        {
            SendMessage(Enums.InputMessageID.OnShotStart, null);
        }
        else if (GetInput_FireUP())
        {
            if (IsOnHUDItem() == false)
            {
                SendMessage(Enums.InputMessageID.ShotEnded, null);
            }
            return;
        }
        else if (GetInput_Fire())
        {
            if (IsOnHUDItem() == false)
            {
                SendMessage(Enums.InputMessageID.ConstantShoot, null);
            }
        }

        // Pickup, melee and lock-on are checked independently, so several messages can go out in
        // one frame.
        if (GetInput_Pickup())
        {
            SendMessage(Enums.InputMessageID.PickUp, null);
        }

        if (GetInput_Melee())
        {
            SendMessage(Enums.InputMessageID.MeleeAttack, null);
        }

        if (GetInput_LockOnTarget())
        {
            SendMessage(Enums.InputMessageID.LockOnToTarget, null);
        }
    }
}

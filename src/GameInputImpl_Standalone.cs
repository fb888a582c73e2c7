/*
 * Implements the standalone game input layer on top of Unity's Input class, answering each
 * gameplay and menu query by checking a keyboard or mouse binding first and then a controller
 * binding. The controller binding is chosen by the type stored for controller one: PS4 uses the
 * PS4 axis and button names, and every other type, including Unknown, falls through to the XBox
 * names. Initialise starts a coroutine that polls joystick names once a second to set those types,
 * and creates the AxisManager objects used for menu navigation and the XBox triggers. Update must
 * run each frame: it refreshes the axes of the active controller family and records the mouse
 * delta that the aiming queries read. Most state is static, so all instances share the controller
 * types, cached aim angle, mouse history and axis objects.
 */
using UnityEngine;
using System.Collections;

public class GameInputImpl_Standalone : IGameInputImpl
{
	/// <summary>
	/// Set by the CheckForControllers coroutine: it becomes true when joysticks first appear and
	/// false once the joystick list is empty again.
	/// </summary>
	private bool	m_connectedController = false;
	
    /// <summary>
    /// Menu axes for keyboard navigation; they are created lazily in Initialise and updated every
    /// frame whatever the controller type.
    /// </summary>
    private static AxisManager		m_menuVertical;                  // Menu Vertical Input
    private static AxisManager		m_menuHorizontal;                // Menu Horizontal Input

    /// <summary>
    /// Each menu direction is polled through three XBox axis names, and a hit on any one of them
    /// counts as a menu move.
    /// </summary>
    private static AxisManager		m_xboxVertical;                  // XBox Vertical Input
	private static AxisManager		m_xboxVertical2;                 // XBox Vertical2 Input
	private static AxisManager		m_xboxVertical3;                 // XBox Vertical3 Input
	private static AxisManager		m_xboxHorizontal;                // XBox Horizontal Input
    private static AxisManager		m_xboxHorizontal2;               // XBox Horizontal2 Input
    private static AxisManager		m_xboxHorizontal3;               // XBox Horizontal3 Input
    /// <summary>
    /// The XBox melee and fire inputs are read through AxisManager axes rather than buttons, so
    /// their press and release edges come from AxisManager.Update.
    /// </summary>
    private static AxisManager		m_xboxMelee;                     // XBox Melee Input
	private static AxisManager		m_xboxFire;                      // XBox Fire Input
	
    /// <summary>
    /// PS4 counterparts of the XBox menu axes; UpdateStandAlone only refreshes them while
    /// controller one is PS4.
    /// </summary>
    private static AxisManager		m_psVertical;                    // PS Vertical Input
	private static AxisManager		m_psVertical2;					 // PS Vertical2 Input
	private static AxisManager		m_psVertical3;					 // PS Vertical3 Input
	private static AxisManager		m_psHorizontal;                  // PS Horizontal Input
    private static AxisManager		m_psHorizontal2;                 // PS Horizontal2 Input
    private static AxisManager		m_psHorizontal3;                 // PS Horizontal3 Input

	public GameInputImpl_Standalone()
	{			
	}

	/// <summary>
	/// Last aim angle in degrees. It is kept while the aim stick rests inside the dead zone, and it
	/// can also be overwritten by Input_SetAimAngleWhilstLockedOn.
	/// </summary>
	private static float				m_aimAngle = 0.0f;

	/// <summary>
	/// Mouse position in screen pixels from the previous UpdateStandAlone call, and the difference
	/// from it; the aiming queries read only the delta.
	/// </summary>
	private static Vector3				m_v3LastMouseScreenPosition = Vector3.zero;
	private static Vector3				m_v3DeltaMouseScreenPosition = Vector3.zero;

	/// <summary>
	/// Both stay Unknown until the coroutine detects joysticks, and they are never reset to Unknown
	/// on disconnect.
	/// </summary>
	private static GameInput.ControllerType			m_controllerOne = GameInput.ControllerType.Unknown;
	private static GameInput.ControllerType			m_controllerTwo = GameInput.ControllerType.Unknown;

	/// <summary>
	/// Compares the raw pixel delta from the last Update against the threshold, unlike
	/// PlayerIsActivelyAiming, which first divides the delta by the screen resolution.
	/// </summary>
	public bool MouseIsBeingMoved()
	{
		// HACK: Don't want the player to jump off the target if they only moved the mouse a little.
		// If the mouse movement is very small then ignore it.

		if (m_v3DeltaMouseScreenPosition.magnitude > GameInput.MinMousePosFrameDeltaConsideredMoving)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The value stays cached until GetInput_AimAngle sees the aim stick leave the dead zone, at
	/// which point the stick's angle replaces it.
	/// </summary>
	public void Input_SetAimAngleWhilstLockedOn(float fAimAngle)
	{
		m_aimAngle = fAimAngle;
	}

	/// <summary>
	/// Returns true only when a controller is connected, the saved setting says a controller is not
	/// in use, and either aim axis is outside the dead zone. In other words, it reports stick input
	/// that arrives while the player has chosen the mouse.
	/// </summary>
	public static bool HasDisabledControllerAimInput()
	{
		if (GameInput.HasConnectedController() == false)
		{
			return false;
		}
				
		if (GameInput.HasConnectedController() == true && SaveLoad.IsUsingController() == true)
		{
			return false;
		}		
		
		float fPosX = 0.0f;
		float fPosY = 0.0f;

		// The axis inversion differs by family: PS4 negates the vertical aim axis, while XBox
		// negates the horizontal one.
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			fPosY = Input.GetAxis("PS4_AimVertical") * -1.0f;
			fPosX = Input.GetAxis("PS4_AimHorizontal");
		}
		else
		{
			fPosX = Input.GetAxis("XBOX_AimHorizontal") * -1.0f;
			fPosY = Input.GetAxis("XBOX_AimVertical");
		}
		
		if (AxisManager.IsInDeadZone(fPosX) == true && AxisManager.IsInDeadZone(fPosY) == true)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Mirror of HasDisabledControllerAimInput: it returns true only when a controller is
	/// connected, the saved setting says a controller is in use, and the mouse moved on either axis
	/// this frame. Any non-zero mouse axis counts, with no dead zone.
	/// </summary>
	public static bool HasDisabledMouseAimInput()
	{
		if (GameInput.HasConnectedController() == true && SaveLoad.IsUsingController() == false)
		{
			return false;
		}
	
		if (GameInput.HasConnectedController() == false)
		{
			return false;
		}
		
		if (Input.GetAxis("Mouse X") < 0.0f || Input.GetAxis("Mouse X") > 0.0f)
		{
			return true;
		}
		
		if (Input.GetAxis("Mouse Y") < 0.0f || Input.GetAxis("Mouse Y") > 0.0f)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Reads the aim stick of controller one and converts it to degrees through
	/// MovingJoystick.Axis2AngleDegrees. If the stick is inside the dead zone, the previously
	/// cached angle is returned instead.
	/// </summary>
	public float GetInput_AimAngle()
	{
		float fPosX = 0.0f;
		float fPosY = 0.0f;
		
		// Check the first controller on the list.
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			fPosY = Input.GetAxis("PS4_AimVertical") * -1.0f;
			fPosX = Input.GetAxis("PS4_AimHorizontal");
		}
		else
		{
			fPosX = Input.GetAxis("XBOX_AimHorizontal") * -1.0f;
			fPosY = Input.GetAxis("XBOX_AimVertical");
		}
		
		// Should the player have moved the joystick then update where the player is facing.
		if ((new Vector2(fPosX, fPosY)).magnitude > AxisManager.m_deadZone)
		{
			m_aimAngle = MovingJoystick.Axis2AngleDegrees(fPosX, fPosY);
		}
				
		// Return the cached angle.
		return m_aimAngle;
	}

	/// <summary>
	/// Returns true unless the active input is idle. With a controller in use, both aim axes must
	/// sit inside the dead zone for a false result. With the mouse, the frame delta must be below
	/// the lock-on cancel threshold for a false result.
	/// </summary>
	public bool PlayerIsActivelyAiming()
	{	
		if (GameInput.HasConnectedController() == true && SaveLoad.IsUsingController() == true)
		{
            // Check Aim axis of joysticks and triggers for PS4/XBox
			float fPosX = 0.0f;
			float fPosY = 0.0f;
			
			// Check the first controller on the list.
			
			if (m_controllerOne == GameInput.ControllerType.PS4)
			{
				fPosY = Input.GetAxis("PS4_AimVertical") * -1.0f;
				fPosX = Input.GetAxis("PS4_AimHorizontal");
			}
			else
			{
				fPosX = Input.GetAxis("XBOX_AimHorizontal") * -1.0f;
				fPosY = Input.GetAxis("XBOX_AimVertical");
			}
			
			if (AxisManager.IsInDeadZone(fPosX) == true && AxisManager.IsInDeadZone(fPosY) == true)
			{
				return false;
			}
		}
		else
		{         
            // HACK: Don't want the player to jump off the target if they only moved the mouse a little.
			// If the mouse movement is very small then ignore it.
			
			Vector3 v3DeltaMousePos = new Vector3(m_v3DeltaMouseScreenPosition.x / Screen.currentResolution.width, m_v3DeltaMouseScreenPosition.y / Screen.currentResolution.height, 0.0f);
			
			if (v3DeltaMousePos.magnitude < GameInput.MousePosFrameDeltaToCancelLockOn)
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Reports true for every frame the button is held, while GetInput_HideMinimap reports only the
	/// frame it is released. An Unknown controller matches neither branch, so only the generic
	/// "Minimap" button counts.
	/// </summary>
	public bool GetInput_ShowMinimap()
	{
		if (m_controllerOne == GameInput.ControllerType.XBoxOne || m_controllerOne == GameInput.ControllerType.XBox360)
		{
			if (Input.GetButton("XBOX_Minimap") == true)
			{
				return true;
			}
        }
		else if (m_controllerOne == GameInput.ControllerType.PS3 || m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButton("PS4_Minimap") == true)
			{
				return true;
			}
		}
		
		if (Input.GetButton("Minimap") == true)
		{
			return true;
		}
		
		return false;
	}

	public bool GetInput_HideMinimap()
	{
		if (m_controllerOne == GameInput.ControllerType.XBoxOne || m_controllerOne == GameInput.ControllerType.XBox360)
		{
			if (Input.GetButtonUp("XBOX_Minimap") == true)
			{
				return true;
			}
        }
		else if (m_controllerOne == GameInput.ControllerType.PS3 || m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButtonUp("PS4_Minimap") == true)
			{
				return true;
			}
		}
		
		if (Input.GetButtonUp("Minimap") == true)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Escape is tested on its release frame, and GetInput_Quit tests the same key, so a single
	/// Escape release satisfies both queries.
	/// </summary>
	public bool GetInput_PauseGame()
	{
		if (Input.GetKeyUp(KeyCode.Escape) == true)
		{
			return true;
		}
				
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButtonUp("PS4_Pause") == true)
			{
				return true;
			}
		}
		else
		{
			if (Input.GetButtonUp("XBOX_Pause") == true)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// The generic axis wins whenever it is non-zero. The controller axis is returned without any
	/// dead zone filtering.
	/// </summary>
	public float GetInput_RotateCamera()
	{
		float fAxis = Input.GetAxis("RotateCamera");
		
		if (fAxis != 0.0f)
		{
			return fAxis;
		}
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			fAxis = Input.GetAxis("PS4_RotateCamera");
			
			if (fAxis != 0.0f)
			{
				return fAxis;
			}
		}
		else
		{
			fAxis = Input.GetAxis("XBOX_RotateCamera");
			
			if (fAxis != 0.0f)
			{
				return fAxis;
			}
		}
		
		return 0.0f;
	}

	/// <summary>
	/// Negative values come from scrolling up or from the plus and equals keys, and positive values
	/// come from scrolling down or the minus keys. Keys give a fixed 0.1 on every frame they are
	/// held.
	/// </summary>
	public float GetInput_Zoom()
	{
		float fAxis = Input.GetAxis("Mouse ScrollWheel") * -1.0f;
				
		if (fAxis != 0.0f)
		{
			return fAxis;
		}
		
		if (Input.GetKey(KeyCode.KeypadPlus) == true || Input.GetKey(KeyCode.Plus) == true || Input.GetKey(KeyCode.Equals) == true ||
			(Input.GetKey(KeyCode.LeftShift) == true && Input.GetKey(KeyCode.Equals) == true) ||
			(Input.GetKey(KeyCode.RightShift) == true && Input.GetKey(KeyCode.Equals) == true))
		{
			return -0.1f;
		}
		else if (Input.GetKey(KeyCode.KeypadMinus) == true || Input.GetKey(KeyCode.Minus) == true)
		{
			return +0.1f;
		}
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			fAxis = Input.GetAxis("PS4_CameraZoom");
			
			if (AxisManager.IsInDeadZone(fAxis) == true)
			{
				return 0.0f;
			}
		}
		else
		{
			fAxis = Input.GetAxis("XBOX_CameraZoom");
			
			if (AxisManager.IsInDeadZone(fAxis) == true)
			{
				return 0.0f;
			}
		}
		
		// Controller zoom is scaled down, so a full deflection of 1.0 becomes 0.15 and matches the
		// order of the key step.
		return fAxis * 0.15f;
	}

	/// <summary>
	/// Keyboard movement takes priority. Controller movement is zeroed inside the dead zone and
	/// otherwise passed through unscaled.
	/// </summary>
	public float GetInput_MoveRightLeft()
	{
		float fAxis = Input.GetAxis("Horizontal_Move");
		
		if (fAxis != 0.0f)
		{
			return fAxis;
		}

		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			fAxis = Input.GetAxis("PS4_Horizontal_Move");
		}
		else
		{
			fAxis = Input.GetAxis("XBOX_Horizontal_Move");
		}
		
		if (AxisManager.IsInDeadZone(fAxis) == true)
		{
			return 0.0f;
		}
		
		return fAxis;
	}

	public float GetInput_MoveUpDown()
	{
		float fAxis = Input.GetAxis("Vertical_Move");
		
		if (fAxis != 0.0f)
		{
			return fAxis;
		}
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			fAxis = Input.GetAxis("PS4_Vertical_Move");
			
			if (AxisManager.IsInDeadZone(fAxis))
			{
				return 0.0f;
			}
			
			// Only the PS4 vertical movement axis is negated, and only after the dead zone check,
			// so that both families report up with the same sign.
			fAxis *= -1.0f;
		}
		else
		{
			fAxis = Input.GetAxis("XBOX_Vertical_Move");
			
			if (AxisManager.IsInDeadZone(fAxis))
			{
				return 0.0f;
			}
		}
		
		return fAxis;		
	}
	
	public bool GetInput_SelectCharacter()
	{
		if (Input.GetButtonUp("ChangeCop") == true)
		{
			return true;
		}
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButtonUp("PS4_ChangeCop") == true)
			{
				return true;
			}
		}
		else
		{
			if (Input.GetButtonUp("XBOX_ChangeCop") == true)
			{
				return true;
			}
		}
		
		return false;
	}

    /// <summary>
    /// The keyboard menu axis fires on IsPositiveUp while the controller axes fire on their Down
    /// edge. For PS4, the third vertical axis uses the negative direction for down, which is the
    /// reverse of the other two; GetInput_MenuUp mirrors this.
    /// </summary>
    public bool GetInput_MenuDown()
    {
		if (m_menuVertical.IsPositiveUp() == true)
        {
            return true;
        }

        if(m_controllerOne == GameInput.ControllerType.PS4)
        {
			if (m_psVertical.IsPositiveDown() == true)
			{
				return true;
			}
			
			if (m_psVertical2.IsPositiveDown() == true)
			{
				return true;
			}
			
			if (m_psVertical3.IsNegativeDown() == true)
			{
				return true;
			}
        }
        else
        {
			if (m_xboxVertical.IsPositiveDown() == true)
			{
				return true;
			}
			
			if (m_xboxVertical2.IsPositiveDown() == true)
			{
				return true;
			}
			
			if (m_xboxVertical3.IsPositiveDown() == true)
			{
				return true;
			}
        }

        return false;
    }

    /// <summary>
    /// Mirror of GetInput_MenuDown with the directions swapped.
    /// </summary>
    public bool GetInput_MenuUp()
    {
        if (m_menuVertical.IsNegativeUp() == true)
        {
            return true;
        }

		if (m_controllerOne == GameInput.ControllerType.PS4)
        {
			if (m_psVertical.IsNegativeDown() == true)
			{
				return true;
			}
			
			if (m_psVertical2.IsNegativeDown() == true)
			{
				return true;
			}
			
			if (m_psVertical3.IsPositiveDown() == true)
			{
				return true;
			}
        }
        else
        {
			if (m_xboxVertical.IsNegativeDown() == true)
			{
				return true;
			}
			
			if (m_xboxVertical2.IsNegativeDown() == true)
			{
				return true;
			}
			
			if (m_xboxVertical3.IsNegativeDown() == true)
			{
				return true;
			}
        }

        return false;
    }

    /// <summary>
    /// Left maps to the negative direction on every horizontal axis, and GetInput_MenuRight uses
    /// the positive direction.
    /// </summary>
    public bool GetInput_MenuLeft()
    {
        if (m_menuHorizontal.IsNegativeUp() == true)
        {
            return true;
        }

        if (m_controllerOne == GameInput.ControllerType.PS4)
        {
			if (m_psHorizontal.IsNegativeDown() == true)
			{
				return true;
			}
			
			if (m_psHorizontal2.IsNegativeDown() == true)
			{
				return true;
			}
			
			if (m_psHorizontal3.IsNegativeDown() == true)
			{
				return true;
			}
        }
        else
        {
			if (m_xboxHorizontal.IsNegativeDown() == true)
			{
				return true;
			}
			
			if (m_xboxHorizontal2.IsNegativeDown() == true)
			{
				return true;
			}
			
			if (m_xboxHorizontal3.IsNegativeDown() == true)
			{
				return true;
			}
        }

        return false;
    }

    public bool GetInput_MenuRight()
    {
        if (m_menuHorizontal.IsPositiveUp() == true)
        {
            return true;
        }

        if (m_controllerOne == GameInput.ControllerType.PS4)
        {
			if (m_psHorizontal.IsPositiveDown() == true)
			{
				return true;
			}
			
			if (m_psHorizontal2.IsPositiveDown() == true)
			{
				return true;
			}
			
			if (m_psHorizontal3.IsPositiveDown() == true)
			{
				return true;
			}
        }
        else
        {
			if (m_xboxHorizontal.IsPositiveDown() == true)
			{
				return true;
			}
			
			if (m_xboxHorizontal2.IsPositiveDown() == true)
			{
				return true;
			}
			
			if (m_xboxHorizontal3.IsPositiveDown() == true)
			{
				return true;
			}
        }

        return false;
    }
	
	/// <summary>
	/// Both this and GetInput_MenuNext act on the release frame of the generic menu button or of
	/// the controller-specific button.
	/// </summary>
	public bool GetInput_MenuBack()
	{
		if (Input.GetButtonUp("Menu_Back") == true)
		{
			return true; 		
		}
		
	    if (m_controllerOne == GameInput.ControllerType.PS4)
		{			
			if (Input.GetButtonUp("PS4_Back") == true)
			{
				return true; 	
			}
		}
		else
		{
			if (Input.GetButtonUp("XBOX_Back") == true)
			{
				return true; 	
			}
		}
		
		return false;
	}
	
	public bool GetInput_MenuNext()
	{
		if (Input.GetButtonUp("Menu_Select") == true)
		{
			return true; 		
		}
		
	    if (m_controllerOne == GameInput.ControllerType.PS4)
		{			
			if (Input.GetButtonUp("PS4_Select") == true)
			{
				return true; 	
			}
		}
		else
		{
			if (Input.GetButtonUp("XBOX_Select") == true)
			{
				return true; 	
			}
		}
		
		return false;
	}

	public bool GetInput_Quit()
	{
		if (Input.GetKeyUp(KeyCode.Escape) == true)
		{
			return true; 		
		}
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{			
			if (Input.GetButtonUp("PS4_Quit") == true)
			{
				return true; 	
			}
		}
		else
		{
			if (Input.GetButtonUp("XBOX_Quit") == true)
			{
				return true; 	
			}
		}
		
		return false;
	}

    /// <summary>
    /// The keyboard and PS4 paths use the button release. The XBox path uses the release of the
    /// trigger axis in its negative direction, and is skipped if Initialise has not created that
    /// axis yet.
    /// </summary>
    public bool GetInput_FireUP()
    {
		if (Input.GetButtonUp("Fire") == true)
		{
			return true;
		}

        if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButtonUp("PS4_Fire") == true)
			{
				return true;
			}
		}
        else
        {
            if (m_xboxFire != null && m_xboxFire.IsNegativeUp() == true)
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// Press-frame counterpart of GetInput_FireUP, using the same bindings.
	/// </summary>
	public bool GetInput_FireDown()
	{
		if (Input.GetButtonDown("Fire") == true)
		{
			return true;
		}
		
    	if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButtonDown("PS4_Fire") == true)
			{
				return true;
			}
		}
        else
        {
            if (m_xboxFire != null && m_xboxFire.IsNegativeDown() == true)
            {
                return true;
            }
        }
		
		return false;
	}
	
	/// <summary>
	/// Held-state counterpart of GetInput_FireUP, true on every frame the fire input is held down.
	/// </summary>
	public bool GetInput_Fire()
	{
		if (Input.GetButton("Fire") == true)
		{
			return true;
		}
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButton("PS4_Fire") == true)
			{
				return true;
			}
		}
        else
        {
            if (m_xboxFire != null && m_xboxFire.IsNegative() == true)
            {
                return true;
            }
        }
		
		return false;
	}
	
	/// <summary>
	/// The generic and PS4 buttons count on release, while the XBox melee trigger counts on the
	/// frame its axis is pushed in the positive direction.
	/// </summary>
	public bool GetInput_Melee()
	{
		if (Input.GetButtonUp("MeleeAttack") == true)
		{
			return true;
		}
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButtonUp("PS4_Melee") == true)
			{
				return true;
			}
		}
		else
        {
			if (m_xboxMelee != null && m_xboxMelee.IsPositiveDown() == true)
			{
				return true;
			}
        }
		
		return false;
	}

	public bool GetInput_CallCop()
	{
        if (Input.GetButtonUp("Call_Cop") == true)
        {
            return true;
        }

		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButtonUp("PS4_CallCop") == true)
			{
				return true;
			}
		}
		else
		{
			if (Input.GetButtonUp("XBOX_Call_Cop") == true)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool GetInput_Pickup()
	{
		if (Input.GetButtonUp("Pickup") == true)
		{
			return true;
        }
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButtonUp("PS4_Pickup") == true)
			{
				return true;
			}
		}
		else
		{
			if (Input.GetButtonUp("XBOX_Pickup") == true)
			{
				return true;
			}
		}
		
		return false;
	}

	public bool GetInput_LockOnTarget()
	{		
		if (Input.GetButtonUp("LockOnTarget") == true)
		{
			return true;
		}
		
		if (m_controllerOne == GameInput.ControllerType.PS4)
		{
			if (Input.GetButtonUp("PS4_LockOnTarget") == true)
			{
				return true;
			}
		}
		else
		{
			if (Input.GetButtonUp("XBOX_LockOnTarget") == true)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// These three queries have no standalone binding and always report false.
	/// </summary>
	public bool GetInput_HelpMenu()
	{
		return false;
	}

	public bool GetInput_UserPicker()
	{
		return false;
	}
	
	public bool GetInput_ShowOptions()
	{
		return false;
	}
	
	/// <summary>
	/// Reflects only the coroutine's connected flag; nothing checks for signed-in users here.
	/// </summary>
	public bool HasConnectedControllerWithSignedInUser()
    {
		return m_connectedController;
	}
	
	public GameInput.ControllerType GetTypeOfControllerOne()
	{		
		return m_controllerOne;
	}
	
	public GameInput.ControllerType GetTypeOfControllerTwo()
	{		
		return m_controllerTwo;
	}

    /// <summary>
    /// The coroutine runs on the parent MonoBehaviour, so it stops if that component is destroyed
    /// or its GameObject is deactivated. Its first pass runs immediately, before the axes below are
    /// created.
    /// </summary>
    public void Initialise(GameInput cmpParentGameInput)
    {
		cmpParentGameInput.StartCoroutine(CheckForControllers());

        InitialiseStandaloneAxis();

		InitialiseXBox360Controller();
		
        InitialisePS4Controller();
    }
     
	/// <summary>
	/// The AxisManager edge queries and the mouse delta read the state this step stores, so queries
	/// made before the first call see stale or default values.
	/// </summary>
	public void Update()
    {
        UpdateStandAlone();
	}

	/// <summary>
	/// True only on the frame the left mouse button is released over a collider on the GUI layer. A
	/// ray is cast from the GUI camera through the cursor, and the layer of the nearest hit is
	/// checked.
	/// </summary>
	public bool CursorIsOnHUDItem()
	{
		if (Input.GetMouseButtonUp(0) == false)
		{
			return false;
		}
		
		Camera cmpGUICamera = UtilsCamera.FindCamera(UtilsCamera.CameraType.Gui);
		
		if (cmpGUICamera == null)
		{
			return false;
		}
		
		// Find where the cursor is and send ray at location.		
		Ray rRay = cmpGUICamera.ScreenPointToRay(Input.mousePosition);
	
		RaycastHit rHit;
		
		if (Physics.Raycast(rRay, out rHit) == false || rHit.collider == null)
		{
			return false;
		}
		
		// Check which layer was actually hit, the cursor needs to be over the HUD layer not any other GUI object.
		if (rHit.collider.gameObject.layer != UtilsCamera.m_guiLayer)
		{
			return false;
		}
				
		return true;
	}
	
	/// <summary>
	/// Standalone play is treated as a single pad that is always active: pad queries report true
	/// and any system id maps to pad 1.
	/// </summary>
	public bool AtLeastOnePadIsActive()
	{
		return true;
    }

	public uint GetMaxSupportedPads()
	{
		return 1;
	}
	
    public bool PadIsActive(uint uPadId)
    {
		return true;
    }

	public bool SystemPadIsActive(ulong ulSystemPadID)
	{
		return true;
	}
	
	public uint GetPadIdWithSystemId(ulong ulSystemPadId)
	{
		return 1;
	}

	public bool GetInput_MenuScrollUp()
    {
        return false;
    }

    public bool GetInput_MenuScrollDown()
    {
        return false;
    }

	/// <summary>
	/// Polls Input.GetJoystickNames forever, once a second. Detection runs only on the change from
	/// no joysticks to some; while the flag is set, the list is only watched for becoming empty.
	/// </summary>
	private IEnumerator CheckForControllers()
	{
		while(true)
		{
			string[] controllers = Input.GetJoystickNames();
			
			if(m_connectedController == false && controllers.Length > 0)
			{
				m_connectedController = true;
				
				// Loop through the controllers.
				int count = 0;
				while(count < controllers.Length)
				{					
					string controllerName = controllers[count];
					
					GameInput.ControllerType controllerType = GameInput.ControllerType.Unknown;
					
					string controllerLowerCase = controllerName.ToLower();

					// Names are matched case-insensitively by substring. For example, "Controller
					// (Xbox One For Windows)" contains "xbox" and is treated as XBox360, "Wireless
					// Controller" is treated as PS4, and anything unmatched defaults to XBox360.
					if (controllerLowerCase.Contains("xbox") ||
					    controllerLowerCase.Contains("360") ||
                        controllerLowerCase.Contains("microsoft"))
                    {
                        // XBox controllers on PC tend to have the manufacturer as the name so this should be generalised.
                        controllerType = GameInput.ControllerType.XBox360;
                    }
                    else if (controllerLowerCase.Contains("wireless controller") ||
                            controllerLowerCase.Contains("playstation"))
                    {
                        controllerType = GameInput.ControllerType.PS4;
                    }
                    else
                    {
                        // Can't really differentiate so just default to XBox
                        controllerType = GameInput.ControllerType.XBox360;
                    }
                    
					// Assign controller
					if (m_controllerOne == GameInput.ControllerType.Unknown)
					{            
						m_controllerOne = controllerType;
					}
					else if (m_controllerTwo == GameInput.ControllerType.Unknown)
					{
						m_controllerTwo = controllerType;
					}
					
					// The log shows a one-based joystick index, so the first entry prints as 1.
					Debug.Log(string.Format("CONTROLLER CONNECTED [{0}] {1} [Type: {2}]", count+1, controllerName, controllerType));
					
					count++;
				}
			}
			else if(m_connectedController == true && controllers.Length == 0)
			{
				m_connectedController = false;
				Debug.Log("Disconnected");
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
	
    /// <summary>
    /// Each axis is created only when its static field is null, so a second instance reuses the
    /// objects created by the first.
    /// </summary>
    private void InitialiseStandaloneAxis()
    {
        if (m_menuVertical == null)
        {
            m_menuVertical = new AxisManager("Menu_Vertical");
        }

        if (m_menuHorizontal == null)
        {
            m_menuHorizontal = new AxisManager("Menu_Horizontal");
        }
    }

	private void InitialiseXBox360Controller()
	{
        if (m_xboxHorizontal == null)
        {
            m_xboxHorizontal = new AxisManager("XBOX_MenuHorizontal");
        }

		if (m_xboxHorizontal2 == null)
        {
            m_xboxHorizontal2 = new AxisManager("XBOX_MenuHorizontal2");
        }

		if (m_xboxHorizontal3 == null)
        {
            m_xboxHorizontal3 = new AxisManager("XBOX_MenuHorizontal3");
        }
		
		if (m_xboxVertical == null)
        {
            m_xboxVertical = new AxisManager("XBOX_MenuVertical");
        }
		
		if (m_xboxVertical2 == null)
        {
            m_xboxVertical2 = new AxisManager("XBOX_MenuVertical2");
        }
		
		if (m_xboxVertical3 == null)
        {
            m_xboxVertical3 = new AxisManager("XBOX_MenuVertical3");
        }
		
		if (m_xboxMelee == null)
        {
            m_xboxMelee = new AxisManager("XBOX_TriggerMelee");
        }

        if (m_xboxFire == null)
        {
            m_xboxFire = new AxisManager("XBOX_TriggerFire");
        }
	}
	
	private void InitialisePS4Controller()
	{
		if (m_psHorizontal == null)
        {
            m_psHorizontal = new AxisManager("PS4_MenuHorizontal");
        }

		if (m_psHorizontal2 == null)
        {
            m_psHorizontal2 = new AxisManager("PS4_MenuHorizontal2");
        }

		if (m_psHorizontal3 == null)
        {
            m_psHorizontal3 = new AxisManager("PS4_MenuHorizontal3");
        }
		
		if (m_psVertical == null)
        {
            m_psVertical = new AxisManager("PS4_MenuVertical");
        }
		
		if (m_psVertical2 == null)
        {
            m_psVertical2 = new AxisManager("PS4_MenuVertical2");
        }
		
		if (m_psVertical3 == null)
        {
            m_psVertical3 = new AxisManager("PS4_MenuVertical3");
        }
	}	
	
    /// <summary>
    /// Only the axis family matching controller one is refreshed; the other family's edge state
    /// goes stale. The menu queries read only the matching family, so the stale state is never
    /// consulted.
    /// </summary>
    private void UpdateStandAlone()
    {
        // Menu Cursor
        if (m_menuVertical != null)
        {
            m_menuVertical.Update();
        }

        if (m_menuHorizontal != null)
        {
            m_menuHorizontal.Update();
        }
		
        // PS Buttons
        if (m_controllerOne == GameInput.ControllerType.PS4)
        {         
            if (m_psHorizontal != null)
            {
                m_psHorizontal.Update();
            }
			
            if (m_psHorizontal2 != null)
            {
                m_psHorizontal2.Update();
            }
			
            if (m_psHorizontal3 != null)
            {
                m_psHorizontal3.Update();
            }
			
            if (m_psVertical != null)
            {
                m_psVertical.Update();
            }
			
            if (m_psVertical2 != null)
            {
                m_psVertical2.Update();
            }
			
            if (m_psVertical3!= null)
            {
                m_psVertical3.Update();
            }
        }
        else // Default to XBox 360
        {
			if (m_xboxVertical != null)
            {
				m_xboxVertical.Update();
			}
			
			if (m_xboxVertical2 != null)
            {
				m_xboxVertical2.Update();
			}
			
			if (m_xboxVertical3 != null)
            {
				m_xboxVertical3.Update();
			}
			
			if (m_xboxHorizontal != null)
            {
				m_xboxHorizontal.Update();
			}
			
			if (m_xboxHorizontal2 != null)
            {
				m_xboxHorizontal2.Update();
			}
			
			if (m_xboxHorizontal3 != null)
            {
				m_xboxHorizontal3.Update();
			}

            if (m_xboxFire != null)
            {
                m_xboxFire.Update();
            }
			
			if (m_xboxMelee != null)
            {
				m_xboxMelee.Update();
			}
        }

		// The delta must be computed before the last position is overwritten. On the first call
		// the last position is zero, so a cursor at (800, 450) gives a delta of about 918 pixels
		// and counts as movement.
		m_v3DeltaMouseScreenPosition = Input.mousePosition - m_v3LastMouseScreenPosition;

		// Update the last mouse position.
		m_v3LastMouseScreenPosition = Input.mousePosition;
	}
}

/*
 * Xbox icon set that maps game actions to Xbox buttons through a dictionary filled by Initialise,
 * and maps buttons to inspector-assigned materials through a switch, so only the action map
 * depends on Initialise. GetMaterialForAction handles None and RotateCamera before the map.
 * Otherwise it passes the button as an int to the public GetMaterial, which casts it back and
 * picks the matching field.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class XBoxIcons : ScriptableObject, IPlatformIcons
{
	/// <summary>
	/// Values are positions in this order, so GetMaterial(0) means A and GetMaterial(7) means RB;
	/// here X comes before Y, although the fields list Y first.
	/// </summary>
	public enum XboxInput
	{
		A, B, X, Y, DPad, LB, LT, RB, RT, Left_Stick, Right_Stick, Menu, Windows, Xbox
	}

	public Material m_buttonA;
	public Material m_buttonB;
	public Material m_buttonY;
	public Material m_buttonX;

	public Material m_buttonLB;
	public Material m_buttonLT;
	public Material m_buttonRB;
	public Material m_buttonRT;

	public Material m_buttonMenu;
	public Material m_buttonWindows;

	public Material m_dPad;
	public Material m_leftStick;
	public Material m_rightStick;

	public Material m_xbox;

	/// <summary>
	/// Returned directly for RotateCamera, which has no action map entry.
	/// </summary>
	public Material m_buttonBumpers;

    /// <summary>
    /// Unity does not serialize this Dictionary, so it stays empty until Initialise fills it.
    /// </summary>
    public Dictionary<UtilsInput.Action, XboxInput> m_actionMap = new Dictionary<UtilsInput.Action, XboxInput>();

    public void Initialise()
    {
        // Cleared first because Add throws on a key already present, so Initialise can run again
        // without throwing.
        m_actionMap.Clear();
        // Shared buttons: Pickup and MenuBack use B, CallCop and MenuConfirm use A, Pause and Quit
        // use Menu, and Move and Minimap use the left stick.
        m_actionMap.Add(UtilsInput.Action.Pickup, XboxInput.B);
        m_actionMap.Add(UtilsInput.Action.CallCop, XboxInput.A);
        m_actionMap.Add(UtilsInput.Action.ChangeCop, XboxInput.Y);
        m_actionMap.Add(UtilsInput.Action.LockOnTarget, XboxInput.X);
        m_actionMap.Add(UtilsInput.Action.RotateCameraLeft, XboxInput.LB);
        m_actionMap.Add(UtilsInput.Action.Melee, XboxInput.LT);
        m_actionMap.Add(UtilsInput.Action.RotateCameraRight, XboxInput.RB);
        m_actionMap.Add(UtilsInput.Action.Fire, XboxInput.RT);
        m_actionMap.Add(UtilsInput.Action.Move, XboxInput.Left_Stick);
        m_actionMap.Add(UtilsInput.Action.Pause, XboxInput.Menu);
        m_actionMap.Add(UtilsInput.Action.Quit, XboxInput.Menu);
        m_actionMap.Add(UtilsInput.Action.MenuBack, XboxInput.B);
        m_actionMap.Add(UtilsInput.Action.MenuConfirm, XboxInput.A);
        m_actionMap.Add(UtilsInput.Action.Zoom, XboxInput.DPad);
        m_actionMap.Add(UtilsInput.Action.Minimap, XboxInput.Left_Stick);
    }

    /// <summary>
    /// Before Initialise, every action except RotateCamera returns null.
    /// </summary>
    public Material GetMaterialForAction(UtilsInput.Action actionID)
    {
        if (actionID == UtilsInput.Action.None)
        {
            return null;
        }

        if (actionID == UtilsInput.Action.RotateCamera)
        {
            return m_buttonBumpers;
        }

        if (!m_actionMap.ContainsKey(actionID))
        {
            return null;
        }
        // Fire maps to RT, is passed as 8 and is switched back to RT, which returns m_buttonRT.
        return GetMaterial((int)m_actionMap[actionID]);
    }

    public Material GetMaterial(int iconID)
    {
        // Casts back to XboxInput; an int outside the enum reaches the default case and returns
        // null.
        return GetMaterial((XboxInput)iconID);
    }

    /// <summary>
    /// Windows, Right_Stick and Xbox have materials here although no action maps to them.
    /// </summary>
    private Material GetMaterial(XboxInput input)
    {
        switch (input)
        {
            case XboxInput.A:
            {
                return m_buttonA;
            }
            case XboxInput.B:
            {
                return m_buttonB;
            }
            case XboxInput.Y:
            {
                return m_buttonY;
            }
            case XboxInput.X:
            {
                return m_buttonX;
            }
            case XboxInput.LB:
            {
                return m_buttonLB;
            }
            case XboxInput.LT:
            {
                return m_buttonLT;
            }
            case XboxInput.RB:
            {
                return m_buttonRB;
            }
            case XboxInput.RT:
            {
                return m_buttonRT;
            }
            case XboxInput.Menu:
            {
                return m_buttonMenu;
            }
            case XboxInput.Windows:
            {
                return m_buttonWindows;
            }
            case XboxInput.DPad:
            {
                return m_dPad;
            }
            case XboxInput.Left_Stick:
            {
                return m_leftStick;
            }
            case XboxInput.Right_Stick:
            {
                return m_rightStick;
            }
            case XboxInput.Xbox:
            {
                return m_xbox;
            }
            default:
            {
                break;
            }
        }
        return null;
    }
}

/*
 * PlayStation icon set that maps game actions to PS4 buttons and buttons to inspector-assigned
 * materials. Initialise must run before any lookup: both dictionaries start empty, and Unity does
 * not serialize Dictionary fields. GetMaterialForAction then goes from action to button to
 * material, and answers RotateCamera directly with m_buttonBumpers.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlaystationIcons : ScriptableObject, IPlatformIcons
{
    /// <summary>
    /// GetMaterial takes the button as an int, so these values are positions in this order: Square
    /// is 0, L1 is 5 and Playstation is 14. Reordering them changes which material each id returns.
    /// </summary>
    public enum PS4Input
    {
        Square, Circle, Cross, Triangle, DPad, L1, L2, R1, R2, Left_Stick, Right_Stick, Share, Options, TouchPad, Playstation
    }

    public Material m_buttonSquare;
    public Material m_buttonCircle;
    public Material m_buttonCross;
    public Material m_buttonTriangle;

    public Material m_buttonL1;
    public Material m_buttonL2;
    public Material m_buttonR1;
    public Material m_buttonR2;

    public Material m_buttonOptions;
    public Material m_buttonShare;

    public Material m_dPad;
    public Material m_leftStick;
    public Material m_rightStick;

    public Material m_touchPad;
    public Material m_playstation;

    /// <summary>
    /// Returned only for RotateCamera, which has no entry in the action map.
    /// </summary>
    public Material m_buttonBumpers;

    /// <summary>
    /// Filled by Initialise from the fields above; an unassigned field is stored as a null
    /// material.
    /// </summary>
    public Dictionary<PS4Input, Material> m_materialMap = new Dictionary<PS4Input, Material>();
    public Dictionary<UtilsInput.Action, PS4Input> m_actionMap = new Dictionary<UtilsInput.Action, PS4Input>();

    public void Initialise()
    {
        // Both maps are cleared first because Add throws on an existing key; that lets Initialise
        // run more than once.
        m_materialMap.Clear();
        m_materialMap.Add(PS4Input.Square,  m_buttonSquare);
        m_materialMap.Add(PS4Input.Circle,  m_buttonCircle);
        m_materialMap.Add(PS4Input.Cross,  m_buttonCross);
        m_materialMap.Add(PS4Input.Triangle, m_buttonTriangle);

        m_materialMap.Add(PS4Input.L1, m_buttonL1);
        m_materialMap.Add(PS4Input.L2, m_buttonL2);
        m_materialMap.Add(PS4Input.R1, m_buttonR1);
        m_materialMap.Add(PS4Input.R2, m_buttonR2);

        m_materialMap.Add(PS4Input.Options, m_buttonOptions);
        m_materialMap.Add(PS4Input.Share, m_buttonShare);

        m_materialMap.Add(PS4Input.DPad, m_dPad);
        m_materialMap.Add(PS4Input.Left_Stick, m_leftStick);
        m_materialMap.Add(PS4Input.Right_Stick, m_rightStick);

        m_materialMap.Add(PS4Input.TouchPad, m_touchPad);
        m_materialMap.Add(PS4Input.Playstation, m_playstation);

        m_actionMap.Clear();
        // Several actions share a button: Pickup and MenuBack use Circle, LockOnTarget and
        // MenuConfirm use Square, Pause and Quit use TouchPad, and Move and Minimap use the left
        // stick. Each action can appear only once as a key.
        m_actionMap.Add(UtilsInput.Action.Pickup, PS4Input.Circle);
        m_actionMap.Add(UtilsInput.Action.CallCop, PS4Input.Cross);
        m_actionMap.Add(UtilsInput.Action.ChangeCop, PS4Input.Triangle);
        m_actionMap.Add(UtilsInput.Action.LockOnTarget, PS4Input.Square);
        m_actionMap.Add(UtilsInput.Action.RotateCameraLeft, PS4Input.L1);
        m_actionMap.Add(UtilsInput.Action.Melee, PS4Input.L2);
        m_actionMap.Add(UtilsInput.Action.RotateCameraRight, PS4Input.R1);
        m_actionMap.Add(UtilsInput.Action.Fire, PS4Input.R2);
        m_actionMap.Add(UtilsInput.Action.Move, PS4Input.Left_Stick);
        m_actionMap.Add(UtilsInput.Action.Pause, PS4Input.TouchPad);
        m_actionMap.Add(UtilsInput.Action.Quit, PS4Input.TouchPad);
        m_actionMap.Add(UtilsInput.Action.MenuBack, PS4Input.Circle);
        m_actionMap.Add(UtilsInput.Action.MenuConfirm, PS4Input.Square);
        m_actionMap.Add(UtilsInput.Action.Zoom, PS4Input.DPad);
        m_actionMap.Add(UtilsInput.Action.Minimap, PS4Input.Left_Stick);
    }

    /// <summary>
    /// None and any other unmapped action return null through the map check.
    /// </summary>
    public Material GetMaterialForAction(UtilsInput.Action actionID)
    {
        if (actionID == UtilsInput.Action.RotateCamera)
        {
            return m_buttonBumpers;
        }

        if (!m_actionMap.ContainsKey(actionID))
        {
            return null;
        }

        // The button goes through an int and back: Fire → R2 → 8 → R2 → m_buttonR2.
        return GetMaterial((int)m_actionMap[actionID]);
    }

    /// <summary>
    /// Ids outside the enum or absent from the map return null.
    /// </summary>
    public Material GetMaterial(int iconID)
    {
        PS4Input input = (PS4Input)iconID;

        if (!m_materialMap.ContainsKey(input))
        {
            return null;
        }

        return m_materialMap[input];
    }
}

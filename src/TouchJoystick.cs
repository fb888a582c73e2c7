/*
 * Joystick component that adds nothing to TouchJoystickBase.
 */
using UnityEngine;
 
public class TouchJoystick : TouchJoystickBase
{
}

// Stands in for the EasyTouch touch-gesture plugin's MovingJoystick (its axis-to-angle helper).
using System;

/// <summary>
/// An on-screen joystick; only its axis-to-angle conversion is used.
/// </summary>
public class MovingJoystick
{
    /// <summary>
    /// The heading of the stick position (x right, y up) in degrees, clockwise from straight up:
    /// (0, 1) is 0, (1, 0) is 90, (-1, 0) is -90, (0, -1) is 180. It is the yaw that turns the
    /// forward axis toward the stick.
    /// </summary>
    public static float Axis2AngleDegrees(float x, float y)
    {
        return (float)(Math.Atan2(x, y) * 180.0 / Math.PI);
    }
}

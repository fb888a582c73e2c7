// Stands in for the EasyTouch touch-gesture plugin's EasyTouch class (its touch-start event only).
/// <summary>
/// Raises touch gestures to whoever subscribed. A standalone build has no touch screen: the host (a
/// test, a touch reader) reports a touch through RaiseTouchStart.
/// </summary>
public class EasyTouch
{
    /// <summary>
    /// The handler of a touch that starts.
    /// </summary>
    public delegate void TouchStartHandler(Gesture gesture);

    /// <summary>
    /// Raised when a finger touches the screen.
    /// </summary>
    public static event TouchStartHandler On_TouchStart;

    /// <summary>
    /// Reports a finger touching the screen: raises On_TouchStart with the gesture.
    /// </summary>
    public static void RaiseTouchStart(Gesture gesture)
    {
        TouchStartHandler handler = On_TouchStart;
        if (handler != null)
        {
            handler(gesture);
        }
    }
}

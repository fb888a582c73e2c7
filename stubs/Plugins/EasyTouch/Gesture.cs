// Stands in for the EasyTouch touch-gesture plugin's Gesture.
/// <summary>
/// The touch a gesture event is about; the game reads none of its details.
/// </summary>
public class Gesture
{
}

/// <summary>
/// TouchItem subclass that adds no members.
/// </summary>
public class TouchGameButton : TouchItem
{
}

/// <summary>
/// Marks a component as an item that touch input can hit; it has no members.
/// </summary>
public interface ITouch
{
}

/// <summary>
/// Receives the menu messages that GameInput.SendMenuMessage sends to every registered menu
/// listener.
/// </summary>
public interface IMenuInputListener
{
    /// <summary>
    /// Called once per menu message, in registration order.
    /// </summary>
    void OnInputEvent(Enums.InputMenuMessageID ID, object parameter);
}

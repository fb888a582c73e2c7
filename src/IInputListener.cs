/// <summary>
/// Receives the gameplay messages that GameInput.SendMessage sends to every registered listener.
/// </summary>
public interface IInputListener
{
    /// <summary>
    /// Called once per gameplay message, in registration order.
    /// </summary>
    void OnInputEvent(Enums.InputMessageID ID, object parameter);
}

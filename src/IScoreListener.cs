/// <summary>
/// Receives the score events that StatsManager.SendScoreMessage sends to every registered
/// listener.
/// </summary>
public interface IScoreListener
{
    /// <summary>
    /// Called once per score event; the parameter is the boxed int score of the event.
    /// </summary>
    void OnScoreEvent(Enums.ScoreType ID, object parameter);
}

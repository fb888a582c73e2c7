using UnityEngine;

/// <summary>
/// The log of the game's progress messages; they go to the console log.
/// </summary>
public static class OnScreenLog
{
    /// <summary>
    /// Logs the message.
    /// </summary>
    public static void Add(string message)
    {
        Debug.Log(message);
    }
}

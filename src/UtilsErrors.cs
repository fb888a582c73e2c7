using UnityEngine;

/// <summary>
/// Class containing helpers for raising standard errors
/// </summary>
public static class UtilsErrors
{
    /// <summary>
    /// Shared sentinel for "no index"; it is negative so it never matches a real list position.
    /// </summary>
    public static readonly int InvalidIndex = -1;

    /// <summary>
    /// Output a standard null reference exception
    /// </summary>
    public static void ThrowNullRefException(string scriptName, string objectName, string parentObjectName)
    {
        string message = string.Format("{0} script is missing reference to {1} - [{2}]", scriptName, objectName, parentObjectName);
        // This method always throws, so code after a call never runs.
        throw (new UnityEngine.UnassignedReferenceException(message));
    }

    
    /// <summary>
    /// Output a standard error
    /// </summary>
    public static void ThrowError(string scriptName, string errorMessage, string parentObjectName)
    {
        string message = string.Format("{0} {1} - [{2}]", scriptName, errorMessage, parentObjectName);
        throw (new UnityEngine.UnityException(message));
    }
    
}

// Stands in for the engine's UnityEngine.UnityException (the engine's general error).
using System;

namespace UnityEngine
{
    /// <summary>An error raised by the engine.</summary>
    public class UnityException : SystemException
    {
        /// <summary>An engine error with the message.</summary>
        public UnityException(string message) : base(message)
        {
        }
    }
}

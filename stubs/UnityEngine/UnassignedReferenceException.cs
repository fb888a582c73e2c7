// Stands in for the engine's UnityEngine.UnassignedReferenceException (a script's Inspector reference was never set).
using System;

namespace UnityEngine
{
    /// <summary>Raised when a script uses a reference that was never assigned.</summary>
    public class UnassignedReferenceException : SystemException
    {
        /// <summary>An unassigned-reference error with the message.</summary>
        public UnassignedReferenceException(string message) : base(message)
        {
        }
    }
}

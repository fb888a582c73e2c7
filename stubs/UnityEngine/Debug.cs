// Stands in for the engine's UnityEngine.Debug (log to the console; debug lines are not drawn).
using System;

namespace UnityEngine
{
    /// <summary>Logging to the console, with a level prefix; lines also go to EngineHost's log.</summary>
    public static class Debug
    {
        /// <summary>True: this is a development build.</summary>
        public static bool isDebugBuild
        {
            get { return true; }
        }

        /// <summary>Logs a message.</summary>
        public static void Log(object message)
        {
            EngineHost.WriteLog("[Log] " + message);
        }

        /// <summary>Logs a message about an object.</summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        /// <summary>Logs a warning.</summary>
        public static void LogWarning(object message)
        {
            EngineHost.WriteLog("[Warning] " + message);
        }

        /// <summary>Logs a warning about an object.</summary>
        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        /// <summary>Logs an error.</summary>
        public static void LogError(object message)
        {
            EngineHost.WriteLog("[Error] " + message);
        }

        /// <summary>Logs an error about an object.</summary>
        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        /// <summary>Logs an exception with its stack.</summary>
        public static void LogException(Exception exception)
        {
            EngineHost.WriteLog("[Exception] " + exception);
        }

        /// <summary>Logs an exception about an object.</summary>
        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        /// <summary>A debug line; nothing is drawn here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
            EngineHost.CountDebugLine();
        }

        /// <summary>A debug ray; nothing is drawn here.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
            EngineHost.CountDebugLine();
        }

        /// <summary>Pauses the editor; logged here.</summary>
        public static void Break()
        {
            EngineHost.WriteLog("[Log] Debug.Break");
        }
    }
}

using System;
using UnityEngine;

namespace TDWInput
{
    /// <summary>
    /// Writes to the player log through UnityEngine.Debug, prefixed with the caller's type name.
    /// </summary>
    public static class SendLogMessages
    {
        public static void Log(string message, Type caller)
        {
            Debug.Log(caller.Name + ": " + message);
        }

        public static void LogWarning(string message, Type caller)
        {
            Debug.LogWarning(caller.Name + ": " + message);
        }

        public static void LogError(string message, Type caller)
        {
            Debug.LogError(caller.Name + ": " + message);
        }
    }
}

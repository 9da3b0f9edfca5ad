using UnityEngine;

namespace Multiverse.Tools
{
    /// <summary>
    /// The tools' log, written through Unity's Debug.
    /// </summary>
    public static class Log
    {
        public static void Info(string message)
        {
            Debug.Log(message);
        }

        public static void Error(string message)
        {
            Debug.LogError(message);
        }
    }
}

// Stand-in for Unity: Application. The game runs as in the editor: dataPath is the folder that holds Resources/.
using System;
using System.IO;

namespace UnityEngine {
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40 }

    public static class Application {
        static string s_dataPath;
        public static string dataPath {
            get { return s_dataPath ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); }
            set { s_dataPath = value; }
        }
        /// <summary>
        /// The platform is fixed to WindowsEditor on any machine, where Unity reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
        public static bool isEditor { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { Engine.QuitRequested = true; }
    }
}

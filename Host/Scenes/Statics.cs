// The game's statics that outlive a scene load, set back for a fresh world (Scenes.Reset).
using Multiverse.Tools;

namespace Host {
    public static partial class Scenes {
        static partial void ResetStatics() {
            // GameEntry's registry of tool components (the debugger registers itself in Awake).
            GameEntry.Shutdown(ShutdownType.None);
        }
    }
}

// ResetStatics: sets back the statics that outlive scene loads, as a new run of the program has them:
// the game's own (one line each) and the Host's prefab caches. Add yours here.
using Multiverse.LORLEDOR;
using Multiverse.Tools;

namespace Host {
    public static partial class Scenes {
        static partial void ResetStatics() {
            LoadResources.s_isCloneCamera = false;
            LoadResources.s_isCloneCanvas = false;
            Globe.nextSceneName = null;
            // GameEntry's registry of tool components (the debugger registers itself in Awake).
            GameEntry.Shutdown(ShutdownType.None);

            CameraPrefab.Forget();
            CanvasPrefab.Forget();
            PlayerPrefab.Forget();
            LobbyPrefab.Forget();
            MapNodes.Forget();
            MapObjects.Forget();
            Npcs.Forget();
            EditorUI.Forget();
        }
    }
}

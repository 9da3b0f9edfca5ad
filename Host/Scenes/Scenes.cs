// The scene builders: each creates the objects that the game's scene of that name would hold and sets
// their serialized fields, as Unity loads them. The order is the build order (build index): Start_Scene
// is 0, which GameEntry's restart loads. Each builder lives in its own file of this folder.
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        static bool s_registered;

        public static void RegisterAll() {
            if (s_registered) return;
            s_registered = true;
            Engine.RegisterScene("Start_Scene", () => StartScene());
            Engine.RegisterScene("Lobby_Scene", () => LobbyScene());
            Engine.RegisterScene("Loading_Scene", () => LoadingScene());
            Engine.RegisterScene("Main_Scene", () => MainScene());
            Engine.RegisterScene("MapEditor_Scene", () => MapEditorScene());
            Engine.RegisterScene("Test_Scene", () => TestScene());
        }

        /// <summary>An empty world, as at the program's start: no objects, and the game's statics that
        /// outlive scene loads set back (the tests start from here).</summary>
        public static void Reset() {
            Engine.Reset();
            ResetStatics();
        }

        static partial void StartScene();
        static partial void LobbyScene();
        static partial void LoadingScene();
        static partial void MainScene();
        static partial void MapEditorScene();
        static partial void TestScene();
        static partial void ResetStatics();
    }
}

// Lobby_Scene: the same bootstrap as Start_Scene; UIController.Start pushes LobbyUI when the game
// starts here (no code loads this scene: it is a first scene only).
namespace Host {
    public static partial class Scenes {
        static partial void LobbyScene() {
            Bootstrap();
        }
    }
}

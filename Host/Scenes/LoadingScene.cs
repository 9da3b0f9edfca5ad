// Loading_Scene: loaded by Map.EnterScene, which then pushes LoadingUI (AsyncLoadScene) onto the
// persistent canvas; the panel loads Globe.nextSceneName. It holds the bootstrap too, so that it can be
// the first scene (then UIController.Start pushes LoadingUI itself).
namespace Host {
    public static partial class Scenes {
        static partial void LoadingScene() {
            Bootstrap();
        }
    }
}

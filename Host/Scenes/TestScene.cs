// Test_Scene: the developers' generation test. TestSceneMain.Awake asks MapManagement for a village
// built from the village generator config's own values (Host/Prefabs/Level.cs TestLevel), with no scene
// setting and no task. The scene holds the bootstrap (camera, canvas: UIManager, the background view)
// and the level's managers, as Main_Scene does; TestSceneMain is built last, after their Awake.
using Multiverse.LORLEDOR;

namespace Host {
    public static partial class Scenes {
        static partial void TestScene() {
            Bootstrap();
            Level.Create();
            Build.Object<TestSceneMain>("TestSceneMain");
            LeaveOffPlayerInfo();   // started directly, as Main_Scene
        }
    }
}

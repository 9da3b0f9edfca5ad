// Start_Scene (build index 0): the title over the lobby. Like every menu scene it holds the bootstrap:
// "Main" (frame rate, orientation), "LoadResources" (instantiates the persistent camera and canvas
// once a run), and an "EventSystem". UIController.Start pushes StartUI here; CharacterManager.Start
// brings in the persistent lobby with the character preview (Host/Prefabs/Lobby.cs).
// "StartGameArea/StartGameKiosk": the kiosk that opens the world map (StartGame, an IInteract, with a
// trigger box within the player's reach from the spawn point). StartGame.StartLevel parks its parent
// far away; the scene builds it anew each time the run comes back here.
// "Debugger" (Host/Prefabs/Debugger.cs): here, in the scene that GameEntry's restart loads, so that a
// restart builds it anew and its Awake registers it again.
using Multiverse.LORLEDOR;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host {
    public static partial class Scenes {
        static partial void StartScene() {
            Bootstrap();
            GameObject area = Build.Object("StartGameArea");
            area.transform.position = LobbyPrefab.VampirePosition + new Vector3(0, 0, 1.2f);
            StartGame startGame = Build.Object<StartGame>("StartGameKiosk", area.transform);
            SpriteRenderer sign = startGame.GetComponent<SpriteRenderer>();
            sign.sprite = new Sprite("StartGame");
            Build.Set(startGame, "m_spriteRenderer", sign);
            startGame.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            DebuggerUI.Create(null);
        }

        /// <summary>The objects each scene that may be the first one holds: Main, LoadResources with the
        /// camera and canvas prefabs, and the EventSystem that delivers the taps.</summary>
        internal static void Bootstrap() {
            Build.Object<Main>("Main");
            LoadResources load = Build.Object<LoadResources>("LoadResources");
            var list = (System.Collections.Generic.List<GameObject>)Build.Get(load, "m_list");
            list.Add(CameraPrefab.Prefab());
            list.Add(CanvasPrefab.Prefab());
            Build.Object<EventSystem>("EventSystem");
        }
    }
}

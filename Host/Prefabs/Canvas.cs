// The persistent canvas prefab (LoadResources.m_list[1]) and the panel prefabs of its UIController.
//
// "Canvas": Canvas (screen space overlay) + CanvasScaler (scale with a 960 x 640 reference, which
// DynamicAdjustUI matches to width or height) + GraphicRaycaster + DynamicAdjustUI, and the game's
// UIController (UIObjectDict: one prefab asset a panel, see Panels()), UIManager and HUDManager.
// Its children:
//   Controller    UIController.m_controller: the play HUD, hidden in the menu scenes: the player's
//                 controls and information (Host/Prefabs/Hud.cs), the inventories (Inventory.cs) and the stage goal.
//   RestartUI, Text, OptionsGroup, TaskButton/TaskPlane (TaskList.cs)   UIManager's other fields.
//   CharacterManager   the lobby's character choice: Character holds "Lobby" and "Vampire" (Lobby.cs,
//                 Player.cs); persistent with the canvas, as it instantiates the persistent Lobby once.
//   Managers      Managers.Create (Host/Prefabs/Managers.cs).
// UIController instantiates each panel under the canvas the first time it is pushed, renamed to its key.
//
// Getting the live canvas: UIController.Instance.transform (or UIManager.Instance.canvas).
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static class CanvasPrefab {
        static GameObject s_prefab;

        /// <summary>The prefab asset, built once per world (Scenes.ResetStatics forgets it).</summary>
        public static GameObject Prefab() {
            if (s_prefab == null) s_prefab = Engine.BuildAsset(Make);
            return s_prefab;
        }

        internal static void Forget() { s_prefab = null; }

        static GameObject Make() {
            var go = new GameObject("Canvas", typeof(RectTransform));
            Transform t = go.transform;
            Canvas canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            CanvasScaler scaler = go.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(960, 640);
            go.AddComponent<GraphicRaycaster>();
            go.AddComponent<DynamicAdjustUI>();

            UIController uic = go.AddComponent<UIController>();
            UIManager uim = go.AddComponent<UIManager>();
            HUDManager hud = go.AddComponent<HUDManager>();
            Host.Build.Set(hud, "m_canvasTransform", t);
            uim.canvas = canvas;

            GameObject controller = Host.Build.Rect("Controller", t, 960, 640).gameObject;
            Stretch(controller);
            uic.m_controller = controller.transform;
            Hud(controller.transform, uim);

            uim.m_restartUI = Host.Build.Text("RestartUI", t, "你死了", 400, 80).transform;
            uim.m_text = Host.Build.Text("Text", t, "", 600, 60);
            Host.Build.Set(uim, "m_optionsGroup", Host.Build.Rect("OptionsGroup", t, 300, 300));
            TaskList.Create(t, uim);

            CharacterManager characters = Host.Build.Object<CharacterManager>("CharacterManager", t);
            Host.Build.Dict(characters.Character, new Dictionary<string, GameObject> {
                { "Lobby", LobbyPrefab.Prefab() },
                { "Vampire", PlayerPrefab.Prefab() },
            });

            Managers.Create(t);

            Host.Build.Dict(uic.UIObjectDict, Panels());
            return go;
        }

        static void Stretch(GameObject go) {
            var rt = (RectTransform)go.transform;
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;
        }

        // ---------------- the panels (UIController.UIObjectDict) ----------------
        static Dictionary<string, GameObject> Panels() {
            return new Dictionary<string, GameObject> {
                { "StartUI", Panel<StartUI>("StartUI", StartPanel) },
                { "OptionUI", Panel<OptionUI>("OptionUI", OptionPanel) },
                { "LobbyUI", Panel<LobbyUI>("LobbyUI", LobbyPanel) },
                { "IntroductionUI", Panel<IntroductionUI>("IntroductionUI", IntroductionPanel) },
                { "LoadingUI", Panel<AsyncLoadScene>("LoadingUI", LoadingPanel) },
                { "SettlementUI", Panel<SettlementUI>("SettlementUI", SettlementPanel) },
                { "BigmapUI", Panel<BigmapController>("BigmapUI", BigmapPanel) },
                { "MapUI", Panel<MapUI>("MapUI", MapPanel.Create) },
            };
        }

        /// <summary>A full-screen panel prefab with its UIBase; fill adds the contents.</summary>
        static GameObject Panel<T>(string name, System.Action<GameObject> fill) where T : UIBase {
            return Engine.BuildAsset(() => {
                GameObject go = Host.Build.Rect(name, null, 960, 640).gameObject;
                Stretch(go);
                go.AddComponent<T>();
                fill(go);
                return go;
            });
        }

        static void StartPanel(GameObject go) {
            StartUI ui = go.GetComponent<StartUI>();
            Text startText = Host.Build.Text("StartText", go.transform, "点击屏幕开始", 960, 640);
            Button unfold = startText.gameObject.AddComponent<Button>();
            unfold.targetGraphic = startText;
            unfold.onClick.AddPersistentListener(ui.ShowButtonGroup);
            RectTransform group = Host.Build.Rect("ButtonGroup", go.transform, 300, 300);
            Host.Build.Button("StartGame", group, ui.StartGame);
            Host.Build.Button("Option", group, ui.ToOptionUI);
            Host.Build.Button("Fold", group, ui.HideButtonGroup);
            Host.Build.Set(ui, "m_buttonGroup", group);
            Host.Build.Set(ui, "m_startText", startText);
        }

        static void OptionPanel(GameObject go) {
            Host.Build.Text("OptionTitle", go.transform, "选项");
            Host.Build.Button("OptionBack", go.transform, go.GetComponent<OptionUI>().BackToStartUI);
        }

        static void LobbyPanel(GameObject go) {
            Host.Build.Button("LobbyBack", go.transform, go.GetComponent<LobbyUI>().BackToStartScene);
        }

        static void IntroductionPanel(GameObject go) {
            IntroductionUI ui = go.GetComponent<IntroductionUI>();
            Host.Build.Text("IntroductionText", go.transform, "Vampire");
            Host.Build.Button("CompleteSelect", go.transform, ui.CompletecSelect);
            Host.Build.Button("BackToLobby", go.transform, ui.BackToLobby);
        }

        static void LoadingPanel(GameObject go) {
            AsyncLoadScene ui = go.GetComponent<AsyncLoadScene>();
            Host.Build.Set(ui, "m_loadingSlider", Host.Build.Image("LoadingBar", go.transform, "LoadingBar", 600, 20));
            Host.Build.Set(ui, "m_loadingText", Host.Build.Text("LoadingText", go.transform, "0%"));
        }

        static void SettlementPanel(GameObject go) {
            SettlementUI ui = go.GetComponent<SettlementUI>();
            Host.Build.Set(ui, "m_settlementText", Host.Build.Text("SettlementText", go.transform, "", 600, 300));
            Host.Build.Set(ui, "m_nextLevelButton", Host.Build.Button("NextLevel", go.transform, ui.JumpToNextLevel));
            Host.Build.Set(ui, "m_backButton", Host.Build.Button("BackToTown", go.transform, ui.BackToStartScene));
            Host.Build.Set(ui, "m_resurgenceButton", Host.Build.Button("Resurgence", go.transform, ui.DoResurgence));
        }

        static void BigmapPanel(GameObject go) {
            Camera camera = Host.Build.Object<Camera>("BigmapCamera", go.transform);
            camera.orthographic = true;
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            camera.transform.position = new Vector3(0, CameraPrefab.Height, 0);
            go.GetComponent<BigmapController>().m_bigmapCamera = camera;
            Button close = Host.Build.Button("CloseBigmap", go.transform, null, 90, 50);
            close.onClick.AddPersistentListener<string>(close.gameObject.SendMessageUpwards, "PopUIPanel");   // the canvas's UIController
        }

        // ---------------- the HUD ----------------
        /// <summary>The play HUD under the controller: the player's controls and information (Hud.cs), the
        /// inventories and the stage goal.</summary>
        static void Hud(Transform controller, UIManager uim) {
            Host.Hud.Create(controller, uim);
            Canvas canvas = controller.GetComponentInParent<Canvas>();
            Inventory.Create(controller, uim, canvas);

            // The stage goal (reset by SettlementUI.BackToStartScene, set up by Main_SceneAwake).
            TargetController target = Host.Build.Rect("TargetPanel", controller, 300, 100).gameObject.AddComponent<TargetController>();
            Host.Build.Set(target, "m_targetTips", Host.Build.Text("TargetTips", target.transform));
            Host.Build.Set(target, "m_returnShipButtom", Host.Build.Button("ReturnShip", target.transform, target.OnClick_ReturnShip).gameObject);
            GameObject energy = Host.Build.Image("EnergyCollection", target.transform).gameObject;
            Host.Build.Set(target, "m_energyCollection", energy);
            Host.Build.Set(target, "m_currentEnergy", Host.Build.Image("CurrentEnergy", energy.transform).transform);
            Host.Build.Set(target, "m_taskButton", Host.Build.Button("TargetTaskButton", target.transform, uim.ShowTaskPlane).transform);
        }
    }
}

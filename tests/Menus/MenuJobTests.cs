/*
 * Walks the menu flow: the start screen's button group, the lobby character choice, the kiosk that
 * opens the map, the loading scene, and the settlement panel after a death or a cleared level.
 * Each test loads a scene or starts a run, sends taps, touches and frame counts through Run.Type,
 * and checks the panel on top of UIController's stack and objects looked up by name. Several tests
 * call EnterScene, PushUIPanel or DispatchEvent directly, standing in for a map node, an elevator
 * or an NPC's death. Every test except the last ends by asserting Run.Exceptions() is empty.
 */
using System.Collections;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace LORLEDOR.Tests.Menus {
    public class MenuJobTests : World {
        /// <summary>
        /// Null when no panel is on the stack, as after LobbyBack or a finished load.
        /// </summary>
        static UIBase Top { get { return UIController.Instance.PeekUIPanel(); } }
        /// <summary>
        /// Returns null rather than throwing when the name isn't found, so a missing object fails
        /// the later assertion with a null reference.
        /// </summary>
        static GameObject Find(string name) { return Host.Show.Find(name)?.gameObject; }

        [Fact]
        public void J16_StartScreenUnfoldsOpensOptionsAndFolds() {
            Engine.LoadScene("Start_Scene");
            Run.Type("frames 3");
            Assert.IsType<StartUI>(Top);
            Assert.False(CameraBehaviour.Instance.enabled);
            Transform group = Find("ButtonGroup").transform;
            // The group starts folded at y scale 0; StartText unfolds it to 1 over 15 frames, and
            // Fold returns it to 0.
            Assert.Equal(0f, group.localScale.y);

            Run.Type("tap StartText", "frames 15");
            Assert.Equal(1f, group.localScale.y);
            Assert.False(Find("StartText").activeSelf);
            Run.Type("tap Option");
            Assert.IsType<OptionUI>(Top);
            Run.Type("tap OptionBack");
            Assert.IsType<StartUI>(Top);
            Assert.False(Find("OptionUI").activeSelf);
            Run.Type("tap Fold", "frames 15");
            Assert.Equal(0f, group.localScale.y);
            Assert.True(Find("StartText").activeSelf);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J17_TouchingTheLobbyCharacterChoosesIt() {
            Engine.LoadScene("Lobby_Scene");
            Run.Type("frames 3", "tap LobbyBack");
            Assert.Null(Top);
            Vector3 preview = Find("Character_Vampire").transform.position;
            // The touch is given in screen pixels, so the preview's world position goes through
            // the main camera; the character is chosen where it is drawn, not through a UI button.
            Vector3 screen = Camera.main.WorldToScreenPoint(preview);
            Run.Type("touch " + screen.x + " " + screen.y, "frames 30");
            Assert.IsType<IntroductionUI>(Top);
            // The third argument is decimal precision: choosing zooms the camera to about 3, and
            // completing the choice brings it back to about 5.
            Assert.Equal(3f, Camera.main.orthographicSize, 1);

            Run.Type("tap CompleteSelect", "frames 40");
            Transform player = UIManager.Instance.m_player;
            Assert.Equal(preview, player.position);
            Assert.False(Find("Character_Vampire").activeSelf);
            Assert.Same(player, CameraBehaviour.Instance.m_target);
            Assert.True(CameraBehaviour.Instance.enabled);
            Assert.Equal(5f, Camera.main.orthographicSize, 1);
            Assert.Null(Top);
            Assert.True(UIController.Instance.m_controller.gameObject.activeSelf);
            // The new player's equipped weapon is the Punch found among its own children.
            Assert.Same(player.GetComponentInChildren<Obj_Punch>(), UIManager.Instance.m_weaponInventory.m_weapon);
            Assert.Equal(RoleState.Idle, player.GetComponent<PlayerController>().CurrRoleFSMMgr.CurrRoleStateEnum);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J18_TheStartGameKioskOpensTheMap() {
            Run.StartRun();
            Assert.True(Find("PickButton").activeSelf);
            Run.Type("tap PickButton", "frames 2");
            Assert.True(Find("MapUI").activeInHierarchy);
            Assert.NotNull(Map.Instance);
            Assert.False(Find("PickButton").activeSelf);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J19_LoadingScreenLoadsTheNextSceneWithItsBar() {
            Run.StartRun();
            Run.Type("tap PickButton", "frames 2");
            Map.Instance.EnterScene(SceneType.Village);   // as PresentNode does once a node is entered
            Run.Type("frames 1");
            // One frame after EnterScene, Loading_Scene is already active with AsyncLoadScene on
            // top; twenty more frames bring Main_Scene with the bar at scale 1 and the text at
            // 100%.
            Assert.Equal("Loading_Scene", SceneManager.GetActiveScene().name);
            Assert.IsType<AsyncLoadScene>(Top);
            Run.Type("frames 20");
            Assert.Equal("Main_Scene", SceneManager.GetActiveScene().name);
            Assert.Equal("100%", Find("LoadingText").GetComponent<Text>().text);
            Assert.Equal(1f, Find("LoadingBar").transform.localScale.x);
            Assert.False(Find("LoadingUI").activeSelf);
            Assert.Null(Top);
            Assert.Equal("Main_BGM", AudioManager.Instance.m_audioSource.clip.name);
            Assert.NotNull(UIManager.Instance.m_player);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J20_SettlementAfterDeathResurrectsAndAfterAClearedLevelGoesOn() {
            PlayerController pc = Run.StartRun();
            pc.DoDamageToSelf(100, Vector2.down);   // as an enemy's WeaponAttack does
            Assert.Equal(RoleState.Die, pc.CurrRoleFSMMgr.CurrRoleStateEnum);
            Assert.True(Find("RestartUI").activeSelf);
            Run.Type("frames 185");
            Assert.IsType<SettlementUI>(Top);
            // Both sides of the bar read 100 because in the first level the level total and the
            // run total are the same.
            Assert.Contains("承受伤害：100 | 100", Find("SettlementText").GetComponent<Text>().text);
            Assert.True(Find("Resurgence").activeSelf);
            Assert.False(Find("NextLevel").activeSelf);

            Run.Type("tap Resurgence", "frames 2");
            Assert.Equal(100, pc.CurrentHp);
            Assert.Equal(RoleState.Idle, pc.CurrRoleFSMMgr.CurrRoleStateEnum);
            Assert.Null(Top);

            // The second argument chooses the panel's case: true shows Resurgence, as after a
            // death, and false shows NextLevel.
            UIController.Instance.PushUIPanel("SettlementUI", false);   // as Obj_Elevator does
            Assert.True(Find("NextLevel").activeSelf);
            Assert.False(Find("Resurgence").activeSelf);
            Run.Type("tap NextLevel", "frames 2");
            Assert.Null(Top);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void SettlementCountsKillsAndKeepsTheRunTotalsAcrossLevels() {
            Run.StartRun();
            Run.Type("tap PickButton", "frames 2");
            // One kill is dispatched before the loop; each push of the death panel shows it as 1
            // for the level and 1 for the run, so Resurgence doesn't count it again.
            EventManager.Instance.DispatchEvent("KillNPC", null);   // as Obj_Base_NPC does on death
            for (int i = 0; i < 2; i++) {   // two deaths in one level, Resurgence between
                UIController.Instance.PushUIPanel("SettlementUI", true);
                Assert.Contains("杀敌数：  1 | 1", Find("SettlementText").GetComponent<Text>().text);
                Run.Type("tap Resurgence", "frames 2");
            }

            Map.Instance.EnterScene(SceneType.Village);   // the level left without the panel, as ReturnShip does
            Run.Type("frames 20");
            EventManager.Instance.DispatchEvent("KillNPC", null);
            UIController.Instance.PushUIPanel("SettlementUI", false);
            SettlementManager.Instance.InitLevel("ss");   // as Obj_Elevator does
            // The kill in the new level reads 1 for the level and 2 for the run: the level count
            // restarted with the scene while the run total kept the first level's kill.
            Assert.Contains("杀敌数：  1 | 2", Find("SettlementText").GetComponent<Text>().text);
            Run.Type("tap NextLevel", "frames 2");

            Map.Instance.EnterScene(SceneType.Village);
            Run.Type("frames 20");
            EventManager.Instance.DispatchEvent("KillNPC", null);
            UIController.Instance.PushUIPanel("SettlementUI", false);
            // A third level reads 1 | 3, with the level count starting again and the run total
            // still adding.
            Assert.Contains("杀敌数：  1 | 3", Find("SettlementText").GetComponent<Text>().text);
        }
    }
}

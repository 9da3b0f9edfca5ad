// Main_Scene: a level. Main_SceneAwake (built last, so its Awake runs after the managers' own Awake,
// MapManagement's included) generates the level for Map.Instance.currentSceneType: generated or a custom
// level. The scene holds the bootstrap (LoadResources with the camera and canvas prefabs,
// whose static flags keep the persistent ones of a run) and the level's managers (Host/Prefabs/Level.cs).
// Coming from the world map (Loading_Scene loads it), the run brings the player (CharacterManager.
// GeneratePlayer in Start_Scene, DontDestroyOnLoad) and the Map with the entered node's scene type.
// Started directly, nothing brings either, and the game has no other way to make them: Main_SceneAwake
// reads Map.Instance unconditionally, so the scene then holds a bare "Map" (currentSceneType keeps its
// default, Village); and there is no player: GeneratePlayer (the lobby's StartGame or CompletecSelect)
// is the only thing that makes one and hands it to UIManager, and RandomGerneratePosition.RandomLocatePlayer
// skips the placement when UIManager.m_player is null (its serialized Player field is never read).
// So a level started directly leaves off the HUD's PlayerAndBossInfo (inactive), whose Start reads the player.
using System;
using Multiverse.LORLEDOR.Core;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host {
    public static partial class Scenes {
        static partial void MainScene() {
            if (Map.Instance == null) Build.Object<Map>("Map");
            Bootstrap();
            Level.Create();
            Build.Object<Main_SceneAwake>("Main_SceneAwake");
            LeaveOffPlayerInfo();
        }

        /// <summary>Once the scene is loaded (the canvas made), a HUD with no player leaves off its PlayerAndBossInfo.</summary>
        internal static void LeaveOffPlayerInfo() {
            Action<Scene, LoadSceneMode> off = null;
            off = (scene, mode) => {
                SceneManager.sceneLoaded -= off;
                if (UIManager.Instance.m_player == null) UIManager.Instance.m_playerAndBossInfoUI.gameObject.SetActive(false);
            };
            SceneManager.sceneLoaded += off;
        }
    }
}

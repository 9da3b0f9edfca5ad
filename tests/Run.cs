using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace LORLEDOR.Tests {
    /// <summary>What the tests type into the Host, and the start of a run as a player makes it.</summary>
    public static class Run {
        static readonly Host.Commands s_commands = new Host.Commands(TextWriter.Null);

        /// <summary>Runs Host commands, one a string ("tap StartGame", "frames 10"...).</summary>
        public static void Type(params string[] lines) {
            foreach (string line in lines) s_commands.Run(line);
        }

        /// <summary>Start_Scene, then the title's start button: the Vampire stands in the lobby, the
        /// play HUD shows, the camera follows. Returns the player.</summary>
        public static PlayerController StartRun() {
            Engine.LoadScene("Start_Scene");
            Type("frames 3", "tap StartText", "frames 15", "tap StartGame", "frames 3");
            return UIManager.Instance.m_playerController;
        }

        /// <summary>A run into a level: StartRun, the kiosk opens the world map, the map enters a node of this
        /// type (as PresentNode does: Map.EnterScene), and Loading_Scene loads Main_Scene, which builds the
        /// level. Returns the player.</summary>
        public static PlayerController EnterLevel(Multiverse.LORLEDOR.Map.SceneType type) {
            PlayerController player = StartRun();
            Type("tap PickButton", "frames 2");
            Multiverse.LORLEDOR.Map.Map.Instance.EnterScene(type);
            Type("frames 20");
            return player;
        }

        /// <summary>The exceptions the game's code threw into the engine.</summary>
        public static List<Exception> Exceptions() {
            return Engine.Exceptions.ToList();
        }
    }
}

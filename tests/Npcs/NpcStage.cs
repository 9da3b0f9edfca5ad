using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace LORLEDOR.Tests.Npcs {
    /// <summary>Where the NPCs' jobs start: the player in the small custom level PeacefulLand (its Farmer at
    /// (4, 12), its Trader at (12, 12) between two glass cases of its group 0, a door at (12, 8)), and what
    /// the tests do there as the game would.</summary>
    public static class NpcStage {
        public static PlayerController Start() { return Run.EnterLevel(Multiverse.LORLEDOR.Map.SceneType.PeacefulLand); }

        public static T Npc<T>() where T : Obj_Base_NPC { return Object.FindObjectsOfType<T>().First(); }

        /// <summary>An NPC placed in the level as MapSceneProvider and DropManager place them: ObjectManager
        /// makes it from its prefab key under the dynamic layer.</summary>
        public static T Spawn<T>(string spriteName, Vector3 at) where T : Obj_Base_NPC {
            return (T)ObjectManager.Instance.GenerateDynamicObjectAndGet(spriteName, at);
        }

        public static Behavior Tree(this Obj_Base_NPC npc) { return npc.GetComponent<Behavior>(); }
        public static object Var(this Obj_Base_NPC npc, string name) { return npc.Tree().GetVariable(name)?.GetValue(); }
        public static int Hp(this Obj_Base_NPC npc) { return (int)npc.Var("currentHP"); }
        public static float Bar(this Obj_Base_NPC npc) { return npc.transform.Find("BloodBar").localScale.x; }


        /// <summary>The task the NPC's tree is running, as `show` prints it.</summary>
        public static string Task(Obj_Base_NPC npc) { return Host.Trees.Running(npc.Tree()); }

        /// <summary>The line in the NPC's dialogue bubble.</summary>
        public static string Line(Obj_Base_NPC npc) { return ((Transform)Host.Build.Get(npc, "m_dialog")).GetComponentInChildren<UnityEngine.UI.Text>().text; }

        /// <summary>A task's shared field as the tree asset names it: linked to the owner's variable of that name.</summary>
        public static T Ref<T>(string name) where T : SharedVariable, new() { return new T { Name = name }; }

        /// <summary>Ticks a task on the NPC's tree once a frame, as the tree would, until it stops running.</summary>
        public static TaskStatus Tick(this Obj_Base_NPC npc, BehaviorDesigner.Runtime.Tasks.Task task, int frames) {
            TaskStatus status;
            while ((status = npc.Tree().Tick(task)) == TaskStatus.Running && frames-- > 0) Run.Type("frames 1");
            return status;
        }

        /// <summary>The player stands beside the NPC (at the offset) and reaches it with PlayerInteractive.</summary>
        public static void Approach(PlayerController pc, Component target, Vector3 offset) {
            pc.transform.position = target.transform.position + new Vector3(0, 0, 3);
            Run.Type("frames 2");
            pc.transform.position = target.transform.position + offset;
            Run.Type("frames 2");
        }

        /// <summary>The texts of the interaction menu's buttons (UIManager.CreateOptionButton), in order.</summary>
        public static string[] Options() {
            return Host.Show.Find("OptionsGroup").Cast<Transform>().Where(t => t.gameObject.activeSelf)
                .Select(t => t.GetComponentInChildren<UnityEngine.UI.Text>().text).ToArray();
        }

        /// <summary>A tap on the menu's button i (they share one name, so `tap` reaches only the first).</summary>
        public static void Choose(int i) {
            GameObject button = Host.Show.Find("OptionsGroup").GetChild(i).gameObject;
            InputFeed.PointerDown(button);
            Engine.Step();
            InputFeed.PointerUp();
            Engine.Step();
        }
    }
}

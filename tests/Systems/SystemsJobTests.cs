/*
 * Drives the game's systems as play does: tasks and their rewards, dialogue bubbles, loot drops
 * and pickup, audio and sprite lookup, typed cheat codes with the debugger, and the CSV tables.
 * Each test starts its own run, either in the lobby through Start or in the custom level through
 * Run.EnterLevel. The tests then work on the managers' singletons and the player that UIManager
 * holds. Every test but the tables one ends by asserting that no exception reached the engine.
 */
using System.Collections;
using System.IO;
using System.Linq;
using Host;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using Multiverse.Tools;
using Multiverse.Tools.Debugger;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace LORLEDOR.Tests.Systems {
    /// <summary>The systems' jobs (J45-J50), each started as a run starts (Start_Scene, the title's start
    /// button: the player in the lobby, the persistent canvas with its managers), the loot in a level (the
    /// custom level, whose ObjectManager the drops go to), then driven as the game does.</summary>
    public class SystemsJobTests : World {
        /// <summary>
        /// Its output goes to TextWriter.Null; only the cheat-code test uses it, running commands
        /// one at a time instead of through Run.Type.
        /// </summary>
        readonly Commands m_host = new Commands(TextWriter.Null);
        /// <summary>
        /// Looked up on each use, so it names whatever player UIManager holds at that moment,
        /// including after a return to town.
        /// </summary>
        PlayerController Player { get { return UIManager.Instance.m_playerController; } }

        /// <summary>
        /// A lobby-only start for the tests that need no level.
        /// </summary>
        void Start() {
            Run.StartRun();
        }

        [Fact]
        public void J45_TasksAreHandedOutCountedAndRewarded() {
            Run.EnterLevel(Multiverse.LORLEDOR.Map.SceneType.PeacefulLand);
            TaskManager.Instance.DistributeMainTask();   // as MapManagement.GenerateSceneTarget does for an EventLand
            // Single fails unless exactly one task was handed out.
            Task task = TaskManager.Instance.m_taskDictionary.Values.Single();
            Text row = UIManager.Instance.m_taskTable.content.GetComponentInChildren<Text>(true);
            // The row's text is split on newlines: its first line is the heading with the task
            // name, and it ends with the condition's progress, 0 of 1, padded with spaces.
            Assert.Equal("任务：" + task.Name, row.text.Split('\n')[0]);
            Assert.EndsWith(":0/1     ", row.text);
            Assert.Equal(task.Id, TaskManager.Instance.m_targetList.Single().m_taskId);

            // The event its target sends when it dies or breaks (e.g. Obj_OxygenGenerator.DoBreak).
            string condition = task.taskConditions[0].m_conditionID;
            // The event carries another task's id, so the task stays: a condition counts only for
            // the task whose id it names.
            EventManager.Instance.DispatchEvent(condition, new Hashtable { { "TaskID", "Main99" }, { "TaskEventArgs", new TaskEventArgs(condition, 1) } });
            Assert.Contains(task, TaskManager.Instance.m_taskDictionary.Values);
            // The matching id fills the 1-of-1 condition, so the row's third line shows the task's
            // first talk content, the task leaves the dictionary and its reward is given.
            EventManager.Instance.DispatchEvent(condition, new Hashtable { { "TaskID", task.Id }, { "TaskEventArgs", new TaskEventArgs(condition, 1) } });
            Assert.Equal(task.m_talkContent[0], row.text.Split('\n')[2]);
            Assert.Empty(TaskManager.Instance.m_taskDictionary);
            Assert.NotNull(UIManager.Instance.m_itemInventory.m_object);   // TaskDrop1: an item and 5-10 gold
            // InRange is inclusive, so both 5 and 10 pass.
            Assert.InRange(Player.Money, 5, 10);

            TaskManager.Instance.DistributeBossFightTask();
            // One step is needed before the boss task's row shows; its key is Boss10.
            Engine.Step();
            Assert.Equal("Boss10", TaskManager.Instance.m_taskDictionary.Keys.Single());
            Assert.StartsWith("任务：教主", UIManager.Instance.m_taskTable.content.GetComponentInChildren<Text>(true).text);
            // Opening the task plane and closing it again must leave it inactive.
            Run.Type("tap TaskButton", "tap CloseTaskPlane");
            Assert.False(UIManager.Instance.TaskPlane.gameObject.activeSelf);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J46_NpcsTalkInBubblesFromTheDialogueXml() {
            Start();
            Transform head = new GameObject("FarmerHUD").transform;
            // The bubble's text comes from the dialogue data found by speaker and keys, and it is
            // parented to UIManager's transform rather than to the head.
            Transform bubble = DialogueManager.Instance.ShowInteractDialogue(head, "Farmer", "default", "default", 1f);
            Assert.Equal("今年的收成不错。", bubble.GetComponentInChildren<Text>().text);
            Assert.Same(UIManager.Instance.transform, bubble.parent);
            Transform lastWords = DialogueManager.Instance.ShowTaskDialogue(head, "Believer", "side", "0", "1", "Target", "lastWords", 8f);
            Assert.Equal("教主会为我报仇的……", lastWords.GetComponentInChildren<Text>().text);
            // A reaction key the data lacks gives null instead of a bubble.
            Assert.Null(DialogueManager.Instance.ShowReactDialogue(head, "Farmer", "nothing"));
            Engine.Step(70);   // the bubble fades for its 1 s, then goes back to the pool
            Assert.False(bubble.gameObject.activeSelf);
            // The bubble shown for 8 is still active after the same steps.
            Assert.True(lastWords.gameObject.activeSelf);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J47_LootIsRolledAroundAPositionPickedUpAndRewardedStraightIntoTheInventory() {
            Run.EnterLevel(Multiverse.LORLEDOR.Map.SceneType.PeacefulLand);
            // Seeds Unity's Random so the drop roll repeats from run to run.
            Random.InitState(7);
            // A snapshot taken before the drop, so Except leaves only what the drop added.
            Transform[] level = ObjectManager.Instance.m_staticLayer.Cast<Transform>().ToArray();
            DropManager.Instance.DropItemByName("Box", new Vector3(10, 0, 4));   // as Obj_Box breaking
            Transform[] drops = ObjectManager.Instance.m_staticLayer.Cast<Transform>().Except(level).ToArray();
            // Each drop lands within 2 units of the position on x and z; y is not checked.
            Assert.All(drops, d => Assert.True(Mathf.Abs(d.position.x - 10) <= 2 && Mathf.Abs(d.position.z - 4) <= 2));
            Assert.All(drops.Where(d => !d.GetComponent<Obj_Gold>()), d => Assert.NotNull(d.GetComponentInChildren<DropCollider>()));
            // Single fails unless exactly one gold piece dropped.
            Obj_Gold gold = drops.Select(d => d.GetComponent<Obj_Gold>()).Single(g => g != null);

            Player.transform.position = gold.transform.position;   // the player walks onto the gold
            Engine.Step(2);
            // Unity's overloaded == treats a destroyed object as null, so this checks that the
            // gold was destroyed on pickup, which Assert.Null would not.
            Assert.True(gold == null);
            Assert.InRange(Player.Money, 1, 5);

            DropManager.Instance.RewardItemByName("TaskDrop1");   // as a finished task's reward
            LORLEDOR_Object reward = UIManager.Instance.m_itemInventory.m_object;
            // The reward goes straight into the item inventory, already marked as picked, without
            // being placed in the level.
            Assert.Contains(reward.GetName(), new[] { "AidKit", "Hide" });
            Assert.True(reward.GetComponent<Obj_Base_Item>().hasPicked);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J48_SoundsEffectsAndSpritesByName() {
            Start();
            AudioSource main = AudioManager.Instance.m_audioSource;
            Assert.True(main.clip.name == "PickCharacterBgm" && main.loop && main.isPlaying);
            UIManager.Instance.TriggerEvent(UIEvent.TimeScale, 0.5f);
            // The TimeScale event sets the music's pitch to the same factor.
            Assert.Equal(0.5f, main.pitch);

            GameObject fire = FXManager.Instance.CreateFX("Fire", Vector3.one, Player.transform);
            // One step lets the fire effect start the separate fire channel; after the effect is
            // destroyed, one more step stops that loop.
            Engine.Step();
            AudioSource fireChannel = AudioManager.Instance.m_fireAudioSource;
            Assert.True(fireChannel.clip.name == "Effect_Burn_fire_loop" && fireChannel.isPlaying);
            Object.Destroy(fire);
            Engine.Step();
            Assert.False(fireChannel.isPlaying);

            Assert.NotNull(EffectManager.Instance.GetEffectByName("Dizzy").GetComponent<AbnormalState>());
            Sprite gold = SpriteManager.Instance.GetSpriteByName("Item", "Gold02");
            // The one-argument lookup returns the same sprite as the category-and-name form.
            Assert.Same(gold, SpriteManager.Instance.GetSpriteByName("Gold02"));
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J49_TypedCheatCodesReachCommonAndTheDebuggerIsRegistered() {
            Run.EnterLevel(Multiverse.LORLEDOR.Map.SceneType.PeacefulLand);
            m_host.Run("tap ReturnShip");                    // back to town: Start_Scene and its debugger again
            m_host.Run("frames 30");
            DebuggerComponent debugger = GameEntry.GetComponent<DebuggerComponent>();
            // The debugger that GameEntry holds is the one on the shown Debugger object, so it is
            // registered.
            Assert.Same(Host.Show.Find("Debugger").GetComponent<DebuggerComponent>(), debugger);
            // Money ends at 50 only if the lowercase form, the line without an amount and the bare
            // command all add nothing.
            m_host.Run("type CheatCode Addmoney 50");
            m_host.Run("type CheatCode addmoney 50");
            m_host.Run("type CheatCode Addmoney");
            m_host.Run("type CheatCode");
            Assert.Equal(50, Player.Money);
            Player.ChangeHp(-30);
            m_host.Run("type CheatCode Addhp 20");
            // HP goes from 100 to 70, then to 90, so Addhp adds to HP rather than setting it.
            Assert.Equal(90, Player.CurrentHp);

            // The restart reloads build index 0 after a step, and a new DebuggerComponent
            // registers in place of the old one.
            GameEntry.Shutdown(ShutdownType.Restart);
            Engine.Step();
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            DebuggerComponent reloaded = GameEntry.GetComponent<DebuggerComponent>();
            Assert.NotNull(reloaded);
            Assert.NotSame(debugger, reloaded);
            Assert.Same(Host.Show.Find("Debugger").GetComponent<DebuggerComponent>(), reloaded);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J50_ItemAndReactionTablesComeFromTheCsvFiles() {
            Start();
            Data data = Data.Instance;
            Assert.Equal("AidKit", data.GetNameById(1));
            Assert.Equal("Tachi", data.GetNameById(101));
            Assert.True(data.IsUnlockById(2));
            Assert.False(data.IsUnlockById(3));               // an id that the table lacks
            // A pair of names looks up the reaction table, and a pair with no entry gives null.
            Assert.Equal("Empty", data.GetReactResult("Water", "SpitFire"));
            Assert.Null(data.GetReactResult("Water", "Water"));
        }
    }
}

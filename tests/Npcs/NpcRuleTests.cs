/*
 * Tests of the NPC rules in a level: each test enters a level through NpcStage, finds or spawns
 * NPCs, acts on them through their own methods or engine events, and runs frames with Run.Type so
 * the game reacts. Shader and Stopped read what the assertions need from an NPC's body renderer
 * and its behaviour tree. Every test ends by checking that the game threw no exception into the
 * engine.
 */
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using Multiverse.LORLEDOR;
using UnityEngine;
using Xunit;
using static LORLEDOR.Tests.Npcs.NpcStage;

namespace LORLEDOR.Tests.Npcs {
    /// <summary>The rules the NPCs' jobs rest on: damage and toughness, the alarm levels, the buffs' ticks,
    /// the senses of the tree's conditions, a reward task's "Or" conditions.</summary>
    public class NpcRuleTests : World {
        /// <summary>
        /// The body's material shader tells super armour rendering ("Custom/SuperArmor") apart from
        /// the default sprite shader.
        /// </summary>
        static string Shader(Obj_Base_NPC npc) { return npc.transform.Find("Body").GetComponent<SpriteRenderer>().material.shader.name; }
        /// <summary>
        /// Reads the tree's private m_running flag; the toughness test treats a tree that is not
        /// running as a staggered NPC.
        /// </summary>
        static bool Stopped(Obj_Base_NPC npc) { return !(bool)Host.Build.Get(npc.Tree(), "m_running"); }

        [Fact]
        public void Toughness_BlowsUnder1AreIgnored_StiffnessOverResistanceStaggers_UsedUpToughnessGivesArmourThenRefills() {
            Start();
            Farmer farmer = Npc<Farmer>();                       // toughness 50, stiffness resistance 20, armour 1 s
            // Each blow does 1 damage and then lets 13 frames pass, so its effects settle before
            // the next assertion.
            void Blow(float toughness, float stiffness) { farmer.DoDamage(1, Vector2.up, toughness, stiffness); Run.Type("frames 13"); }
            // A toughness of 0.5 is under 1, so toughness stays at 50 even with a stiffness of 90.
            Blow(0.5f, 90);
            Assert.Equal(50, farmer.Toughness);
            Blow(10, 20);                                        // (20 - 20) / 100: no stagger
            Assert.Equal(40, farmer.Toughness);
            Assert.False(Stopped(farmer));
            farmer.DoDamage(1, Vector2.up, 10, 45);              // 0.25 s
            Run.Type("frames 14");
            Assert.True(Stopped(farmer));
            Run.Type("frames 2");
            Assert.False(Stopped(farmer));
            Blow(30, 90);                                        // toughness 0: super armour instead of a stagger
            Assert.True(farmer.IsSuperArmor);
            Assert.False(Stopped(farmer));
            Assert.Equal("Custom/SuperArmor", Shader(farmer));
            Blow(30, 90);
            // While super armour lasts, another blow leaves toughness at 0 rather than taking it
            // below.
            Assert.Equal(0, farmer.Toughness);
            // After 34 frames, armour ends and toughness refills to its full 50.
            Run.Type("frames 34");
            Assert.False(farmer.IsSuperArmor);
            Assert.Equal(50, farmer.Toughness);
            Assert.Equal("Sprites/Default", Shader(farmer));
            // Five blows of 1 damage each have landed so far, so 60 HP falls to 55.
            Assert.Equal(60 - 5, farmer.Hp());

            farmer.SetStartFrozenTemperature(-150);
            farmer.ChangeTemperature(-120);                      // frozen: no toughness lost
            Blow(30, 90);
            Assert.Equal(50, farmer.Toughness);
            Hierarch boss = Spawn<Hierarch>("Hierarch_NPC_Hierarch", new Vector3(8, 0, 3));
            boss.DoDamage(60, Vector2.up, 30, 90);               // the boss neither staggers nor loses toughness
            Assert.Equal(50, boss.Toughness);
            // The third argument of Assert.Equal is the precision in decimal places, so the boss
            // bar must read 0.900.
            Assert.Equal(0.9f, Host.Show.Find("BossHpCurrent").localScale.x, 3);
            Run.Type("frames 13");
            // A zero-toughness, zero-stiffness blow of 100 damage on 55 HP leaves HP at 0, not
            // below, and empties the bar.
            farmer.DoDamage(100, Vector2.up, 0, 0);
            Assert.Equal(0, farmer.Hp());
            Assert.Equal(0f, farmer.Bar());
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void AlarmLevels_EachKindStepsUpItsOwnWayOnHitsAndOnItsGroupsBreaks() {
            Start();
            Trader trader = Npc<Trader>();                       // group 0, which it registers
            Doctor doctor = Spawn<Doctor>("Doctor_NPC_Doctor", new Vector3(8, 0, 15));
            Believer believer = Spawn<Believer>("Believer_NPC_Believer", new Vector3(6, 0, 15));
            BT_Enemy spearman = Spawn<BT_Enemy>("Enemy2_NPC_Enemy_2", new Vector3(4, 0, 15));
            doctor.m_groupId = believer.m_groupId = spearman.m_groupId = 0;   // as MapSceneProvider gives their building's group
            Run.Type("frames 1");

            doctor.DoDamage(1, Vector2.up, 0, 0);                // a first hit only puzzles the doctor
            Assert.Equal(1, doctor.Var("hateClass"));
            Assert.False(doctor.m_isRival);
            Assert.Equal("HUDHeadEffect_Wonder(Clone)", ((Transform)Host.Build.Get(doctor, "m_headEffect")).name);
            spearman.DoDamage(1, Vector2.up, 0, 0);              // one hit is war for the spearman
            Assert.Equal(1, spearman.Var("alarmClass"));
            Assert.Equal(10f, spearman.Var("hearDistance"));
            Assert.True(spearman.m_isRival);

            // The event name ends in the group id, so only NPCs of group 0 react.
            EventManager.Instance.DispatchEvent("Break0", null); // a case of the group breaks
            Assert.Equal(2, doctor.Var("hateClass"));
            Assert.True(doctor.m_isRival);
            Assert.Equal(1, believer.Var("alarmClass"));
            Assert.True(believer.m_isRival);
            Assert.Equal(1, trader.Var("alarmClass"));
            EventManager.Instance.DispatchEvent("Break0", null);
            // The trader's level goes up one step per break: 1, then 2 with no rivalry, then 3
            // with rivalry.
            Assert.Equal(2, trader.Var("alarmClass"));
            Assert.False(trader.m_isRival);
            EventManager.Instance.DispatchEvent("Break0", null);
            Assert.Equal(3, trader.Var("alarmClass"));
            Assert.True(trader.m_isRival);
            Assert.All(Object.FindObjectsOfType<Obj_Goods>(), g => Assert.False(g.m_isInteractive));   // its cases sell no more
            // A fourth break leaves the trader at 3 and the doctor at 2, so both levels stop
            // there.
            EventManager.Instance.DispatchEvent("Break0", null);
            Assert.Equal(3, trader.Var("alarmClass"));
            Assert.Equal(2, doctor.Var("hateClass"));
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void BuffTicks_PoisonRestartsWithoutStacking_ColdSlowsThenFreezes() {
            Start();
            Trader trader = Npc<Trader>();
            BuffSystem.Instance.AttachBuff(BUFFType.Poison, trader.gameObject, 3);
            Run.Type("frames 30");
            BuffSystem.Instance.AttachBuff(BUFFType.Poison, trader.gameObject, 3);   // three ticks again, from now
            Assert.Single(trader.GetComponents<PoisonBuff>());
            // Two attaches of three ticks each cost 80 HP only 2 × 3 = 6 in total, and a single
            // PoisonBuff stays on the trader.
            Run.Type("frames 200");
            Assert.Equal(80 - 2 * 3, trader.Hp());
            // After another 60 frames the poison has run out, so the container holds no buffs.
            Run.Type("frames 60");
            Assert.Empty(trader.GetComponent<BuffContainer>().m_buffList);

            trader.SetStartFrozenTemperature(-150);
            trader.ChangeTemperature(-60);                       // below -50: slowed
            Assert.True(trader.m_isSlowDown);
            Assert.False(trader.m_isFreeze);
            Assert.Equal(0.5f, trader.Var("SpeedCoefficient"));
            trader.ChangeTemperature(-50);                       // at -110, below -100: frozen, from -150
            Assert.True(trader.m_isFreeze);
            Assert.False(trader.m_isSlowDown);
            Assert.Equal(0f, trader.Var("SpeedCoefficient"));
            Assert.Equal(-150f, trader.temperature);
            Assert.Single(trader.GetComponent<BuffContainer>().m_buffList);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void Senses_SightEndsOutsideItsConeAndAtAWall_AWeaponIsSensedBeforeAnItem() {
            PlayerController pc = Start();
            Trader trader = Npc<Trader>();                       // (12, 12), in its shop whose west wall runs at x = 8
            trader.Tree().SetVariableValue("faceDirection", Vector3.left);
            // A frame budget of 0 makes Tick return the condition's status from one tick, without
            // running frames.
            TaskStatus See(Vector3 at) { pc.transform.position = at; return trader.Tick(new CanSeeObject { fieldOfViewAngle = 90, viewDistance = 10 }, 0); }
            // From the trader at (12, 12), the offset (-1.5, -2.8) lies atan(2.8 / 1.5) ≈ 62
            // degrees from its left-facing direction, beyond the 45-degree half of a 90-degree
            // cone, though only about 3.2 away.
            Assert.Equal(TaskStatus.Failure, See(new Vector3(10.5f, 0, 9.2f))); // 62 degrees off
            // The player is 7 away, straight ahead and inside the 10 view distance, so only the
            // wall at x = 8 can fail the check.
            Assert.Equal(TaskStatus.Failure, See(new Vector3(5, 0, 12)));       // through the wall

            Farmer farmer = Npc<Farmer>();                       // (4, 12), the player beside it
            pc.transform.position = new Vector3(4, 0, 12);
            var sense = new CanSenseItem { m_btSenseDistance = 4, m_btAvoidPlayeDistance = 2, m_btPlayer = Ref<BehaviorDesigner.Runtime.SharedGameObject>("targetObject") };
            // The item is 3 from the farmer and the player at (4, 12), and the weapon at (4, 15)
            // is also 3 away: both lie inside the sense distance of 4 and outside the avoid
            // distance of 2, so only the kind of object decides.
            LORLEDOR_Object item = ObjectManager.Instance.GenerateStaticObjectAndGet("Hide", new Vector3(1, 0, 12), "null");
            LORLEDOR_Object weapon = ObjectManager.Instance.GenerateStaticObjectAndGet("Tachi", new Vector3(4, 0, 15), "null");
            Assert.Equal(TaskStatus.Success, farmer.Tick(sense, 0));
            Assert.Same(weapon.gameObject, sense.m_btTargetItem.Value);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void AnOrRewardTask_OneFinishedConditionFinishesItForItsPublisher() {
            // Seeding Unity's Random makes the EventLand run start from the same random sequence
            // each time.
            Random.InitState(1);
            PlayerController pc = Run.EnterLevel(Multiverse.LORLEDOR.Map.SceneType.EventLand);
            // Single throws unless exactly one farmer is a publisher.
            Farmer farmer = Object.FindObjectsOfType<Farmer>().Single(f => f.IsPublisher);
            Approach(pc, farmer, new Vector3(-0.8f, 0, 0));
            Run.Type("tap PickButton");
            // Taps the first button of the menu that PickButton opened.
            Choose(0);
            // The relationship is changed after the task exists, and Single requires exactly one
            // reward task.
            TaskManager.Instance.m_taskDictionary.Values.Single(t => t.TaskType == TaskType.Reward).conditionsRelationship = "Or";
            // Killing the target believer finishes one condition, which is enough under "Or".
            Object.FindObjectsOfType<Believer>().Single(b => b.IsTarget).DoDamage(100, Vector2.up, 0, 0);
            Run.Type("frames 2");
            Assert.Equal(TaskState.Finish, farmer.CurrentTaskState);
            Assert.Empty(Run.Exceptions());
        }
    }
}

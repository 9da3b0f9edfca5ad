using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static LORLEDOR.Tests.Npcs.NpcStage;

namespace LORLEDOR.Tests.Npcs {
    /// <summary>The NPCs' jobs (J38-J44), each from a level entered as a run enters it, the NPCs run by the
    /// trees that the Host gives them and their clips played by the Host's controllers (the skills' and the
    /// diglett's events); a lethal blow is dealt by DoDamage, as a weapon's hit deals it, and the death comes
    /// from the tree.</summary>
    public class NpcJobTests : World {
        static bool Running(Obj_Base_NPC npc) { return (bool)Host.Build.Get(npc.Tree(), "m_running") && !(bool)Host.Build.Get(npc.Tree(), "m_paused"); }

        [Fact]
        public void J38_APunchHurtsAndAngersTheFarmer_ABlowStaggersKnocksBackAndStuns_ABrokenCaseAlarmsTheTrader() {
            PlayerController pc = Start();
            Farmer farmer = Npc<Farmer>();
            pc.transform.position = farmer.transform.position + new Vector3(0, 0, -1.2f);
            Run.Type("drag MoveTouchArea 0 400", "tap NormalAttack", "frames 1");      // facing up, the punch lands
            int hp = farmer.Hp();
            Assert.InRange(hp, 55, 57);                                                // the punch's 3-5
            Assert.Equal(hp / 60f, farmer.Bar(), 3);
            Assert.NotNull(farmer.transform.Find("Blood(Clone)"));
            Assert.True(farmer.m_isRival);
            Assert.Equal(1, farmer.Var("alarmClass"));
            Assert.Equal("HUDHeadEffect_Alert(Clone)", ((Transform)Host.Build.Get(farmer, "m_headEffect")).name);
            Assert.True(farmer.m_isGod);
            Assert.Equal(45, farmer.Toughness);                  // the punch's 5, and a stagger of (30 - 20) / 100 s
            Assert.False(Running(farmer));
            Run.Type("frames 2");
            Assert.NotEqual(farmer.transform.position, farmer.transform.Find("Body").position);   // its knock swing
            Run.Type("frames 11");
            Assert.False(farmer.m_isGod);
            Assert.True(Running(farmer));

            farmer.DoDamage(5, Vector2.up, 20, 70);              // a heavy blow: 20 toughness, (70 - 20) / 100 = 0.5 s
            Assert.Equal(25, farmer.Toughness);
            Assert.False(Running(farmer));
            Assert.Equal("Custom/ColorFlicher", farmer.transform.Find("Body").GetComponent<SpriteRenderer>().material.shader.name);
            Run.Type("frames 31");
            Assert.True(Running(farmer));
            Assert.Null(farmer.transform.Find("Blood(Clone)"));  // gone after 0.5 s

            float x = farmer.transform.position.x;
            farmer.DoKnockBack(3, Vector3.right);
            Run.Type("frames 10");
            Assert.InRange(farmer.transform.position.x - x, 0.2f, 0.4f);

            hp = farmer.Hp();
            BuffSystem.Instance.AttachBuff(BUFFType.SteelTrap, farmer.gameObject, 2);   // a steel trap's bite (SteelTrapEffect)
            Assert.True(farmer.m_isDizzy);
            Assert.Equal(0f, farmer.GetComponent<NavMeshAgent>().speed);
            Assert.False(Running(farmer));
            Run.Type("frames 121");
            Assert.False(farmer.m_isDizzy);
            Assert.Equal(2f, farmer.GetComponent<NavMeshAgent>().speed);
            Assert.True(Running(farmer));
            Assert.Equal(hp - 10, farmer.Hp());                  // 5 a half second, twice
            BuffSystem.Instance.AttachBuff(BUFFType.SteelTrap, farmer.gameObject, 2);
            Run.Type("frames 30");
            BuffSystem.Instance.AttachBuff(BUFFType.SteelTrap, farmer.gameObject, 2);   // a second bite while stunned
            Run.Type("frames 151");
            Assert.False(farmer.m_isDizzy);
            Assert.NotEqual(0f, farmer.GetComponent<NavMeshAgent>().speed);   // it walks again

            Trader trader = Npc<Trader>();
            Obj_Goods glass = Object.FindObjectsOfType<Obj_Goods>().First();
            glass.DoDamageToSelf(1);                             // a blow on the glass case: "Break0" to its group
            Assert.Equal(1, trader.Var("alarmClass"));
            Assert.False(trader.m_isRival);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J39_TheEventLandsTargetDiesThroughItsTree_ItsTaskEndsItDropsGoldItCountsItsBodyGoes() {
            Random.InitState(1);
            Run.EnterLevel(SceneType.EventLand);                 // this run's main task: kill the doctor
            Multiverse.LORLEDOR.Task main = TaskManager.Instance.m_taskDictionary.Values.Single(t => t.TaskType == TaskType.Main);
            Obj_Base_NPC target = Object.FindObjectsOfType<Obj_Base_NPC>().Single(n => n.IsTarget && n.TaskID == main.Id);
            Assert.IsType<Doctor>(target);
            target.DoDamage(200, Vector2.up, 0, 0);              // a lethal blow
            Assert.Equal(0f, target.Bar());
            Assert.False(target.m_isDead);
            Run.Type("frames 1");                                // its tree: Die
            Assert.True(target.m_isDead);
            Assert.True(target.GetComponent<Animator>().GetBool("Die"));
            Assert.False(target.IsTarget);
            Assert.DoesNotContain(main, TaskManager.Instance.m_taskDictionary.Values);   // "KillDoctor" counted the task done
            Assert.Equal("主线任务：1 / 1", Host.Show.Find("TargetTips").GetComponent<Text>().text);
            Assert.True(Host.Show.Find("ReturnShip").gameObject.activeInHierarchy);
            Assert.Equal("我……只是个医生……", Line(target));
            Assert.Contains(Object.FindObjectsOfType<Obj_Gold>(), g => Vector3.Distance(g.transform.position, target.transform.position) < 3);
            Assert.Equal(1, Host.Build.Get(SettlementManager.Instance, "m_killNum"));   // "KillNPC"
            Run.Type("frames 240");
            Assert.True(target == null);                         // dieDisappearTime
            Assert.Equal(1, Host.Build.Get(SettlementManager.Instance, "m_killNum"));   // it died once
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J40_FireBurnsAndCools_PoisonTicksOut_FrostFreezesThenSlowsThenThaws() {
            Start();
            Farmer farmer = Npc<Farmer>();
            farmer.ChangeStartTemperature(400);                  // a torch's flame (Obj_TorchLighter)
            farmer.ChangeTemperature(200);
            Assert.True(farmer.isBurning);
            Assert.NotNull(farmer.transform.Find("Fire(Clone)"));
            Run.Type("frames 1");
            Assert.Equal(60 - 6, farmer.Hp());                   // sqrt(400) / 3 at once
            Run.Type("frames 600");
            Assert.False(farmer.isBurning);
            Assert.Null(farmer.transform.Find("Fire(Clone)"));
            Assert.Empty(farmer.GetComponent<BuffContainer>().m_buffList);
            Assert.Equal(0f, farmer.temperature);
            Assert.Equal(60 - 6 - 6 - 5 - 5 - 4 - 4 - 3, farmer.Hp());   // 400 cooling by e^-t/2 a half second, while above 100

            Trader trader = Npc<Trader>();
            BuffSystem.Instance.AttachBuff(BUFFType.Poison, trader.gameObject, 3);   // the boss's acid (AcidPoor)
            Assert.Equal("Custom/Sprite_Color_Poison", trader.GetComponent<SpriteRenderer>().material.shader.name);
            Run.Type("frames 61");
            Assert.Equal(78, trader.Hp());
            Run.Type("frames 180");
            Assert.Equal(74, trader.Hp());
            Assert.Empty(trader.GetComponent<BuffContainer>().m_buffList);

            trader.SetStartFrozenTemperature(-150);              // an ice sword's critical blow (Obj_IceSword)
            trader.ChangeTemperature(-120);
            Assert.True(trader.m_isFreeze);
            Assert.False(Running(trader));
            Assert.Equal(0f, trader.Var("SpeedCoefficient"));
            Assert.Equal("Custom/Mask", trader.GetComponent<SpriteRenderer>().material.shader.name);
            Run.Type("frames 70");                               // warming past the edge (-150 + 0) / 3
            Assert.False(trader.m_isFreeze);
            Assert.True(trader.m_isSlowDown);
            Assert.True(Running(trader));
            Assert.Equal(0.5f, trader.Var("SpeedCoefficient"));
            Run.Type("frames 300");                              // back to the air's temperature after 5 s
            Assert.False(trader.m_isSlowDown);
            Assert.Equal(1f, trader.Var("SpeedCoefficient"));
            Assert.Empty(trader.GetComponent<BuffContainer>().m_buffList);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J41_TheTreesRunTheirTasksInPlay() {
            PlayerController pc = Start();                       // the player at (5, 5), the farmer at (4, 12) facing down
            Farmer farmer = Npc<Farmer>();
            Assert.Equal("Idle", Task(farmer));                  // home: at its start point, its own line, then idle
            Assert.Equal("该给庄稼浇水了。", Line(farmer));
            pc.transform.position = farmer.transform.position + new Vector3(1, 0, -2);
            Run.Type("frames 1");
            Assert.Equal("今年的收成不错。", Line(farmer));          // seen ahead: its Interact line, then facing the player
            Run.Type("frames 1");
            Assert.True(((Vector3)farmer.Var("faceDirection")).x > 0.4f);

            farmer.DoDamage(5, Vector2.up, 0, 0);                // a blow: alarmClass 1, it turns on the player
            Run.Type("frames 30");                               // it closes in and swings: its clip puts the weapon in the hand
            Assert.Equal(90, pc.CurrentHp);
            Assert.InRange((float)farmer.Var("currentAttackCD"), 0.5f, 1.5f);
            farmer.DoDamage(40, Vector2.up, 0, 0);               // under fleeHP 20: it flees 6 away, then watches
            Run.Type("frames 150");
            Vector3 fled = farmer.transform.position;
            Assert.InRange(Vector3.Distance(fled, pc.transform.position), 6f, 7f);
            Run.Type("frames 60");
            Assert.Equal(fled, farmer.transform.position);
            pc.transform.position = fled + new Vector3(2, 0, 0);   // it flees to the level's edge (x 0): its flight fails there
            Run.Type("frames 60");
            Assert.InRange(farmer.transform.position.x, 0f, 0.05f);   // within a step of it
            Assert.Equal("Idle", Task(farmer));

            BT_Enemy spearman = Spawn<BT_Enemy>("Enemy2_NPC_Enemy_2", pc.transform.position + new Vector3(0, 0, 1.2f));
            Run.Type("frames 1");
            spearman.DoDamage(1, Vector2.up, 0, 0);
            int hp = pc.CurrentHp;
            Run.Type("frames 40");
            Assert.Equal(hp - 10, pc.CurrentHp);                 // FanBrust: the spear in the swinging hand
            Assert.InRange((float)spearman.Var("currentFanBrustCD"), 4f, 5f);
            Assert.Same(spearman.attackEvent.m_rightHand.transform, spearman.rightHandWeapon.transform.parent);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J42_TheEventLandsFarmerOffersItsQuestOnce_ItsTargetsDeathFinishesIt_ItIsHandedIn_TheDoctorHeals_AKnockCallsTheDoctor() {
            Random.InitState(1);
            PlayerController pc = Run.EnterLevel(SceneType.EventLand);   // its side quest: the farmer's, on a believer
            Farmer farmer = Object.FindObjectsOfType<Farmer>().Single(f => f.IsPublisher);
            Approach(pc, farmer, new Vector3(-0.8f, 0, 0));     // in its house, away from the door and the chests
            Run.Type("tap PickButton");
            Assert.Equal(new[] { "农夫的委托" }, Options());
            Choose(0);
            Assert.Equal(TaskState.Execute, farmer.CurrentTaskState);
            TaskTableController table = UIManager.Instance.m_taskTable;   // its row under the main task's
            Assert.Equal(new[] { table.itemLocalPos.y, table.itemLocalPos.y - table.itemHeight },
                table.dictionary.Values.Select(row => row.transform.localPosition.y));
            Approach(pc, farmer, new Vector3(-0.8f, 0, 0));
            Run.Type("tap PickButton");
            Assert.Empty(Options());                             // accepted once only
            Believer believer = Object.FindObjectsOfType<Believer>().Single(b => b.IsTarget);
            believer.DoDamage(100, Vector2.up, 0, 0);
            Run.Type("frames 2");                                // its tree's Die: "KillBeliever"
            Assert.Equal(TaskState.Finish, farmer.CurrentTaskState);
            int money = pc.Money;
            Approach(pc, farmer, new Vector3(-0.8f, 0, 0));
            Run.Type("tap PickButton");
            Assert.Equal(new[] { "完成任务" }, Options());
            Choose(0);                                           // handed in: the reward, the row gone
            Assert.True(pc.Money > money);
            Assert.Empty(UIManager.Instance.m_taskTable.content.GetComponentsInChildren<TaskItem>());
            Run.Type("tap PickButton");
            Assert.Empty(Options());                             // a publisher no more

            Doctor doctor = Npc<Doctor>();
            pc.DoDamageToSelf(50, Vector2.up);
            pc.ChangeMoney(30);
            money = pc.Money;
            Approach(pc, doctor, new Vector3(0, 0, -0.8f));
            Run.Type("tap PickButton");
            Assert.Equal(new[] { "花费20金币\n回复40血", "完成" }, Options());
            Choose(0);
            Assert.Equal(90, pc.CurrentHp);
            Assert.Equal(money - 20, pc.Money);
            Assert.Empty(Options());

            Obj_Base_Door door = Object.FindObjectsOfType<Obj_Base_Door>().OrderBy(d => Vector3.Distance(d.transform.position, doctor.transform.position)).First();
            pc.transform.position = door.transform.position + new Vector3(0, 0, -0.8f);   // its box fills its tile (z to z + 1), as a wall's
            Run.Type("frames 40", "drag MoveTouchArea 0 400", "tap NormalAttack", "frames 1");   // knock, knock
            Assert.True((bool)doctor.Var("isKnockDoor"));
            Assert.Equal(door.transform.position, (Vector3)doctor.Var("seekDoorPosition"));   // the knocked door, not the knocker
            Assert.InRange(door.m_currDurability, 25, 27);      // 30, less the punch's 3-5
            pc.transform.position += new Vector3(0, 0, -1.5f);   // out of the held punch's reach
            Run.Type("frames 300");
            Assert.False((bool)doctor.Var("isKnockDoor"));      // it came to the knock, and greets
            Assert.InRange(Vector3.Distance(doctor.transform.position, door.transform.position), 0.9f, 1.1f);
            Assert.Equal("需要看病吗？二十个金币。", Line(doctor));
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J43_AKillAlertsThePolicemanOnDuty_APolicemansDeathAlertsThemAll() {
            Start();
            Policeman first = Spawn<Policeman>("Policeman_NPC_Policeman", new Vector3(8, 0, 14));
            Policeman second = Spawn<Policeman>("Policeman_NPC_Policeman", new Vector3(16, 0, 14));
            Run.Type("frames 2");
            Assert.Equal(new[] { first, second }, PublicSecurityManager.Instance.policemanList);
            Farmer farmer = Npc<Farmer>();
            farmer.DoDamage(100, Vector2.up, 0, 0);
            Run.Type("frames 1");                                // its tree's Die: "KillNPC"
            Assert.True(first.m_isRival);
            Assert.Equal(1, first.Var("alarmClass"));
            Assert.NotNull(Host.Build.Get(first, "m_headEffect"));
            Assert.False(second.m_isRival);
            first.DoDamage(100, Vector2.up, 0, 0);
            Run.Type("frames 1");                                // "KillOutPoliceman"
            Assert.True(second.m_isRival);
            Assert.Equal(1, second.Var("alarmClass"));
            Run.Type("frames 250");
            Assert.Equal(new[] { second }, PublicSecurityManager.Instance.policemanList);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J44_TheLairsMonstersHuntWithTheirSkills_TheBossSummonsThrowsAcidAndDies_TheDiglettSteals_TheSpitFireBurnsAMonster_WaterDousesIt() {
            Random.InitState(2);
            PlayerController pc = Run.EnterLevel(SceneType.RandomLand);   // the lair: a spider, a sloth, a spit fire
            Spider spider = Npc<Spider>();
            pc.transform.position = spider.transform.position + new Vector3(0, 0, -4.8f);   // heard (5), in its reach
            Run.Type("frames 2");
            Assert.Equal("UseSkill", Task(spider));             // its web's clip started: UseSkill waits for its events
            Assert.Equal((int)AnimationType.BeforeSkill, spider.GetComponent<Animator>().GetInteger("ActionStatus"));
            Run.Type("frames 100");                              // the clip's event spins the web (0.3 s), which flies 4.8
            Assert.Equal(80, pc.CurrentHp);
            Assert.Equal(0f, pc.m_moveSpeed);                    // webbed
            Assert.True((float)spider.Var("currentSpinCD") > 0);   // cooling down
            Run.Type("frames 120");
            Assert.Equal(5f, pc.m_moveSpeed);
            Sloth sloth = Npc<Sloth>();
            pc.transform.position = sloth.transform.position + new Vector3(1.3f, 0, 0);
            Run.Type("frames 2");
            Run.Type("frames 40");                               // its blow's clip: the paw hits, the skill ends
            Assert.Equal(60, pc.CurrentHp);
            Assert.InRange((float)sloth.Var("currentAttackCD"), 2.5f, 3f);
            pc.ChangeHp(20, false);

            Vector3 p = new Vector3(10, 0, 3);
            pc.transform.position = p;
            Crab_Cactus cactus = Spawn<Crab_Cactus>("CactusCrab_NPC_Crab_Cactus", p + new Vector3(0, 0, 4.5f));
            Run.Type("frames 2");
            Assert.Equal((int)AnimationType.Active, cactus.GetComponent<Animator>().GetInteger("ActionStatus"));   // woken
            Run.Type("frames 115");
            Assert.Equal("UseSkill", Task(cactus));              // closed in to 2.5: its jump's clip
            Run.Type("frames 40");                               // the jump clip's events land it on the player
            Assert.True(Vector3.Distance(p, cactus.transform.position) < 0.01f);
            Assert.Equal(60, pc.CurrentHp);
            Assert.InRange((float)cactus.Var("currentJumpCD"), 1.5f, 2f);
            Crab_Cola cola = Spawn<Crab_Cola>("ColaCrab_NPC_Crab_Cola", p + new Vector3(0, 0, -3));
            Run.Type("frames 120");                              // it wakes, and its clip shoots
            Assert.Equal(40, pc.CurrentHp);
            float px = pc.transform.position.x;
            PockFlowerVine vine = Spawn<PockFlowerVine>("PockFlowerVine_NPC_PockFlowerVine", pc.transform.position + new Vector3(1, 0, 0));
            Run.Type("frames 30");                               // its wave's clip
            Assert.Equal(20, pc.CurrentHp);
            Assert.True(pc.transform.position.x < px - 0.2f);    // swept away from the vine
            pc.ChangeHp(80, false);
            pc.transform.position = vine.transform.position + new Vector3(0, 0, 3);   // in its stab's reach (4), not its wave's
            Run.Type("frames 40");                               // its stab's clip: the stab rises under the player
            Assert.Equal(80, pc.CurrentHp);
            Vector3 stab = vine.vineStab.transform.position;
            pc.transform.position = stab + new Vector3(0, 0, 6);   // out of its hearing while the skill ends
            Run.Type("frames 40");
            pc.transform.position = stab;
            Run.Type("frames 2");
            Assert.Equal(80, pc.CurrentHp);                      // the stab's spot is harmless after the skill
            pc.ChangeHp(20, false);

            Hierarch boss = Spawn<Hierarch>("Hierarch_NPC_Hierarch", pc.transform.position + new Vector3(3, 0, 3));
            Run.Type("frames 1");
            boss.StartBehavior();                                // as its cutscene (ActionManager) or the first blow starts it
            Run.Type("frames 1");
            Assert.Equal("Summon", Task(boss));
            Assert.Single(Object.FindObjectsOfType<AlarmArea>());
            Run.Type("frames 40");
            Believer follower = Object.FindObjectOfType<Believer>();
            Assert.Equal(new[] { follower.gameObject }, (List<GameObject>)boss.Var("summonObjects"));
            Assert.True(follower.m_isRival);
            Assert.Equal("ThrowAcid", Task(boss));
            Run.Type("frames 260");
            Assert.Contains(pc.GetComponent<BuffContainer>().m_buffList, b => b is PoisonBuff);
            Assert.InRange((float)boss.Var("currentThrowAcidCD"), 5f, 6f);
            boss.DoDamage(600, Vector2.up, 0, 0);
            Run.Type("frames 2");
            Assert.True(follower == null);
            Run.Type("frames 180");
            Assert.IsType<SettlementUI>(UIController.Instance.PeekUIPanel());
            UIController.Instance.PopUIPanel();

            p = new Vector3(6, 0, 5);                            // in the lair (18 x 14), whose navmesh the diglett walks
            LORLEDOR_Object kit = ObjectManager.Instance.GenerateStaticObjectAndGet("AidKit", p + new Vector3(3, 0, -2), "null");
            var diglett = Spawn<Obj_TyrantDiglett>("TyrantDiglett_NPC_TyrantDiglett", p + new Vector3(5, 0, -4));
            diglett.InitTyrantDiglett(kit, diglett.transform.position);     // as DropManager.GenerateTyrantDiglett does
            Run.Type("frames 90");
            Assert.True(((Obj_Base_Item)kit).isLocked);          // reached and locked (LockItem)
            Run.Type("frames 20");                               // the steal clip's event
            Assert.False(kit.gameObject.activeSelf);
            Assert.Same(diglett.transform, kit.transform.parent);
            Run.Type("frames 70");                               // it hides: the Hide clip's SetHideTrigger puts its trigger on
            pc.transform.position = diglett.transform.position + new Vector3(0.3f, 0, 0);
            Run.Type("frames 2");
            Assert.True(diglett.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Appear"));   // found, it comes up
            diglett.DoDamage(100, Vector2.up, 0, 0);
            Run.Type("frames 1");
            Assert.True(kit.gameObject.activeSelf);
            Assert.False(((Obj_Base_Item)kit).isLocked);
            Assert.Same(ObjectManager.Instance.m_staticLayer, kit.transform.parent);

            Obj_SpitFire spit = Object.FindObjectOfType<Obj_SpitFire>();
            pc.transform.position = spit.m_fire.transform.position;   // the player in its flame, no combustible: unburnt
            Run.Type("frames 2");
            spider.transform.position = spit.m_fire.transform.position;   // a monster in it is heated and burns
            Run.Type("frames 2");
            Assert.True(spider.isBurning);
            Assert.Equal(150 - 4, spider.Hp());                 // sqrt(150) / 3
            LORLEDOR_Object water = ObjectManager.Instance.GenerateStaticObjectAndGet("Water", spit.transform.position + new Vector3(0, 0, 0.5f), "null");
            Run.Type("frames 2");
            Assert.True(water == null);
            Assert.False(spit.m_fire.activeSelf);
            Run.Type("frames 300");
            Assert.True(spit.m_fire.activeSelf);
            Assert.Empty(Run.Exceptions());
        }
    }
}

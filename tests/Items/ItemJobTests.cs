using System.Linq;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LORLEDOR.Tests.Items.ItemStage;
using static LORLEDOR.Tests.Player.PlayerStage;

namespace LORLEDOR.Tests.Items {
    /// <summary>The inventory, weapon, item and map-object jobs (J30-J37), each from the player standing in a
    /// level (PlayerStage.Start) through the HUD; the weapons' clips (Host/Prefabs/Controllers.cs) swing,
    /// shoot and throw.</summary>
    public class ItemJobTests : World {
        [Fact]
        public void J30_TheNearestObjectIsPickedBoughtOrUsedThroughThePickButton() {
            PlayerController pc = Start();
            Obj_AidKit kit = Drop<Obj_AidKit>("AidKit", Beside(0.8f, 0));
            Run.Type("frames 2");
            Assert.True(Active("PickButton"));
            Assert.Same(kit, Ui.m_pickButton.m_object);
            Assert.Equal(FXManager.Instance.outterGlowMaterial.shader, kit.GetSpriteRenderer().material.shader);
            Run.Type("tap PickButton");
            Assert.Same(kit, Ui.m_itemInventory.m_object);
            Assert.True(kit.hasPicked);
            Assert.False(Active("PickButton"));

            Obj_Goods good = Object.FindObjectsOfType<Obj_Goods>().OrderBy(g => g.transform.position.x).First();
            LORLEDOR_Object goods = good.Good;
            pc.transform.position = good.transform.position + new Vector3(0, 0, -0.9f);
            Run.Type("frames 2");
            Assert.Equal("Buy(Clone)", Find<Image>("PickButton").sprite.name);
            Assert.Contains(HUDManager.Instance.GetComponentsInChildren<Text>(), t => t.text == "\n价格：30");
            Drop<Obj_AidKit>("AidKit", Beside(0.5f, 0));
            Run.Type("frames 2");                        // the kit is nearest now: the price goes
            Assert.DoesNotContain(HUDManager.Instance.GetComponentsInChildren<Text>(), t => t.text == "\n价格：30");
            Run.Type("tap PickButton");                  // picked: the goods' price again
            Assert.Contains(HUDManager.Instance.GetComponentsInChildren<Text>(), t => t.text == "\n价格：30");
            Run.Type("tap PickButton");                  // no money yet
            Assert.True(good != null);
            pc.ChangeMoney(50);
            Run.Type("tap PickButton");
            Assert.True(good == null);
            Assert.Equal(20, pc.Money);
            Assert.Same(goods, Ui.m_weaponInventory.m_weapon);
            Assert.Equal("Punch", Held(Ui.m_weaponButtons[0].m_object));
            Assert.Equal("Punch", Find<Image>("Weapon0").sprite.name);

            Obj_WoodenDoor door = Object.FindObjectOfType<Obj_WoodenDoor>();
            pc.transform.position = door.transform.position + new Vector3(0.5f, 0, -0.6f);
            Run.Type("frames 2", "tap PickButton");
            Assert.False(door.isClosed);
            Assert.True(door.GetComponent<BoxCollider>().isTrigger);
            pc.transform.position += new Vector3(0, 0, -3);   // out of reach and back: offered again
            Run.Type("frames 2");
            pc.transform.position += new Vector3(0, 0, 3);
            Run.Type("frames 2", "tap PickButton");
            Assert.True(door.isClosed);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J31_WeaponsFillTheSlotsSwapInBulletTimeDropAndWaitForTheSwingToEnd() {
            PlayerController pc = Start();
            Obj_Tachi tachi = Pick<Obj_Tachi>("Tachi");
            Obj_RocketSpear spear = Pick<Obj_RocketSpear>("RocketSpear");
            Assert.Same(tachi, pc.m_attackEvent.m_weapon);
            Assert.Equal(new[] { "Punch", "RocketSpear", null }, Ui.m_weaponButtons.Select(b => Held(b.m_object)));
            Assert.True(Active("NormalAttack"));

            Run.Type("tap WeaponInventory");             // the picker, in bullet time
            Assert.True(Active("ArmsSlots"));
            Assert.Equal(0.2f, Time.timeScale);
            Run.Type("drag WeaponInventory 0 219", "frames 8");   // onto Weapon1: swapped, closed
            Assert.Same(spear, pc.m_attackEvent.m_weapon);
            Assert.Same(tachi, Ui.m_weaponButtons[1].m_object);
            Assert.True(Active("StrongAttack"));
            Assert.False(Active("NormalAttack"));
            Assert.False(Active("ArmsSlots"));
            Assert.Equal(1f, Time.timeScale);

            Run.Type("tap WeaponInventory", "drag Weapon1 300 0");   // dragged out sideways: dropped
            Assert.Null(Ui.m_weaponButtons[1].m_object);
            Assert.Same(ObjectManager.Instance.m_staticLayer, tachi.transform.parent);
            Assert.Equal(pc.transform.position, tachi.transform.position);
            Assert.False(tachi.hasPicked);

            Run.Type("tap ArmsCloseArea", "frames 8");   // a tap beside the picker closes it
            Assert.False(Active("ArmsSlots"));
            Run.Type("tap StrongAttack", "tap WeaponInventory", "tap Weapon0");   // a swing, then Punch picked mid-swing
            Assert.Equal(RoleState.Attack, pc.State());
            Assert.Same(spear, pc.m_attackEvent.m_weapon);
            Assert.Same(spear, Ui.m_weaponButtons[0].m_object);
            Run.Type("frames 100");                      // the swing (in bullet time) ends: the queued equip
            Assert.IsType<Obj_Punch>(pc.m_attackEvent.m_weapon);
            Assert.False(spear.gameObject.activeSelf);
            Assert.True(Active("NormalAttack"));
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J32_ItemsStackByNameAreUsedSwappedAndDropped() {
            PlayerController pc = Start();
            Obj_AidKit kit = Pick<Obj_AidKit>("AidKit");
            Pick<Obj_AidKit>("AidKit");                  // the same name: one stack
            Pick<Obj_Hide>("Hide");
            Obj_Hook hook = Pick<Obj_Hook>("Hook");
            Assert.Same(kit, Ui.m_itemInventory.m_object);
            Assert.Equal(4, Uses(kit));
            Assert.Equal("4", Find<Text>("BagDurability").text);
            Assert.Equal(new[] { "Hide", "Hook", null }, Ui.m_itemButtons.Select(b => Held(b.m_object)));

            pc.DoDamageToSelf(50, Vector2.up);
            Run.Type("frames 30", "tap Bag");            // a tap uses the item in hand
            Assert.Equal(90, pc.CurrentHp);
            Assert.Equal(3, Uses(kit));

            Run.Type("tap BagExpand", "frames 10", "drag Item0 169 0");   // Hide onto Hook: swapped
            Assert.Equal(new[] { "Hook", "Hide", null }, Ui.m_itemButtons.Select(b => Held(b.m_object)));

            Run.Type("drag Bag 0 400");                  // up out of the bag: dropped, the next one in hand
            Assert.False(kit.hasPicked);
            Assert.Same(ObjectManager.Instance.m_staticLayer, kit.transform.parent);
            Assert.Equal(pc.transform.position, kit.transform.position);
            Assert.Equal("Hook", Held(Ui.m_itemInventory.m_object));
            Assert.Equal(new[] { "Hide", null, null }, Ui.m_itemButtons.Select(b => Held(b.m_object)));
            int uses = Uses(hook);
            Run.Type("tap Bag");                         // and a tap after the drop uses it
            Assert.Equal(uses - 1, Uses(hook));
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J33_MeleeBlowsAndShotsHitWhatNoWallHides() {
            PlayerController pc = Start();
            Obj_Tachi tachi = Pick<Obj_Tachi>("Tachi");
            pc.DoDamageToSelf(20, Vector2.up);
            Run.Type("frames 60", "tap Skill");          // blood sucking: hits heal
            Obj_Base_NPC front = Npcs.NpcStage.Spawn<Crab_Cola>("ColaCrab_NPC_Crab_Cola", Beside(0, -0.8f));   // the Host's, with its Body
            Obj_Base_NPC hidden = Target(Beside(0.9f, 0));
            GameObject wall = Host.Build.Object("Wall", null, typeof(BoxCollider));
            wall.layer = LayerMask.NameToLayer("Wall");
            wall.transform.position = Beside(0.45f, 0);
            wall.transform.localScale = new Vector3(0.1f, 1, 1);

            Vector3 was = front.transform.position;
            Run.Type("tap NormalAttack", "frames 10");   // the swing clip's hit frames
            int damage = 50 - Hp(front);
            Assert.InRange(damage, 8, 10);               // the combo's first cut
            Assert.Equal(50, Hp(hidden));                // behind the wall
            Assert.Equal(80 + (int)(damage * 0.5f + 1), pc.CurrentHp);
            Assert.Equal(19, tachi.m_currDurability);
            Assert.Equal("19", Find<Text>("ArmsDurability").text);
            Assert.True(front.transform.position.z < was.z - 0.05f);   // knocked back
            Assert.NotNull(front.transform.Find("TachiHit(Clone)"));

            Run.Type("frames 30");                       // the swing's end
            Obj_NailGun gun = Pick<Obj_NailGun>("NailGun");   // into the first free slot
            Run.Type("frames 30", "tap WeaponInventory", "tap Weapon1", "tap ArmsCloseArea", "frames 8");
            Assert.Same(gun, pc.m_attackEvent.m_weapon);
            Assert.True(Active("AutoFire"));
            front.transform.position = was = Beside(0, -2f);
            Run.Type("press AutoFire", "frames 7");      // the firing clip's first shot
            BulletController nail = Object.FindObjectOfType<BulletController>();
            Run.Type("lift AutoFire", "frames 30");
            Assert.InRange(50 - damage - Hp(front), 4, 6);
            Assert.True(front.transform.position.z < was.z - 0.02f);   // knocked back
            Assert.False(nail.gameObject.activeSelf);    // back in the pool
            Assert.Equal(39, gun.m_currDurability);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J34_AidKitHidePotionHookAndSteelTrapAreUsedFromTheBag() {
            PlayerController pc = Start();
            Obj_AidKit kit = Pick<Obj_AidKit>("AidKit");
            Obj_Hide hide = Pick<Obj_Hide>("Hide");
            Obj_Hook hook = Pick<Obj_Hook>("Hook");
            Pick<Obj_SteelTrap>("SteelTrap");
            Run.Type("tap Bag");                         // full HP: nothing spent
            Assert.Equal(2, Uses(kit));

            Run.Type("tap BagExpand", "frames 10", "tap Item0");   // the potion: hidden for 5 s
            Assert.True(pc.isHiden);
            Assert.Equal(new[] { "Hook", "SteelTrap", null }, Ui.m_itemButtons.Select(b => Held(b.m_object)));
            Run.Type("frames 300");
            Assert.False(pc.isHiden);

            Run.Type("drag MoveTouchArea 400 0");        // facing right
            Obj_Base_NPC npc = Target(Beside(2.5f, 0));
            npc.gameObject.AddComponent<BuffContainer>();
            Run.Type("tap Item0", "frames 1");           // the hook flies right and catches the lighter NPC
            Assert.Equal(MoveState.Freeze, pc.CurrRoleFSMMgr.CurrMoveStateEnum);
            Run.Type("frames 120");
            Assert.InRange(npc.transform.position.x - pc.transform.position.x, 1.5f, 1.9f);   // pulled till the rope is 1 long
            Assert.Equal(MoveState.Normal, pc.CurrRoleFSMMgr.CurrMoveStateEnum);
            Assert.True(hook.transform.position.x > 1000);
            Assert.Equal(2, Uses(hook));
            Run.Type("drag MoveTouchArea -400 0");       // facing left, a wall 3 away: the hook pulls the player to it
            float x = pc.transform.position.x;
            Place<Obj_StoneWall>("StoneWallWhole_Wall_StoneWall_Vertical", Beside(-3, 0));
            Run.Type("tap Item0", "frames 120");
            Assert.InRange(x - pc.transform.position.x, 1f, 2f);
            Assert.Equal(1, Uses(hook));

            Run.Type("tap Item1");                       // a trap under the player
            SteelTrapEffect trap = Object.FindObjectOfType<SteelTrapEffect>();
            Assert.Same(ObjectManager.Instance.m_staticLayer, trap.transform.parent);
            Run.Type("tap Item1");                       // not twice on one spot
            Assert.Equal(1, Uses(Ui.m_itemButtons[1].m_object));
            npc.transform.position = trap.transform.position;
            Run.Type("frames 130");                      // caught: stunned, 5 every 0.5 s for 4 ticks
            Assert.True(trap == null);
            Assert.Equal(30, Hp(npc));

            pc.ChangeHp(-100);                           // dead: the kit no longer heals
            Run.Type("frames 2", "tap Bag");
            Assert.Equal(0, pc.CurrentHp);
            Assert.Equal(2, Uses(kit));
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J35_MapObjectsBreakDropTheirLootAndOpen() {
            PlayerController pc = Start();
            Random.InitState(3);
            Obj_Box box = Place<Obj_Box>("Box_Decorator_Box", Beside(0, -0.8f));
            Run.Type("frames 1", "tap NormalAttack");    // the punch breaks the crate open
            Assert.Equal("Box_Broken(Clone)", box.GetSprite().name);
            Run.Type("frames 30");                       // then its loot: gold and maybe a weapon or an item
            Assert.True(box == null);
            Assert.NotNull(Object.FindObjectOfType<Obj_Gold>());

            var chest = Place<Obj_BigTreasureBox1>("BigTreasureBox1_Decorator_BigTreasureBoxClosed_1_N", Beside(3, 3));
            chest.DoDamageToSelf(5);                     // as a hit does
            Assert.Equal("BigTreasureBox1_Opened(Clone)", chest.GetSprite().name);
            Run.Type("frames 31");
            Assert.True(chest == null);

            Obj_Goods good = Object.FindObjectsOfType<Obj_Goods>().First();
            LORLEDOR_Object goods = good.Good;
            good.DoDamageToSelf(1);
            Assert.Equal("Glass_2(Clone)", good.GetSprite().name);
            good.DoDamageToSelf(1);
            good.DoDamageToSelf(1);                      // the third hit: the goods fall out
            Run.Type("frames 1");
            Assert.Equal("Glass_4(Clone)", good.GetSprite().name);
            Assert.Equal(good.transform.position, goods.transform.position);
            Assert.False(((IPickable)goods).hasPicked);

            Obj_Gold gold = Place<Obj_Gold>("Gold", Beside(0, 3));
            gold.SetCount(15);
            Assert.StartsWith("Gold02", gold.GetSprite().name);   // the sprite of its count
            int money = pc.Money;
            pc.transform.position = gold.transform.position;
            Run.Type("frames 2");
            Assert.Equal(money + 15, pc.Money);

            Obj_Bed bed = Place<Obj_Bed>("Bed_Bed_Bed_1_E", Beside(2, 0));
            var generator = Place<Obj_OxygenGenerator>("OxygenGenerator_Decorator_OxygenGenerator", Beside(-2, 0));
            Run.Type("frames 1");
            bed.DoDamageToSelf(30);
            generator.DoDamageToSelf(20);
            Assert.Equal(0.6f, generator.transform.Find("BloodBar").localScale.x, 3);
            generator.DoDamageToSelf(30);
            Run.Type("frames 5");
            Assert.True(bed == null && generator == null);

            Obj_WoodenDoor door = Object.FindObjectOfType<Obj_WoodenDoor>();
            door.DoDamageToSelf(30);
            Run.Type("frames 1");
            Assert.True(door == null);

            Place<Obj_RiceBag>("DecoratorBreakble2_Decorator_RiceBag_1", Beside(0.8f, 0));
            Run.Type("frames 2", "tap PickButton");      // its one option
            Assert.Equal("下毒", Find<Transform>("OptionsGroup").GetComponentInChildren<OptionButton>().GetComponentInChildren<Text>().text);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J36_AMolotovSetsAWoodenWallOnFireAndTheFireSpreadsToTheNextCombustibles() {
            PlayerController pc = Start();
            Obj_Molotov molotov = Pick<Obj_Molotov>("Molotov");
            var first = Place<Obj_WoodenWall>("WoodenWallHalf_Wall_WoodenWall_Horizontal", Beside(3, -0.5f));
            var second = Place<Obj_WoodenWall>("WoodenWallHalf_Wall_WoodenWall_Horizontal", Beside(4, -0.5f));
            var table = Place<Obj_Combustible_Table>("DecoratorBreakble3_Decorator_Table_1", Beside(5, 0));
            Run.Type("drag ThrowTouchArea 135 0");       // aimed 3 to the right, at the first wall
            Run.Type("frames 60");                       // the throw clip lets go; it lands and bursts into burning pieces
            Assert.True(first.isBurning);
            Assert.NotNull(first.transform.Find("Fire(Clone)"));
            Assert.False(table.isBurning);               // out of the pieces' reach
            Run.Type("frames 480");                      // +30 a second from a burning neighbour
            Assert.True(second.isBurning);
            Assert.True(table.isBurning);
            Assert.True(first.m_currDurability < 100);   // burning wears it down
            Assert.Equal(2, molotov.m_currDurability);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J37_TheBossRoomShutsBehindThePlayerTheBossAppearsAndItsDeathOpensTheExit() {
            Random.InitState(30);                        // the level, and the boss's loot (an aid kit by the exit)
            PlayerController pc = Run.EnterLevel(Multiverse.LORLEDOR.Map.SceneType.EndLand);
            Obj_Trigger[] triggers = Object.FindObjectsOfType<Obj_Trigger>().OrderBy(t => t.triggerType).ToArray();
            Obj_WoodenDoor door = Object.FindObjectsOfType<Obj_WoodenDoor>().OrderBy(d => (d.transform.position - triggers[0].transform.position).sqrMagnitude).First();
            Vector3 doorway = door.transform.position;
            Hierarch boss = Object.FindObjectOfType<Hierarch>();

            pc.transform.position = doorway + new Vector3(0, 0, -1);   // before the door: open it, walk in
            Run.Type("frames 2", "tap PickButton", "drag MoveTouchArea 0 400", "drag MoveTouchArea 0 400");
            Assert.False(door.isClosed);
            Assert.True(triggers[0] == null);            // reached from before the doorway
            Assert.True(pc.transform.position.z < doorway.z);
            Run.Type("frames 250");                      // the scripted walk in, the camera on the door: shut
            Assert.True(door == null);
            Assert.NotEmpty(Object.FindObjectsOfType<Obj_MetalWall>());
            Assert.All(Object.FindObjectsOfType<Obj_MetalWall>(), shut => Assert.Equal(doorway, shut.transform.position));
            Assert.True(pc.transform.position.z > doorway.z + 1);   // inside, the wall behind
            Assert.False(triggers[1] == null);           // short of the boss's trigger
            Run.Type("frames 200");                      // the camera back on the player: control again
            Assert.Equal(MoveState.Normal, pc.CurrRoleFSMMgr.CurrMoveStateEnum);

            for (int i = 0; i < 10 && triggers[1] != null; i++) Run.Type("drag MoveTouchArea 0 400");
            Assert.Equal(MoveState.Freeze, pc.CurrRoleFSMMgr.CurrMoveStateEnum);
            Run.Type("frames 245");                      // the camera on the boss: it appears
            Assert.Equal(boss.transform.position.x, Camera.main.transform.position.x, 1);
            Assert.NotNull(boss.transform.Find("BossAppear(Clone)"));
            Run.Type("frames 185");                      // the camera back on the player: control, the fight
            Assert.Equal(MoveState.Normal, pc.CurrRoleFSMMgr.CurrMoveStateEnum);
            Assert.True(Active("BossName"));
            Assert.Equal("教主", Find<Text>("BossName").text);
            Assert.Equal("BOSSBGM", AudioManager.Instance.m_audioSource.clip.name);

            Obj_Elevator exit = Object.FindObjectOfType<Obj_Elevator>();
            Assert.False(exit.isActive);
            boss.Die();                                  // as its tree does at 0 HP: the boss task is done
            Assert.True(exit.isActive);
            pc.transform.position = exit.transform.position + new Vector3(0, 0, -0.8f);
            Run.Type("frames 2");
            for (int i = 0; i < 5 && !(Ui.m_pickButton.m_object is Obj_Elevator); i++) Run.Type("tap PickButton");   // the boss's loot in reach first
            Assert.Same(exit, Ui.m_pickButton.m_object);
            Run.Type("tap PickButton", "tap OptionButton(Clone)");   // the exit's one option
            Assert.IsType<SettlementUI>(UIController.Instance.PeekUIPanel());
            Assert.Empty(Run.Exceptions());
        }

        /// <summary>An enemy that takes hits and knockbacks (PlayerStage.Npc, its body free to move).</summary>
        static Obj_Base_NPC Target(Vector3 at) {
            Obj_Base_NPC npc = Npc(at);
            npc.GetComponent<Rigidbody>().isKinematic = false;
            npc.GetComponent<Rigidbody>().drag = 10;
            return npc;
        }

        static int Hp(Obj_Base_NPC npc) { return (int)npc.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().GetVariable("currentHP").GetValue(); }
    }
}

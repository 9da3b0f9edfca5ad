/*
 * Drives the player's controls end to end. Each test enters a level through Start and feeds taps,
 * drags, presses and frame counts as text commands through Run.Type. It then reads back the
 * controller's state, the animator's parameters, HUD objects and positions. Order matters inside a
 * test: most checks depend on how many frames have passed since the previous command, so changing
 * one frame count can move a check across a clip's end or a cooldown. Every test ends by asserting
 * that Run.Exceptions is empty, so any exception raised during those frames fails it.
 */
using System.Linq;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Player;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static LORLEDOR.Tests.Player.PlayerStage;

namespace LORLEDOR.Tests.Player {
    /// <summary>The player's jobs (J21-J29), each from PlayerStage.Start through the HUD as a player uses
    /// it; the animators play the Host's controllers (Host/Prefabs/Controllers.cs), whose clips end the
    /// swings, throws, shots and dodges.</summary>
    public class PlayerJobTests : World {
        [Fact]
        public void J21_TheJoystickMovesThePlayerAndReleasingStopsIt() {
            PlayerController pc = Start();
            Vector3 from = pc.transform.position;
            // The stick is pushed fully right and then released. The checks below cover both
            // halves: the move (0.2 to 0.4 along x, z unchanged) and the release (idle, zero
            // velocity). After the release, m_lastDir still holds Right.
            Run.Type("drag MoveTouchArea 400 0");
            Vector3 to = pc.transform.position;
            Assert.InRange(to.x - from.x, 0.2f, 0.4f);
            Assert.Equal(from.z, to.z, 3);
            Assert.Equal(RoleState.Idle, pc.State());
            Assert.Equal(Vector3.zero, pc.Rigidbody.velocity);
            Assert.Equal(CurrentDir.Right, pc.m_lastDir);
            // The animator's Direction float carries the same enum value as m_lastDir, cast to
            // float.
            Assert.Equal((float)CurrentDir.Right, pc.Anim().GetFloat("Direction"));

            Run.Type("drag MoveTouchArea 0 -400", "frames 5");
            Assert.True(pc.transform.position.z < to.z - 0.2f);
            Assert.Equal(CurrentDir.Down, pc.m_lastDir);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J22_AttackTurnsToTheNearestVisibleEnemyAndQueuesTheNextPress() {
            PlayerController pc = Start();
            Vector3 p = pc.transform.position;
            // This enemy is 1.2 away, while the one at (-1.3, -1.3) is about 1.84 away (sqrt(1.3²
            // + 1.3²)). The thin wall (z scale 0.2) at z + 0.7 on the Wall layer stands between
            // the player and the nearer enemy. The turn toward DownLeft therefore shows the wall
            // deciding the target.
            Enemy(p + new Vector3(0, 0, 1.2f));          // nearer, but behind a wall
            GameObject wall = Host.Build.Object("Wall", null, typeof(BoxCollider));
            wall.layer = LayerMask.NameToLayer("Wall");
            wall.transform.position = p + new Vector3(0, 0, 0.7f);
            wall.transform.localScale = new Vector3(1, 1, 0.2f);
            Enemy(p + new Vector3(-1.3f, 0, -1.3f));

            Run.Type("tap NormalAttack");
            Assert.Equal(RoleState.Attack, pc.State());
            // The chosen enemy lies at 45 degrees down-left, so the attack direction's x is -cos
            // 45° ≈ -0.707, checked to two decimals.
            Assert.Equal(CurrentDir.DownLeft, pc.m_curAttackDir);
            Assert.Equal(-0.707f, pc.m_attackDir.x, 2);
            Assert.Equal(0, pc.Anim().GetInteger("AttackType"));
            Assert.True(pc.Anim().GetBool("IsAttacking"));   // the swing's state
            // While the swing runs, the punch hangs under m_hand with its collider on. After the
            // swings end it sits under m_rightHand, as checked further down.
            Obj_Punch punch = pc.GetComponentInChildren<Obj_Punch>();
            Assert.Same(pc.m_attackEvent.m_hand.transform, punch.transform.parent);
            Assert.True(punch.GetComponent<BoxCollider>().enabled);

            // This press is stored in UIManager's input sequence rather than starting a swing. The
            // later check that the queue is empty while the player is still attacking shows the
            // stored press became the second swing.
            Run.Type("tap NormalAttack");                // mid-swing: queued
            Assert.Single(UIManager.Instance.m_inputSequence);
            Run.Type("frames 15");                       // the punch's clip ends it; the recovery replays the press
            Assert.Equal(RoleState.Attack, pc.State());
            Assert.Empty(UIManager.Instance.m_inputSequence);
            Assert.True(pc.Anim().GetBool("IsAttacking"));

            Run.Type("frames 40");                       // the second swing, its recovery (nothing queued), back to idle
            Assert.Equal(RoleState.Idle, pc.State());
            Assert.Equal(MoveState.Normal, pc.CurrRoleFSMMgr.CurrMoveStateEnum);
            Assert.Same(pc.m_attackEvent.m_rightHand.transform, punch.transform.parent);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J23_HoldingTheStrongButtonChargesAndReleasingStrikesHard() {
            PlayerController pc = Start();
            // Equipping the hammer swaps the HUD: StrongAttack shows and NormalAttack hides,
            // matching m_currWeaponType.
            Obj_RocketHammer hammer = Equip<Obj_RocketHammer>("RocketHammer");
            Assert.True(Active("StrongAttack"));
            Assert.False(Active("NormalAttack"));
            Assert.Equal(WeaponType.StrongAttack, pc.m_currWeaponType);

            // A tap releases immediately, so no charge builds and AttackType stays 0.
            Run.Type("tap StrongAttack");                // released before the charge is full: a normal swing
            Assert.Equal(RoleState.Attack, pc.State());
            Assert.Equal(0, pc.Anim().GetInteger("AttackType"));
            Run.Type("frames 40");
            Assert.Equal(RoleState.Idle, pc.State());

            Vector3 from = pc.transform.position;
            // Holding for 40 frames gives AttackType 1 and WeaponStatus 2, and MinDamage switches
            // to m_minStrongDamage. Once the strike's clip ends it is back to m_minNormalDamage,
            // so the strong damage lasts only for that strike.
            Run.Type("press StrongAttack", "frames 40", "lift StrongAttack");   // held past the charge time
            Assert.Equal(RoleState.Attack, pc.State());
            Assert.Equal(1, pc.Anim().GetInteger("AttackType"));
            Assert.Equal(2, hammer.GetComponent<Animator>().GetInteger("WeaponStatus"));
            Assert.Equal(hammer.m_minStrongDamage, hammer.MinDamage);
            Assert.False(pc.m_chargeAnimator.gameObject.activeSelf);
            Assert.Equal(0f, pc.CurrRoleFSMMgr.AccelerationAmount);
            Run.Type("frames 5");                        // the strong attack's dash, toward the facing (down)
            Assert.True(pc.transform.position.z < from.z - 0.2f);
            Run.Type("frames 40");                       // the strike's clip ends it
            Assert.Equal(RoleState.Idle, pc.State());
            Assert.Equal(hammer.m_minNormalDamage, hammer.MinDamage);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J24_DodgeDashesUntilItsClipEndsAndTheButtonCoolsDown() {
            PlayerController pc = Start();
            // The DodgeCoolDown image tracks the cooldown. Ten frames in, its fill reads 0.15 to
            // 0.25 and it is white. A tap 22 frames after the dodge still does nothing. After 50
            // more frames the image is yellow, and the next tap dodges again.
            Image coolDown = Find<Image>("DodgeCoolDown");
            Vector3 from = pc.transform.position;
            Run.Type("tap Dodge", "frames 10");
            Assert.Equal(RoleState.Dodge, pc.State());
            Assert.Equal(MoveState.Acceleration, pc.CurrRoleFSMMgr.CurrMoveStateEnum);
            // The dodge covers more than 0.8 in ten frames.
            Assert.True(pc.transform.position.z < from.z - 0.8f);   // along the facing, at speed + 2
            Assert.InRange(coolDown.fillAmount, 0.15f, 0.25f);
            Assert.Equal(Color.white, coolDown.color);

            Run.Type("frames 12");                       // the dodge's clip ends
            Assert.Equal(RoleState.Idle, pc.State());
            Assert.Equal(Vector3.zero, pc.Rigidbody.velocity);
            Assert.Equal(0f, pc.CurrRoleFSMMgr.AccelerationAmount);
            Run.Type("tap Dodge");                       // still cooling down
            Assert.Equal(RoleState.Idle, pc.State());
            Run.Type("frames 50");
            Assert.Equal(Color.yellow, coolDown.color);
            Run.Type("tap Dodge");
            Assert.Equal(RoleState.Dodge, pc.State());
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J25_DraggingTheThrowAreaAimsAndReleasingThrows() {
            PlayerController pc = Start();
            Obj_Grenade grenade = Equip<Obj_Grenade>("Grenade");
            Assert.True(Active("ThrowTouchArea"));
            Vector3 p = pc.transform.position;

            // The aim point m_endPos lands exactly ThrowDistance to the right at the player's z,
            // and the drag already puts the player in the throw attack.
            Run.Type("drag ThrowTouchArea 135 0");       // to the right, a full stick
            Assert.False(Active("ThrowPoint"));
            Assert.Equal(p.x + grenade.ThrowDistance, pc.m_endPos.x, 2);
            Assert.Equal(p.z, pc.m_endPos.z, 2);
            Assert.Equal(CurrentDir.Right, pc.m_curAttackDir);
            Assert.Equal(RoleState.Attack, pc.State());
            Assert.Equal((int)WeaponType.Throw, pc.Anim().GetInteger("AttackType"));

            // By the time the throw clip releases, the grenade's durability reads 2. The
            // GrenadeController found right after is the flying one: 60 frames later it rests
            // exactly on m_endPos, and 40 frames after that it is inactive.
            Run.Type("frames 15");                       // the throw clip's event lets go
            Assert.Equal(2, grenade.m_currDurability);
            GrenadeController flying = Object.FindObjectOfType<GrenadeController>();
            Run.Type("frames 60");
            Assert.Equal(pc.m_endPos, flying.transform.position);
            Run.Type("frames 40");                       // it goes off after 1.5 s
            Assert.False(flying.gameObject.activeSelf);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J26_HoldingTheGunAimsAtTheNearestEnemy() {
            PlayerController pc = Start();
            Obj_NailGun gun = Equip<Obj_NailGun>("NailGun");
            Transform arm = pc.m_weaponTr;
            GameObject enemy = Enemy(pc.transform.position + new Vector3(1.5f, 0, 1.5f));

            // Pressing AutoFire starts an attack with AttackType 2. Six frames later the firing
            // clip has moved the player into HoldGun.
            Run.Type("press AutoFire");
            Assert.Equal(RoleState.Attack, pc.State());
            Assert.Equal(2, pc.Anim().GetInteger("AttackType"));
            Run.Type("frames 6");                        // the firing clip holds the gun
            Assert.Equal(RoleState.HoldGun, pc.State());
            Assert.Equal(CurrentDir.UpRight, pc.m_lastDir);
            // With the enemy up-right at (+1.5, +1.5), the arm's local z rotation is 315 and its
            // local z offset +0.2. Moved to (-2, 0), the enemy pulls the arm to 90 with offset
            // -0.2 within one frame, so both the angle and the side follow the target every frame.
            Assert.Equal(315f, arm.localEulerAngles.z, 1);
            Assert.Equal(0.2f, arm.localPosition.z, 3);

            enemy.transform.position = pc.transform.position + new Vector3(-2, 0, 0);
            Run.Type("frames 1");
            Assert.Equal(CurrentDir.Left, pc.m_lastDir);
            Assert.Equal(90f, arm.localEulerAngles.z, 1);
            Assert.Equal(-0.2f, arm.localPosition.z, 3);

            Run.Type("frames 20", "lift AutoFire", "frames 8");   // a nail a cycle, then EndHold
            Assert.Equal(RoleState.Idle, pc.State());
            Assert.Equal(-1, gun.GetComponent<Animator>().GetInteger("WeaponStatus"));
            Assert.Equal(38, gun.m_currDurability);      // two nails
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J27_AnEnemyHitHurtsAndKnocksBackAndTheLastOneKills_AfterResurgenceASwingLands() {
            PlayerController pc = Start();
            Vector3 p = pc.transform.position;
            var enemy = new GameObject("Spearman").transform;
            enemy.position = p + new Vector3(-1, 0, 0);
            // The spear is a trigger box carrying WeaponAttack. Its m_NPCTransform is the enemy
            // one unit to the left, so the blow comes from the left. Thirty damage from 100 HP
            // leaves 70, and the HP bar's x scale becomes 0.7.
            var spear = Host.Build.Object("Spear", enemy, typeof(BoxCollider)).AddComponent<Multiverse.LORLEDOR.Player.WeaponAttack>();
            spear.GetComponent<BoxCollider>().isTrigger = true;
            spear.transform.position = p + new Vector3(-0.5f, 0, 0);
            spear.m_NPCTransform = enemy;
            spear.m_damage = 30;
            spear.m_hitEffect = new GameObject("SpearHitEffect");

            // The collider is on for a single frame and then off, so only that frame's contact
            // hurts.
            spear.GetComponent<BoxCollider>().enabled = true;   // the enemy's swing
            Run.Type("frames 1");
            spear.GetComponent<BoxCollider>().enabled = false;
            Assert.Equal(70, pc.CurrentHp);
            Assert.Equal(0.7f, Find<Transform>("PlayerHp").localScale.x, 3);
            Assert.True(Active("HurtFlash"));
            Assert.True(pc.transform.Find("HP").gameObject.activeSelf);
            Run.Type("frames 40");
            // The player is knocked away from the enemy and ends more than 1 to the right after 40
            // frames. By then isBeatingBack is cleared and the flash has gone.
            Assert.True(pc.transform.position.x > p.x + 1f);
            Assert.False(pc.isBeatingBack);
            Assert.False(Active("HurtFlash"));

            // This hit deals 100 to the remaining 70 HP. The spear is moved beside the player's
            // new position because the knockback carried the player away from it.
            spear.m_damage = 100;
            spear.transform.position = pc.transform.position + new Vector3(-0.5f, 0, 0);
            Run.Type("tap NormalAttack");                // killed mid-swing
            spear.GetComponent<BoxCollider>().enabled = true;
            Run.Type("frames 1");
            Assert.Equal(0, pc.CurrentHp);
            Assert.Equal(RoleState.Die, pc.State());
            Assert.True(Active("RestartUI"));
            Run.Type("frames 40");
            Vector3 dead = pc.transform.position;
            // A dead player no longer answers the stick. The 0.05 allowance covers only the
            // knockback still settling.
            Run.Type("drag MoveTouchArea 400 0");
            Assert.True((pc.transform.position - dead).magnitude < 0.05f);   // only the knockback's tail
            Run.Type("frames 140");
            Assert.IsType<SettlementUI>(UIController.Instance.PeekUIPanel());

            Obj_Base_NPC npc = Npc(pc.transform.position + new Vector3(0.8f, 0, 0));
            // After Resurgence, one swing frame against the NPC placed 0.8 to the right drops its
            // currentHP, read from its BehaviorTree variable, below 50.
            Run.Type("tap Resurgence", "frames 2", "tap NormalAttack", "frames 1");   // back, a swing lands
            Assert.Equal(RoleState.Attack, pc.State());
            Assert.True((int)npc.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().GetVariable("currentHP").GetValue() < 50);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J28_BloodSuckHealsOnHitsForItsTimeThenCoolsDown() {
            PlayerController pc = Start();
            // The 20 damage leaves 80 HP, which is the base the heal is measured from below. The
            // 60 frames pass before the skill is tapped.
            pc.DoDamageToSelf(20, Vector2.up);
            Run.Type("frames 60", "tap Skill");
            Assert.True(pc.isSuckingBlood);
            Assert.True(Active("SkillIcon"));
            // Right after the tap, the skill's timer shows 14 and its cooldown fill is empty.
            Assert.Equal("14", Find<Text>("SkillTime").text);
            Assert.Same(pc.transform, pc.BloodSuck.transform.parent);
            Assert.Equal(0f, Find<Image>("SkillCoolDown").fillAmount, 1);

            Obj_Base_NPC npc = Npc(pc.transform.position + new Vector3(0, 0, -0.8f));
            Run.Type("tap NormalAttack", "frames 1");
            int healed = pc.CurrentHp - 80;
            // The range fits half of 3 to 5 rounded down, plus one: 3 gives 2 and 5 gives 3.
            Assert.InRange(healed, 2, 3);                // half the punch's 3-5 damage, plus one
            Assert.Equal(Color.white, pc.GetComponent<SpriteRenderer>().color);

            Run.Type("frames 900");
            Assert.False(pc.isSuckingBlood);
            Assert.False(Active("SkillIcon"));
            // BloodSuck is a Unity object. Its == operator treats a destroyed object as null, so
            // this check uses == rather than Assert.Null.
            Assert.True(pc.BloodSuck == null);
            // A tap right after the skill ends does nothing. Only after another 900 frames does a
            // tap start it again.
            Run.Type("tap Skill");
            Assert.False(pc.isSuckingBlood);
            Run.Type("frames 900", "tap Skill");
            Assert.True(pc.isSuckingBlood);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J29_TheCameraFollowsShakesPansAndShowsTheMaps() {
            PlayerController pc = Start();
            Transform cam = Camera.main.transform;
            Run.Type("drag MoveTouchArea 400 0", "frames 90");
            // After the walk, the camera sits on the player's x at CameraPrefab.Height.
            Assert.Equal(pc.transform.position.x, cam.position.x, 2);
            Assert.Equal(Host.CameraPrefab.Height, cam.position.y, 1);

            Npc(pc.transform.position + new Vector3(0.8f, 0, 0));
            Run.Type("tap NormalAttack");                // the punch lands: "Attack" shakes the camera
            // The shake is measured as the largest z gap between camera and player over eight
            // single frames after the hit, since it shows only briefly.
            float shake = 0;
            for (int i = 0; i < 8; i++) {
                Run.Type("frames 1");
                shake = Mathf.Max(shake, Mathf.Abs(cam.position.z - pc.transform.position.z));
            }
            Assert.True(shake > 0.05f);

            Run.Type("tap DragViewButton");
            Vector3 before = cam.position;
            InputFeed.PointerDown(Host.Show.Find("DragViewArea").gameObject);
            InputFeed.PointerBeginDrag();
            InputFeed.PointerMove(new Vector2(-20, 10));
            Run.Type("frames 2");
            // A pointer move of (-20, 10) shifts the camera by -2 in x and +1 in z: a tenth of the
            // pointer's delta, with screen y mapped to world z.
            Assert.Equal(before.x - 2, cam.position.x, 1);
            Assert.Equal(before.z + 1, cam.position.z, 1);
            InputFeed.PointerUp();
            Run.Type("frames 1", "tap CloseDragView");
            // Closing the drag view brings the camera back onto the player's x.
            Assert.Equal(pc.transform.position.x, cam.position.x, 2);
            Assert.False(Active("DragViewArea"));

            Run.Type("tap OpenMinimap");
            Assert.True(Active("MinimapView"));
            Run.Type("tap CloseMinimap");
            Assert.False(Active("MinimapView"));

            // If no ObjectManager exists, one is created with a 40 x 30 map so the bigmap has
            // sizes to read. With that map, the bigmap camera's x is 40 / 2 = 20 and its
            // orthographic size is max(40, 30) × 0.52 = 20.8.
            if (ObjectManager.Instance == null) {        // the level's (Main_Scene holds it)
                ObjectManager level = new GameObject("ObjectManager").AddComponent<ObjectManager>();
                level.m_mapWidth = 40;
                level.m_mapHeight = 30;
            }
            // Tapping the minimap view pushes the BigmapController panel onto UIController's
            // stack. Closing it pops the panel, after which PeekUIPanel returns null.
            Run.Type("tap OpenMinimap", "tap MinimapView");
            Assert.IsType<BigmapController>(UIController.Instance.PeekUIPanel());
            Camera bigmap = Find<Camera>("BigmapCamera");
            Assert.Equal(ObjectManager.Instance.m_mapWidth / 2, bigmap.transform.position.x);
            Assert.Equal(Mathf.Max(ObjectManager.Instance.m_mapWidth, ObjectManager.Instance.m_mapHeight) * 0.52f, bigmap.orthographicSize, 3);
            Run.Type("tap CloseBigmap");
            Assert.Null(UIController.Instance.PeekUIPanel());
            Assert.Empty(Run.Exceptions());
        }
    }
}

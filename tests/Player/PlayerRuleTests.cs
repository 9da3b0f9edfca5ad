using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using Xunit;
using static LORLEDOR.Tests.Player.PlayerStage;

namespace LORLEDOR.Tests.Player {
    /// <summary>The rules the player's jobs rest on: direction bands, the state machine's transitions and
    /// freeze rules, damage and its immunities, death, and a player that comes back.</summary>
    public class PlayerRuleTests : World {
        static Vector2 Degrees(float a) { return new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)); }

        [Fact]
        public void EightWayBandsMeetAtTheirBoundaries() {
            PlayerController pc = Start();
            // GetRotateByVector is the angle from +x less 90; the eight-way snap rounds to the nearest 45.
            Assert.Equal(-135f, pc.GetEightDirRotateByVector(Degrees(-66)));    // -156: nearer -135 than -180
            Assert.Equal(-180f, pc.GetEightDirRotateByVector(Degrees(-68.5f)));
            Assert.Equal(-90f, pc.GetEightDirRotateByVector(Degrees(-22)));
            Assert.Equal(135f, pc.GetEightDirRotateByVector(Degrees(-135 + 360)));
            Assert.Equal(CurrentDir.Right, AnimationController.GetAnimEightDirByVector(new Vector2(1, 0.3f)));
            Assert.Equal(CurrentDir.UpLeft, AnimationController.GetAnimEightDirByVector(new Vector2(-1, 1)));
            Assert.Equal(CurrentDir.Down, AnimationController.GetAnimEightDirByVector(new Vector2(-0.1f, -1)));
            Assert.Equal(CurrentDir.Right, AnimationController.GetAnimFourDirByVector(new Vector2(1, -0.9f)));
            Assert.Equal(CurrentDir.Down, AnimationController.GetAnimFourDirByVector(new Vector2(0.9f, -1)));
        }

        [Fact]
        public void StatesHoldOrYieldAndFreezesKeepTheStrongest() {
            PlayerController pc = Start();
            Multiverse.LORLEDOR.Player.RoleFSMManager fsm = pc.CurrRoleFSMMgr;
            pc.ToCharge();                               // the Punch cannot charge
            Assert.Equal(RoleState.Idle, pc.State());
            Equip<Obj_RocketHammer>("RocketHammer");
            pc.ToCharge();
            pc.ToIdle();                                 // a charge is left only by its own way out
            pc.ToMove(new Vector2(0, 1));
            Assert.Equal(RoleState.Charge, pc.State());
            Assert.Equal(CurrentDir.Up, pc.m_lastDir);   // but it turns
            pc.ToAttack();
            Assert.Equal(RoleState.Attack, pc.State());
            pc.ToDodge();
            pc.ToMove(new Vector2(1, 0));
            Assert.Equal(RoleState.Dodge, pc.State());

            fsm.ChangeToNormal();
            pc.EscapadeForce = 5;
            Assert.True(fsm.ChangeToFreeze(FreezeType.CanEscapade));
            Assert.False(fsm.ChangeToFreeze(FreezeType.CanAddForce));
            Assert.False(pc.AddForce(Vector3.right, ForceMode.VelocityChange, 5));
            Assert.True(pc.AddForce(Vector3.right, ForceMode.VelocityChange, 6));
            Assert.False(pc.DoEscapade(4));
            Assert.True(pc.DoEscapade(5));
            Assert.Equal(MoveState.Normal, fsm.CurrMoveStateEnum);
            Assert.True(fsm.ChangeToFreeze(FreezeType.Immovability));
            Assert.False(pc.AddForce(Vector3.right, ForceMode.VelocityChange, 100));
            Assert.False(pc.DoEscapade(100));
        }

        [Fact]
        public void DamageSparesTheDodgingTheLockedAndTheDeadAndDeathStopsControl() {
            PlayerController pc = Start();
            Run.Type("tap Dodge");
            pc.DoDamageToSelf(30, Vector2.up);
            Assert.Equal(100, pc.CurrentHp);
            Run.Type("frames 25");                       // the dodge's clip ends
            Common.Instance.m_isLockHp = true;
            pc.DoDamageToSelf(30, Vector2.up);
            Assert.Equal(100, pc.CurrentHp);
            Common.Instance.m_isLockHp = false;

            pc.ToMove(new Vector2(1, 0));                // a hit that does not kill keeps the run going
            pc.DoDamageToSelf(30, Vector2.up);
            Assert.Equal(RoleState.Move, pc.State());
            Assert.True(pc.m_isGod);

            Common.Instance.SendMessage("AddHp", -100);  // death by losing HP, as the debugger's Addhp sends it (Common.AddHp → ChangeHp)
            Assert.Equal(0, pc.CurrentHp);
            Assert.Equal(RoleState.Die, pc.State());
            Assert.True(Active("RestartUI"));
            pc.DoDamageToSelf(30, Vector2.up);
            Assert.Equal(0, pc.CurrentHp);
            pc.ToMove(new Vector2(1, 0));
            Assert.Equal(RoleState.Die, pc.State());
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void APlayerThatComesBackIsTheOnlyOneToThrow() {
            Start();
            // Back to town as SettlementUI.BackToStartScene does (less the level's managers), then a new run.
            UIManager.Instance.Init();
            UIController.Instance.Init();
            CharacterManager.Instance.Init();
            Run.Type("frames 2", "tap StartText", "frames 15", "tap StartGame", "frames 3");
            PlayerController pc = UIManager.Instance.m_playerController;
            Obj_Grenade grenade = Equip<Obj_Grenade>("Grenade");
            Run.Type("drag ThrowTouchArea 135 0", "frames 15");
            Assert.Equal(2, grenade.m_currDurability);
            Assert.Single(Object.FindObjectsOfType<GrenadeController>());
            Assert.Empty(Run.Exceptions());
        }
    }
}

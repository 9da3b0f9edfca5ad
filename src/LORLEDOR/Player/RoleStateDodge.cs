/*
 * Performs a dodge: entering ends the weapon's attack, cuts off an attack animation, takes the
 * direction from movement input or else from facing, plays the four-direction dodge animation and
 * speeds up in Acceleration with the direction fixed. Once the dodge animation ends it returns to
 * Idle, and leaving undoes the boost and stops the body.
 */
using UnityEngine;
using DG.Tweening;

namespace Multiverse.LORLEDOR.Player
{
    public class RoleStateDodge : RoleStateAbstract
    {
        private Vector2 m_dodgeDir;

        public RoleStateDodge(RoleFSMManager roleFSMMgr) : base(roleFSMMgr)
        {
            m_dodgeDir = Vector2.down;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            if(CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon is Obj_Punch)
            {
                ((Obj_Punch)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).EndAttack();
            }
            else
            {
                ((Obj_Base_Weapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).EndAttack();
            }
            if (CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.Attack))
            {
                CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.BreakAnimation();
            }
            CurrentDir _dodgeDir;
            if (CurrRoleFSMMgr.CurrRoleCtrl.IsMoving)
            {
                // Input wins over facing; both are normalized, so (3, 4) becomes (0.6, 0.8), then
                // mapped to one of four animation directions.
                m_dodgeDir = CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir.normalized;
                _dodgeDir = AnimationController.GetAnimFourDirByVector(m_dodgeDir);
            }
            else
            {
                m_dodgeDir = CurrRoleFSMMgr.CurrRoleCtrl.GetAnimDirection().normalized;
                _dodgeDir = AnimationController.GetAnimFourDirByVector(m_dodgeDir);
            }
            CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Dodge, _dodgeDir, 0);

            // Must stay matched with the minus 2 in OnLeave: AccelerationAmount goes from 0 to 2
            // here and back to 0 on leave.
            CurrRoleFSMMgr.IncreaseSpeed(2f);

            CurrRoleFSMMgr.ChangeToAcceleration(false);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            //animationController闪避动画是否结束
            if (!CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.Dodge))
            {
                CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
            }
        }

        public override void OnLeave()
        {
            base.OnLeave();
            CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir = Vector2.zero;
            CurrRoleFSMMgr.IncreaseSpeed(-2f);

            CurrRoleFSMMgr.ChangeToNormal();

            // Zeroing velocity after the switch to Normal keeps the dodge momentum from carrying
            // over.
            CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = Vector3.zero;

            Debug.Log("dodge");
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }
    }
}

/*
 * Charges a special attack while the player moves slowly. Entering clears the charge flag, shows
 * the charge effect, loads the countdown from m_chargeTime, cuts speed and switches movement to
 * Acceleration with direction changes allowed. Each frame it keeps a move or idle animation facing
 * the right way and counts down; at zero it plays the ready sound, flickers the material and hides
 * the effect once. Leaving sets isChargeComplete to whether the countdown finished, which the
 * attack state's bare-hand branch reads, then restores speed and normal movement.
 */
using UnityEngine;
using DG.Tweening;

namespace Multiverse.LORLEDOR.Player
{
    public class RoleStateCharge : RoleStateAbstract
    {
        private float m_timer;
        private Tween tween;
        private int m_dir;
        private Vector2 move_dir;
        /// <summary>
        /// Lets the effects at zero play only once per charge.
        /// </summary>
        private bool m_isChargeFinish;
        private float m_speedReduce;

        public RoleStateCharge(RoleFSMManager roleFSMMgr) : base(roleFSMMgr)
        {

        }

        public override void OnEnter()
        {
            base.OnEnter();
            CurrRoleFSMMgr.CurrRoleCtrl.isChargeComplete = false;
            m_isChargeFinish = false;

            CurrRoleFSMMgr.CurrRoleCtrl.FindTarget();
            CurrRoleFSMMgr.CurrRoleCtrl.m_chargeAnimator.gameObject.SetActive(true);
            CurrRoleFSMMgr.CurrRoleCtrl.m_chargeAnimator.enabled = true;

            m_timer = CurrRoleFSMMgr.CurrRoleCtrl.m_chargeTime;
            m_dir = (int)CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir;

            CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

            if (CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.Weapon.GetComponent<IWeapon>().WeaponType == WeaponType.StrongAttack)
            {
                CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.Weapon.GetComponent<Obj_Base_Weapon>().StartCharge();
            }

            // Lowers speed by 40% of MoveSpeed, e.g. 5 to 3 if nothing else changes it; OnLeave
            // adds the same stored amount back.
            m_speedReduce = CurrRoleFSMMgr.CurrRoleCtrl.MoveSpeed * 0.4f;
            CurrRoleFSMMgr.IncreaseSpeed(-m_speedReduce);

            CurrRoleFSMMgr.ChangeToAcceleration(true);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (CurrRoleFSMMgr.CurrRoleCtrl.IsMoving)
            {
                // While moving, the Move animation is set again only when the move direction
                // changed or the animator is still Idle, so it is not restarted every frame.
                if (m_dir != (int)CurrRoleFSMMgr.CurrRoleCtrl.m_curMoveDir
                    || CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.Idle))
                {
                    m_dir = (int)CurrRoleFSMMgr.CurrRoleCtrl.m_curMoveDir;
                    CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Move, (CurrentDir)m_dir, 0);
                }
            }
            else
            {
                // When still, it switches to Idle facing m_lastDir if the animator is in Move or
                // the stored direction differs from the move direction.
                if (m_dir != (int)CurrRoleFSMMgr.CurrRoleCtrl.m_curMoveDir
                    || CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.Move))
                {
                    m_dir = (int)CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir;
                    CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Idle, (CurrentDir)m_dir, 0);
                }
            }

            m_timer -= Time.deltaTime;

            // With m_chargeTime 1.5 at 60 frames per second, about 90 frames pass before this
            // runs.
            if (m_timer <= 0 && !m_isChargeFinish)
            {
                m_isChargeFinish = true;
                CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetFlicherMaterial();
                MonoSingleton<AudioManager>.Instance.m_chargeAudioSource.Stop();
                MonoSingleton<AudioManager>.Instance.PlaySound("SpecialAttack_Ready_Done", AudioType.Charge);
                CurrRoleFSMMgr.CurrRoleCtrl.m_chargeAnimator.enabled = false;
                CurrRoleFSMMgr.CurrRoleCtrl.m_chargeAnimator.gameObject.SetActive(false);
            }
        }

        public override void OnLeave()
        {
            base.OnLeave();
            CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetDefaultMaterial();
            CurrRoleFSMMgr.CurrRoleCtrl.m_chargeAnimator.enabled = false;
            CurrRoleFSMMgr.CurrRoleCtrl.m_chargeAnimator.gameObject.SetActive(false);
            // Leaving before zero, for example with 0.2 seconds left, gives a normal attack; the
            // flag is set before the next state's OnEnter runs.
            if (m_timer <= 0)
            {
                CurrRoleFSMMgr.CurrRoleCtrl.isChargeComplete = true;
            }
            else
            {
                CurrRoleFSMMgr.CurrRoleCtrl.isChargeComplete = false;
            }
            CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetDefaultMaterial();
            if (CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.Weapon.GetComponent<IWeapon>().WeaponType == WeaponType.StrongAttack)
            {
                CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.Weapon.GetComponent<Obj_Base_Weapon>().EndCharge();
            }

            CurrRoleFSMMgr.IncreaseSpeed(m_speedReduce);

            CurrRoleFSMMgr.ChangeToNormal();

        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }
    }
}

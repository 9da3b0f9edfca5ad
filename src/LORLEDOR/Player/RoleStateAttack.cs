/*
 * Carries out one attack with the player's current weapon. OnEnter branches on the weapon type:
 * auto-fire and hold-fire aim and start the weapon at once, throw only plays the animation and
 * waits for a DoThrow event to release the weapon, and bare hands strike normally or charged
 * depending on the flag the charge state leaves behind. Each frame the state returns to Idle once
 * the animator is out of Attack and AttackDelay, and an AttackAnimationFinish event does the same
 * unless the player is dying, charging or dodging. Both event handlers stay attached to the event
 * manager until RemoveDistributor detaches them.
 */
using UnityEngine;
using System.Collections;

namespace Multiverse.LORLEDOR.Player
{
    public class RoleStateAttack : RoleStateAbstract, IDistributor
    {
        /// <summary>
        /// Direction the attack started in; it selects the attack animation and is copied to
        /// m_lastDir, which the charge state later reads for facing.
        /// </summary>
        public CurrentDir m_attackDirToInt;
        private float m_dartleVelocity;
        private Vector2 move_dir;

        /// <summary>
        /// Listeners are added once per instance, and the manager builds one attack state, so each
        /// event runs its handler once; RemoveDistributor takes them off when the player goes.
        /// </summary>
        public RoleStateAttack(RoleFSMManager roleFSMMgr) : base(roleFSMMgr)
        {
            // Declares the Attack event that OnEnter dispatches under the name m_eventType
            // returns.
            RegisterDistributor();

            MonoSingleton<EventManager>.Instance.AddEvent("DoThrow");
            MonoSingleton<EventManager>.Instance.AddEventListener("DoThrow", DoThrowAttack);

            MonoSingleton<EventManager>.Instance.AddEvent("AttackAnimationFinish");
            MonoSingleton<EventManager>.Instance.AddEventListener("AttackAnimationFinish", AttackFinish);
        }

        /// <summary>
        /// IDistributor event name; the getter always returns Attack and the setter discards its
        /// value.
        /// </summary>
        public string m_eventType
        {
            get { return "Attack"; }
            set { }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            //自动开火
            if (CurrRoleFSMMgr.CurrRoleCtrl.m_currWeaponType == WeaponType.AutoFire)
            {
                CurrRoleFSMMgr.CurrRoleCtrl.FindTarget();
                // The aim angle is used twice: with 90 degrees about X as the bullet rotation, and
                // alone about Z as the weapon transform's local rotation.
                Quaternion _rotate = Quaternion.Euler(new Vector3(90, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetRotateByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir)));
                ((Obj_Base_RangedWeapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).DoMoveWeaponToAttackHand();
                CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localRotation = Quaternion.Euler(new Vector3(0, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetRotateByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir)));
                //修复动画异常
                if (CurrRoleFSMMgr.CurrRoleCtrl.IsMoving == false)
                {
                    System.Collections.Hashtable _hash = new System.Collections.Hashtable();
                    _hash.Add("Direction", CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir * 0.3f);
                    MonoSingleton<EventManager>.Instance.DispatchEvent(m_eventType, _hash);
                }
                m_attackDirToInt = CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir;
                CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir = m_attackDirToInt;
                ((Obj_Base_RangedWeapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).SetBulletRotation(_rotate, CurrRoleFSMMgr.CurrRoleCtrl.transform);
                ((Obj_Base_RangedWeapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).StartAttack();
                CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Attack, m_attackDirToInt, 2);
                // Returning here skips the m_moveDir reset at the end, so auto-fire keeps the
                // player's movement input, while every other branch clears it.
                return;
            }
            //持续开火
            else if (CurrRoleFSMMgr.CurrRoleCtrl.m_currWeaponType == WeaponType.HoldFire)
            {
                CurrRoleFSMMgr.CurrRoleCtrl.FindTarget();
                // Hold-fire covers both ranged and melee weapons: only the ranged one gets a
                // bullet rotation, taken from the eight-direction angle, and both reset the weapon
                // transform's rotation to zero.
                if (CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon is Obj_Base_RangedWeapon)
                {
                    ((Obj_Base_RangedWeapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).DoMoveWeaponToAttackHand();
                    CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localRotation = Quaternion.Euler(Vector3.zero);
                    //播放攻击动画
                    m_attackDirToInt = CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir;
                    CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir = CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir;
                    Quaternion _rotate = Quaternion.Euler(new Vector3(90, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetEightDirRotateByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir)));
                    ((Obj_Base_RangedWeapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).SetBulletRotation(_rotate, CurrRoleFSMMgr.CurrRoleCtrl.transform);
                    ((Obj_Base_RangedWeapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).StartAttack();
                    CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Attack, m_attackDirToInt, 2);
                }
                else
                {
                    ((Obj_Base_MeleeWeapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).DoMoveWeaponToAttackHand();
                    CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localRotation = Quaternion.Euler(Vector3.zero);
                    //播放攻击动画
                    m_attackDirToInt = CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir;
                    CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir = CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir;
                    ((Obj_Base_MeleeWeapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).StartAttack();
                    CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Attack, m_attackDirToInt, 2);
                }
            }
            //飞行武器
            else if (CurrRoleFSMMgr.CurrRoleCtrl.m_currWeaponType == WeaponType.Throw)
            {
                // No weapon call starts here: the weapon is released in DoThrowAttack when DoThrow
                // fires, and the animation variant is the weapon type's integer value instead of
                // the fixed 2 the firing branches pass.
                Quaternion _rotate = Quaternion.Euler(new Vector3(90, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetRotateByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir)));
                CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localRotation = Quaternion.Euler(new Vector3(0, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetRotateByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir)));
                m_attackDirToInt = CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir;
                CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir = m_attackDirToInt;
                CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Attack, m_attackDirToInt, (int)CurrRoleFSMMgr.CurrRoleCtrl.m_currWeaponType);
            }
            //徒手攻击
            else
            {
                // isChargeComplete is set by the charge state's OnLeave only when its countdown
                // reached zero; false gives the normal strike with animation variant 0, true the
                // charged one with variant 1.
                if (!CurrRoleFSMMgr.CurrRoleCtrl.isChargeComplete)
                {
                    CurrRoleFSMMgr.CurrRoleCtrl.FindTarget();
                    CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localRotation = Quaternion.Euler(new Vector3(0, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetRotateByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir)));
                    m_attackDirToInt = CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir;
                    CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Attack, m_attackDirToInt, 0);
                    // A punch component gets its own StartAttack; any other weapon goes through
                    // Obj_Base_Weapon.
                    if (CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.Weapon.GetComponent<LORLEDOR_Object>() is Obj_Punch)
                    {
                        CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.Weapon.GetComponent<Obj_Punch>().StartAttack();
                    }
                    else
                    {
                        CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.Weapon.GetComponent<Obj_Base_Weapon>().StartAttack();
                    }
                    CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir = CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir;
                }
                else if (CurrRoleFSMMgr.CurrRoleCtrl.isChargeComplete)
                {
                    CurrRoleFSMMgr.CurrRoleCtrl.FindTarget();
                    CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localRotation = Quaternion.Euler(new Vector3(0, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetRotateByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir)));
                    m_attackDirToInt = CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir;
                    CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Attack, m_attackDirToInt, 1);
                    //蓄力攻击
                    if (CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.Weapon.GetComponent<IWeapon>().WeaponType == WeaponType.StrongAttack)
                    {
                        // Only a StrongAttack weapon gets StartStrongAttack; any other weapon
                        // plays the charged animation with no weapon call.
                        CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.Weapon.GetComponent<Obj_Base_Weapon>().StartStrongAttack();
                    }
                }
            }

            //清空数据
            CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir = Vector2.zero;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            //进入IDLE状态
            if (!CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.Attack) && !CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.AttackDelay))
            {
                Debug.Log("not attack");
                CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir = Vector2.zero;
                CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
            }
        }

        public override void OnLeave()
        {
            base.OnLeave();
            // Clearing the flag makes the next bare-hand attack a normal one unless the charge
            // state completes again.
            CurrRoleFSMMgr.CurrRoleCtrl.isChargeComplete = false;

        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
            move_dir = CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir;
            // While a charged attack runs, fixed updates leave its animation untouched.
            if (CurrRoleFSMMgr.CurrRoleCtrl.isChargeComplete)
            {
                return;
            }
            // Auto-fire overwrites the body animation every physics step with Move or Idle
            // according to IsMoving, passing no direction; weapon types other than auto-fire and
            // hold-fire get nothing here.
            if (CurrRoleFSMMgr.CurrRoleCtrl.m_currWeaponType == WeaponType.AutoFire)
            {
                if (CurrRoleFSMMgr.CurrRoleCtrl.IsMoving)
                {
                    CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Move, 0);
                }
                else
                {
                    CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Idle, 0);
                }
            }
            else if (CurrRoleFSMMgr.CurrRoleCtrl.m_currWeaponType.Equals(WeaponType.HoldFire))
            {
                // Hold-fire switches only on a mismatch, moving while Idle or standing while Move,
                // and passes m_curAttackDir as the direction.
                if (CurrRoleFSMMgr.CurrRoleCtrl.IsMoving)
                {
                    if (CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.Idle))
                    {
                        CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Move, CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir, 0);
                    }
                }
                else
                {
                    if (CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.Move))
                    {
                        CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Idle, CurrRoleFSMMgr.CurrRoleCtrl.m_curAttackDir, 0);
                    }
                }
            }
        }

        public void RegisterDistributor()
        {
            MonoSingleton<EventManager>.Instance.AddEvent("Attack");
        }

        public void RemoveDistributor()
        {
            // Only the two listeners are removed; the event names stay registered with the event
            // manager.
            MonoSingleton<EventManager>.Instance.RemoveEventListener("DoThrow", DoThrowAttack);
            MonoSingleton<EventManager>.Instance.RemoveEventListener("AttackAnimationFinish", AttackFinish);
        }

        //攻击扔出事件
        private void DoThrowAttack(System.Collections.Hashtable _args)
        {
            // The args table is ignored and the aim is read again when the event fires, not taken
            // from OnEnter; the handler runs whatever the current role state is.
            Quaternion _rotate = Quaternion.Euler(new Vector3(90, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetRotateByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir)));
            ((Obj_Base_ThrowWeapon)CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon).DoHit(CurrRoleFSMMgr.CurrRoleCtrl.transform, _rotate, CurrRoleFSMMgr.CurrRoleCtrl.m_attackDir, CurrRoleFSMMgr.CurrRoleCtrl.m_endPos);
        }

        private void AttackFinish(System.Collections.Hashtable _args)
        {
            // Movement input is cleared in every case; the switch to Idle is skipped in Die,
            // Charge and Dodge so a late finish event cannot cancel them.
            CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir = Vector2.zero;
            if (!CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
            {
                if (!CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Charge))
                {
                    if (!CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Dodge))
                    {
                        CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
                    }
                }
            }
        }
    }
}

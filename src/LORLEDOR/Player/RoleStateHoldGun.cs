/*
 * Aims the role while it holds a ranged weapon. Each frame it looks for the nearest visible enemy
 * and turns the body animation and the weapon toward it, or toward the walking direction when no
 * enemy is found. Entry falls back to Idle if the weapon is worn out, and Update returns to Idle
 * once the shooting animation stops. Leaving clears the queued input, stops the body and ends the
 * weapon's attack. Weapon placement and which hand shows are both chosen from the weapon's z
 * rotation.
 */
namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;
    using Multiverse.LORLEDOR.UI;

    public class RoleStateHoldGun : RoleStateAbstract
    {
        /// <summary>
        /// Set on entry and again after every aim update, from the weapon's z angle.
        /// </summary>
        private bool m_mirrorDirection;

        /// <summary>
        /// Eight-way direction of the last aim at a target, also copied into the role's last
        /// facing.
        /// </summary>
        private CurrentDir m_lastAttackDir;
        private Vector2 move_dir;

        public RoleStateHoldGun(RoleFSMManager roleFSMMgr)
            : base(roleFSMMgr)
        { }

        public override void OnEnter()
        {
            base.OnEnter();

            Debug.Log("HoldGun");

            // A weapon with no durability left breaks off the animation and asks for Idle, but the
            // method still goes on to set the mirror flag.
            if ((CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon as IDurable).m_currItemDurability <= 0)
            {
                CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.BreakAnimation();
                CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
            }

            // The band from 67.5 exclusive to 292.5 inclusive is the same one the update code uses
            // to choose where the weapon sits.
            if (CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z > 67.5 && CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z <= 292.5)
            {
                m_mirrorDirection = false;
            }
            else
            {

                m_mirrorDirection = true;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // The state change is requested, but the aiming below still runs for this frame.
            if (!CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.IsAnimationType(AnimationType.IsShooting))
            {
                CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);

            }

            // The search radius is four times the auto-attack distance and also serves as the
            // running best distance. Each accepted target shrinks it, so only a closer target can
            // replace the current one.
            float nearestDistance = CurrRoleFSMMgr.CurrRoleCtrl.m_autoAttackDistance * 4f;
            Collider[] hintColliders = Physics.OverlapSphere(CurrRoleFSMMgr.CurrRoleCtrl.transform.position, nearestDistance);
            if (hintColliders.Length == 0)
            {
                return;
            }

            Transform enemyTr = null;

            for (int i = 0; i < hintColliders.Length; ++i)
            {
                // Targets are colliders tagged Enemy, or tagged NPC whose parent NPC component
                // marks them as a rival.
                if (hintColliders[i].gameObject.CompareTag("Enemy") || (hintColliders[i].gameObject.CompareTag("NPC") && hintColliders[i].gameObject.GetComponentInParent<Obj_Base_NPC>().m_isRival))
                {
                    float distance = Vector3.Distance(hintColliders[i].gameObject.transform.position, CurrRoleFSMMgr.CurrRoleCtrl.transform.position);
                    if (distance < nearestDistance)
                    {

                        RaycastHit roleToTargetInfo;

                        // Line of sight is checked with a ray toward the target, tested only
                        // against layers 15 and 17 and reaching one unit past the current best
                        // distance. The ray must hit the target's own object first, so anything in
                        // between on those layers blocks it.
                        bool isHit = Physics.Raycast(CurrRoleFSMMgr.CurrRoleCtrl.transform.position, hintColliders[i].gameObject.transform.position - CurrRoleFSMMgr.CurrRoleCtrl.transform.position, out roleToTargetInfo, nearestDistance + 1f, (1 << 15) | (1 << 17));
                        if (isHit)
                        {
                            if (roleToTargetInfo.transform.gameObject == hintColliders[i].gameObject)
                            {
                                nearestDistance = distance;

                                enemyTr = hintColliders[i].gameObject.transform;
                            }
                        }
                    }
                }
            }

            if (enemyTr == null)
            {
                // With no target, aim follows movement only while the role is moving; a standing
                // role keeps its current weapon pose.
                if (CurrRoleFSMMgr.CurrRoleCtrl.IsMoving)
                {
                    // update Animation
                    CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Move, AnimationController.GetAnimEightDirByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir), 0);

                    CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir = AnimationController.GetAnimEightDirByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir);


                    CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localRotation = Quaternion.Euler(new Vector3(0, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetRotateByVector(CurrRoleFSMMgr.CurrRoleCtrl.m_moveDir)));

                    // Angles in (67.5, 292.5] put the weapon at local z -0.2 and all other angles
                    // at +0.2; for example, 200 degrees gives -0.2 and 30 degrees gives +0.2.
                    if (CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z > 67.5 && CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z <= 292.5)
                    {
                        m_mirrorDirection = true;
                        CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localPosition = new Vector3(0f, -0.1f, -0.2f);
                    }
                    else if (CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z <= 67.5 || CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z > 292.5)
                    {
                        m_mirrorDirection = false;
                        CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localPosition = new Vector3(0, -0.1f, 0.2f);
                    }

                    // A value of 0 turns hand switching off and is never changed here. Otherwise
                    // 157.5 degrees or more shows the left hand and stores 2, and anything lower
                    // shows the right hand and stores 1, so 200 gives the left hand and 30 the
                    // right.
                    if (CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_visibilityOfHandUnderArm != 0)
                    {
                        if (CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z >= 90 + 67.5f)
                        {
                            CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_leftHand.SetActive(true);
                            CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_rightHand.SetActive(false);
                            CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_visibilityOfHandUnderArm = 2;
                        }
                        else
                        {
                            CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_leftHand.SetActive(false);
                            CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_rightHand.SetActive(true);
                            CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_visibilityOfHandUnderArm = 1;
                        }
                    }
                }
                return;
            }


            // The target direction is flattened to the ground plane by taking x and z, and the
            // body animation faces it whether the role is walking or standing.
            Vector3 dir = enemyTr.position - CurrRoleFSMMgr.CurrRoleCtrl.transform.position;

            dir.Normalize();

            Vector2 endDir = new Vector2(dir.x, dir.z);
            if (CurrRoleFSMMgr.CurrRoleCtrl.IsMoving)
            {
                CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Move, AnimationController.GetAnimEightDirByVector(endDir), 0);
            }
            else
            {
                CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Idle, AnimationController.GetAnimEightDirByVector(endDir), 0);

            }
            m_lastAttackDir = AnimationController.GetAnimEightDirByVector(endDir);
            // Copying the aim into the last facing makes a later Idle face where the role last
            // aimed.
            CurrRoleFSMMgr.CurrRoleCtrl.m_lastDir = m_lastAttackDir;

            CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localRotation = Quaternion.Euler(new Vector3(0, 0, CurrRoleFSMMgr.CurrRoleCtrl.GetRotateByVector(endDir)));

            if (CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z > 67.5 && CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z <= 292.5)
            {
                m_mirrorDirection = true;
                CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localPosition = new Vector3(0f, -0.1f, -0.2f);
            }
            else if (CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z <= 67.5 || CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z > 292.5)
            {
                m_mirrorDirection = false;
                CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localPosition = new Vector3(0, -0.1f, 0.2f);
            }

            if (CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_visibilityOfHandUnderArm != 0)
            {
                if (CurrRoleFSMMgr.CurrRoleCtrl.m_weaponTr.localEulerAngles.z >= 90 + 67.5f)
                {
                    CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_leftHand.SetActive(true);
                    CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_rightHand.SetActive(false);
                    CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_visibilityOfHandUnderArm = 2;
                }
                else
                {
                    CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_leftHand.SetActive(false);
                    CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_rightHand.SetActive(true);
                    CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_visibilityOfHandUnderArm = 1;
                }
            }

        }

        /// <summary>
        /// Left empty without calling the base hook, so no physics step runs in this state.
        /// </summary>
        public override void OnFixedUpdate()
        {

        }

        public override void OnLeave()
        {

            // Queued input is cleared first so nothing buffered while aiming carries into the next
            // state.
            MonoSingleton<UIManager>.Instance.m_inputSequence.Clear();

            base.OnLeave();
            Debug.Log("stopHoldGun");
            CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = Vector3.zero;

            (CurrRoleFSMMgr.CurrRoleCtrl.m_attackEvent.m_weapon as Obj_Base_RangedWeapon).EndAttack();
        }
    }
}

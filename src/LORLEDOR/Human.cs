/*
 * Defines a human enemy with hit points, a sword of limited durability and helpers for its Seek
 * and Attack steps, which switch m_state between them. Seek walks the NavMeshAgent toward the
 * target and moves to Attack once close while the sword has durability, or punches when it has
 * none. Attack plays directional arm animations named through m_name and goes back to Seek when
 * the target leaves range or the sword is used up. Damage lowers hit points and rescales the blood
 * bar, and at zero or below clears all buffs and destroys the GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// Shared base that only adds the current AI state, starting at Idle.
    /// </summary>
    public class AIBase : LORLEDOR_Object
    {
        public AIStatus m_state = AIStatus.Idle;
    }

    public class Human : AIBase, IBreakable
    {
        public int m_maxHp = 100;
        public int m_currentHp = 100;

        public Transform m_bloodBar;
        public Transform m_target;

        public AIWeapon m_weapon;
        public AIDiraction m_currentDir;
        public AIDiraction m_lastDir;

        public Animator m_armAnimator;
        public Animator m_bodyAnimator;

        public float m_viewAngle = 180;
        public float m_viewDistance = 2;
        public float m_trackingSpeed = 80;
        public float m_currentTime = 0;
        public float m_arriveDistance = 2;

        public Transform m_launcher;
        public Transform m_punch;

        public Rigidbody m_rigidbody;

        public int m_swordsDur = 5;

        public bool m_canAttack = true;
        public float m_attackCD = 1;

        public HumanType m_type;

        public bool m_isDie = false;

        public NavMeshAgent m_navMeshAgent;

        protected virtual void Start()
        {
            m_navMeshAgent = GetComponent<NavMeshAgent>();
        }

        /// <summary>
        /// Durability for IBreakable maps straight onto the maximum hit points, and
        /// m_currDurability below onto the current ones.
        /// </summary>
        public int m_durability
        {
            get
            {
                return m_maxHp;
            }
            set
            {
                m_maxHp = value;
            }
        }

        public int m_currDurability
        {
            get
            {
                return m_currentHp;
            }
            set
            {
                m_currentHp = value;
            }
        }

        public void DoDamageToSelf(int _damageAmount)
        {
            m_currentHp -= _damageAmount;

            // Zero or below breaks the object, so the blood bar is only rescaled while it
            // survives.
            if (m_currentHp <= 0)
            {
                DoBreak();
            }
            else
            {
                UpdateBloodUI();
            }
        }

        public void DoBreak()
        {
            // m_isDie guards the buff cleanup so a second break does not clear buffs again; the
            // GameObject is destroyed either way.
            if (!m_isDie)
            {
                GetComponent<BuffContainer>().RemoveAllBuff();

                m_isDie = true;
            }

            Destroy(gameObject);
        }

        public void UpdateBloodUI()
        {
            // The bar's x scale is the hit point fraction, e.g. 25 of 100 gives 0.25.
            float fHpRadio = (float)m_currentHp / (float)m_maxHp;

            m_bloodBar.localScale = new Vector3(fHpRadio, 1, 1);
        }

        protected AIDiraction CalculateDirection(Vector2 vDir)
        {
            // A near-zero vector has no direction, so Down is used as a fallback.
            if (vDir.magnitude > 0.00001f)
            {
                return GetAnimDirByVector(vDir);
            }
            return AIDiraction.Down;
        }

        protected AIDiraction GetAnimDirByVector(Vector2 vDir)
        {
            float fAngle;

            // The angle is measured from straight down and made to run 0 to 360, with the sign of
            // the cross product's z picking the side: (1,0) gives z = 1 and 90 degrees, while
            // (-1,0) gives z = -1 and 270.
            if (Vector3.Cross(-Vector2.up, vDir).z >= 0)
            {
                fAngle = Vector2.Angle(-Vector2.up, vDir);
            }
            else
            {
                fAngle = 360 - Vector2.Angle(-Vector2.up, vDir);
            }

            // Four sectors of 90 degrees centred on 0, 90, 180 and 270: 90 gives index 1, 270
            // gives 3, and 350 rounds to 4, which the modulo wraps back to 0.
            int iRoundAngle = Mathf.RoundToInt(fAngle * 4 / 360) % 4;

            return (AIDiraction)iRoundAngle;
        }

        protected bool CanSeePlayer()
        {
            if (m_target == null)
            {
                return false;
            }

            // Visibility here depends only on the distance to the target, strictly below
            // m_viewDistance.
            Vector3 enemyView = (m_target.position - transform.position);

            float fDistance = enemyView.magnitude;

            if (fDistance < m_viewDistance)
            {
                return true;
            }

            return false;
        }

        protected void Seek(Vector3 _vTarget, float _trackingSpeed)
        {
            m_navMeshAgent.isStopped = false;

            m_armAnimator.SetInteger("Idle", -1);
            m_armAnimator.SetInteger("Attack", -1);

            // The target point is lowered by 0.1 on y before measuring, so a target 2 units
            // straight above counts as 1.9 away.
            Vector3 toTarget = _vTarget - transform.position + new Vector3(0, -0.1f, 0);

            if (toTarget.magnitude <= m_arriveDistance)
            {
                // With the sword used up, reaching the target stops the agent and punches instead
                // of switching to Attack.
                if (m_swordsDur <= 0)
                {
                    m_navMeshAgent.isStopped = true;

                    Punch(toTarget.normalized);
                }
            }

            // The strict less-than means a distance exactly equal to m_arriveDistance falls
            // through to the last branch, which only replays the move animation.
            if (toTarget.magnitude < m_arriveDistance && m_swordsDur > 0)
            {
                toTarget.Normalize();

                m_lastDir = CalculateDirection(toTarget);
                m_name = "Attack_Arm_" + CalculateDirection(toTarget).ToString();

                if (m_swordsDur > 0)
                {
                    m_state = AIStatus.Attack;
                }
            }
            else if(toTarget.magnitude > m_arriveDistance)
            {
                // The agent heads for m_target's position rather than _vTarget, with its own
                // rotation switched off.
                m_navMeshAgent.SetDestination(m_target.position);
                m_navMeshAgent.updateRotation = false;

                toTarget.Normalize();

                m_lastDir = CalculateDirection(toTarget);

                int LasterDirNum = (int)m_lastDir;

                // The arm walks along with the body when the sword is used up, but holds an idle
                // pose in the current direction while it has durability.
                if (m_swordsDur <= 0)
                {
                    m_bodyAnimator.SetInteger("Move", LasterDirNum);

                    m_armAnimator.SetInteger("Move", LasterDirNum);
                }
                else
                {
                    m_bodyAnimator.SetInteger("Move", LasterDirNum);

                    m_armAnimator.SetInteger("Idle", LasterDirNum);
                }
            }
            else
            {
                int LasterDirNum = (int)m_lastDir;

                m_bodyAnimator.SetInteger("Move", LasterDirNum);

                m_armAnimator.SetInteger("Move", LasterDirNum);
            }
        }

        protected void Punch(Vector3 _dir)
        {
            // Once m_currentTime reaches m_attackCD a punch is allowed again; each punch resets
            // the timer and blocks further punches until then.
            if (m_currentTime >= m_attackCD)
            {
                m_currentTime = 0;
                m_canAttack = true;
            }

            if (m_canAttack)
            {
                m_canAttack = false;

                m_currentTime = 0;

                Vector3 vec3Pos = Vector3.zero;
                Vector3 dir = new Vector3(_dir.x, _dir.y, 0);

                float fDeltaRadians = 0;
                float fTempAngle = 0;

                vec3Pos = m_launcher.position;

                // Atan only covers -90 to 90 degrees, so the branches below treat near-axis
                // directions separately and add 180 for leftward ones, e.g. (-1,1) gives -45 plus
                // 180, which is 135.
                fDeltaRadians = Mathf.Atan(dir.y / dir.x);

                if (dir != Vector3.zero)
                {
                    if (Mathf.Abs(dir.x) < 0.1f)
                    {
                        if (dir.y > 0.1f)
                        {
                            fTempAngle = 90;
                        }
                        else if (dir.y < -0.1f)
                        {
                            fTempAngle = 270;
                        }
                    }
                    else if (Mathf.Abs(dir.y) < 0.1f)
                    {
                        if (dir.x > 0.1f)
                        {
                            fTempAngle = 0;
                        }
                        else if (dir.x < -0.1f)
                        {
                            fTempAngle = 180;
                        }
                    }
                    else if (Mathf.Abs(dir.y) > 0.1f && dir.x > 0.1f)
                    {
                        fTempAngle = fDeltaRadians * Mathf.Rad2Deg;
                    }
                    else if (Mathf.Abs(dir.y) > 0.1f && dir.x < -0.1f)
                    {
                        fTempAngle = 180 + fDeltaRadians * Mathf.Rad2Deg;
                    }

                    CreatePunch(vec3Pos, fTempAngle, dir);
                }
            }
        }

        protected void CreatePunch(Vector3 _punchPos, float _angle, Vector3 _dir)
        {
            // Slerp clamps its factor to 1, so a factor of 10 sets the launcher straight to the
            // target angle.
            m_launcher.rotation = Quaternion.Slerp(m_launcher.rotation, Quaternion.Euler(new Vector3(0, 0, _angle)), 10);

            m_punch.gameObject.SetActive(true);
            m_punch.GetComponent<DOTweenAnimation>().DORestart();
        }

        protected void Idle()
        {
            int LasterDirNum = (int)m_lastDir;

            if (m_swordsDur > 0)
            {
                m_bodyAnimator.SetInteger("Move", LasterDirNum);

                m_armAnimator.SetInteger("Idle", LasterDirNum);
            }
            else
            {
                m_bodyAnimator.SetInteger("Move", LasterDirNum);

                m_armAnimator.SetInteger("Move", LasterDirNum);
            }
        }

        protected virtual void Attack(Vector3 _vTarget, float _trackingSpeed)
        {
            // A used-up sword ends the attack at once and hands control back to Seek.
            if (m_swordsDur <= 0)
            {
                m_armAnimator.SetInteger("Attack", -1);

                m_state = AIStatus.Seek;
            }
            else
            {
                Vector3 toTarget = _vTarget - transform.position;

                AnimatorStateInfo aniStateInfo = m_armAnimator.GetCurrentAnimatorStateInfo(0);

                // m_name holds the arm state last requested, so this checks whether that attack
                // clip is the one playing.
                if (aniStateInfo.IsName(m_name))
                {
                    // A normalizedTime above 1 means the clip has played through once; the attack
                    // then either repeats toward the target's new direction or returns to Seek.
                    if (aniStateInfo.normalizedTime > 1)
                    {
                        if (toTarget.magnitude > m_arriveDistance)
                        {
                            m_lastDir = CalculateDirection(toTarget);

                            m_armAnimator.SetInteger("Attack", -1);

                            m_state = AIStatus.Seek;

                            Debug.Log("Seek");
                        }
                        else
                        {
                            m_lastDir = CalculateDirection(toTarget);

                            m_name = "Attack_Arm_" + CalculateDirection(toTarget).ToString();

                            int LasterDirNum = (int)m_lastDir;

                            m_bodyAnimator.SetInteger("Move", LasterDirNum);

                            m_armAnimator.SetInteger("Attack", LasterDirNum);
                        }
                    }
                    else
                    {
                        toTarget.Normalize();

                        // While the clip plays the body lunges toward the target, e.g. speed 80 at
                        // 0.02 s per frame gives a velocity of 0.8.
                        m_rigidbody.velocity = toTarget * _trackingSpeed * Time.deltaTime * 0.5f;
                    }
                }
                else
                {
                    // The requested attack state is not playing yet, so it is requested again
                    // while the target is in range.
                    if (toTarget.magnitude < m_arriveDistance)
                    {
                        m_lastDir = CalculateDirection(toTarget);

                        m_name = "Attack_Arm_" + CalculateDirection(toTarget).ToString();

                        int LasterDirNum = (int)m_lastDir;

                        m_bodyAnimator.SetInteger("Move", LasterDirNum);

                        m_armAnimator.SetInteger("Attack", LasterDirNum);
                    }
                    else
                    {
                        m_lastDir = CalculateDirection(toTarget);

                        m_armAnimator.SetInteger("Attack", -1);

                        m_state = AIStatus.Seek;
                    }
                }
            }
        }

        public void SubSwordsDur(int _value)
        {
            // Durability is only subtracted here; zero or below switches this human from sword
            // attacks to punches in Seek and Attack.
            m_swordsDur -= _value;
        }
    }
}

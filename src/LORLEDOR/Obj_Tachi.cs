/*
 * A three-step combo sword. Each StartAttack picks the damage range and sound for m_nextAttack,
 * tells the animator which step to play, and then advances the step, wrapping from Attack3 back to
 * Attack1. The WaitForInput coroutine, started by Attack1 and restarted by Attack2, resets the
 * combo to Attack1 one second later unless the next attack stops it first. Attack3 stops the timer
 * and leaves the wrap to reset the combo. OnEnable also restarts at Attack1 once the attack event
 * is known.
 */
using UnityEngine;
using System.Collections;

namespace Multiverse.LORLEDOR
{
    public class Obj_Tachi : Obj_Base_MeleeWeapon
    {
        // 当前武器转向
        private int currDirection;

        /// <summary>
        /// 下一次的攻击动作
        /// </summary>
        private NextAttack m_nextAttack;

        [SerializeField]
        private int m_minAttack1Damage;
        [SerializeField]
        private int m_maxAttack1Damage;
        [SerializeField]
        private int m_minAttack2Damage;
        [SerializeField]
        private int m_maxAttack2Damage;
        [SerializeField]
        private int m_minAttack3Damage;
        [SerializeField]
        private int m_maxAttack3Damage;

        [SerializeField]
        private SpriteRenderer m_tachiSpriteRenderer;
        [SerializeField]
        private Sprite m_weaponSprite;

        public Obj_Tachi()
        {
            m_weaponName = "Tachi";
        }

        /// <summary>
        /// Until the player controller exists, each step only tries to cache its attack event.
        /// After that, Direction is written only when the facing changes.
        /// </summary>
        private void FixedUpdate()
        {
            if (m_attackEvent == null)
            {
                if (Multiverse.LORLEDOR.UI.UIManager.Instance.m_playerController != null)
                {
                    m_attackEvent = Multiverse.LORLEDOR.UI.UIManager.Instance.m_playerController.m_attackEvent;
                }
            }
            else
            {
                if (currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir)
                {
                    currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                    m_animator.SetFloat("Direction", currDirection);
                }
            }
        }

        private void OnEnable()
        {
            // Skipped on an enable before FixedUpdate has found the attack event. Then neither the
            // combo step nor the direction is reset here.
            if (m_attackEvent)
            {
                //正面剑刚拿起来的那次攻击是普通攻击
                m_nextAttack = NextAttack.Attack1;
                currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                m_animator.SetFloat("Direction", currDirection);
            }
        }


        public override void StartAttack()
        {
            // Every combo step uses the same normal dash speed.
            m_attackEvent.m_playerCtrl.AddAttackDash(m_normalDartleVelocity);

            switch (m_nextAttack)
            {
                case NextAttack.Attack1:
                    //进行连续攻击的 starthold 
                    StartCoroutine("WaitForInput");
                    MinDamage = m_minAttack1Damage;
                    MaxDamage = m_maxAttack1Damage;
                    MonoSingleton<AudioManager>.Instance.PlaySound("Tachi_Attack01", AudioType.Weapon);

                    break;
                case NextAttack.Attack2:
                    //waituntil 生效，重新设置
                    StopCoroutine("WaitForInput");
                    StartCoroutine("WaitForInput");
                    MinDamage = m_minAttack2Damage;
                    MaxDamage = m_maxAttack2Damage;
                    MonoSingleton<AudioManager>.Instance.PlaySound("Tachi_Attack02", AudioType.Weapon);

                    break;
                case NextAttack.Attack3:
                    StopCoroutine("WaitForInput");
                    MinDamage = m_minAttack3Damage;
                    MaxDamage = m_maxAttack3Damage;
                    MonoSingleton<AudioManager>.Instance.PlaySound("Tachi_Attack03", AudioType.Weapon);

                    break;
                default:
                    break;
            }
            // The animator receives the step being played now, before the increment below.
            // base.StartAttack runs after the damage range is set.
            m_animator.SetInteger("NextAttack", (int)m_nextAttack);
            base.StartAttack();
            if (m_nextAttack != NextAttack.Attack3)
            {
                // The increment moves to the next enum member, so Attack1 to Attack3 must have
                // consecutive values.
                m_nextAttack++;
            }
            else
            {
                m_nextAttack = NextAttack.Attack1;
            }
        }

        public override void EndAttack()
        {
            base.EndAttack();
            // 替换立绘换回原来的
            m_attackEvent.m_playerCtrl.FinishAttackDash();
            // After base cleanup and the end of the dash, the idle sprite replaces whatever the
            // attack animation left on the renderer.
            m_tachiSpriteRenderer.sprite = m_weaponSprite;
        }

        IEnumerator WaitForInput()
        {
            // WaitForSeconds uses scaled time, so slow motion lengthens this combo window.
            yield return new WaitForSeconds(1);
            m_nextAttack = NextAttack.Attack1;
            Debug.Log("finish");
        }


    }
}

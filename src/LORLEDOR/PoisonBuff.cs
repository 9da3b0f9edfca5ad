/*
 * Applies poison to its object. Begin tints every child sprite with a poison shader and starts
 * DoDamage, which deals m_damage every m_poisonInterval seconds and counts m_lifeTimes down. When
 * the count reaches zero it waits one more second, restores the default sprite material only if
 * the container has a PlayerController, and exits.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Multiverse.LORLEDOR;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// Buff：中毒
    /// </summary>
    public class PoisonBuff : BaseBuff
    {
        public int m_damage;    // 每秒造成多少伤害
        public float m_poisonInterval;//中毒伤害间隔，标准为1：每秒
        public PoisonBuff()
        {
            m_buffType = BUFFType.Poison;
        }
        void Awake()
        {
            m_damage = 2;
            m_poisonInterval = 1.0f;
        }
        public override void ReStart(int _times)
        {
            // Only the remaining tick count is reset; the running coroutine reads m_lifeTimes on
            // each pass, so applying the buff again extends it without a second loop.
            m_lifeTimes = _times;
        }

        public override void Begin(int _times)
        {
            base.Begin(_times);
            var spriteList = GetComponentsInChildren<SpriteRenderer>().ToList();
            foreach (var sprite in spriteList)
            {
                // A new material instance is made for each sprite.
                sprite.material = new Material(Shader.Find("Custom/Sprite_Color_Poison"));
            }

            StartCoroutine(DoDamage());
        }

        public override void Exit()
        {
            StopCoroutine(DoDamage());
            base.Exit();
        }

        IEnumerator DoDamage()
        {
            // Example: with 3 ticks, 1 s apart and 2 damage each, the target loses 6 over 3 s, and
            // cleanup follows one second later.
            while (m_lifeTimes > 0)
            {
                Debug.Log(m_lifeTimes);
                yield return new WaitForSeconds(m_poisonInterval);
                // Tags are read on this object, not its root, and objects with any other tag only
                // count down.
                if (CompareTag("Player"))
                {
                    GetComponent<PlayerController>().DoDamageToSelf(m_damage, Vector2.zero);
                }
                else if (transform.CompareTag("Enemy") || CompareTag("NPC"))
                {
                    GetComponentInParent<Obj_Base_NPC>().DoDamage(m_damage, Vector2.up,0,0);
                    Debug.Log("diaoxue ");
                }
                else
                {
                    Debug.Log("budiaoxue");
                }
                m_lifeTimes--;
            }
            StartCoroutine(RevertMaterial());
        }
        IEnumerator RevertMaterial()
        {
            yield return new WaitForSeconds(1f);
            var spriteList = transform.GetComponentsInChildren<SpriteRenderer>().ToList();
            if (m_buffContainer.transform.GetComponent<PlayerController>() != null)
            {
                foreach (var sprite in spriteList)
                {
                    Debug.Log("debbbbb");
                    sprite.material = new Material(Shader.Find("Sprites/Default"));
                }
            }
            Exit();
        }
    }
}

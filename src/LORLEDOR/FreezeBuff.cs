/*
 * Freezes or slows an NPC, with the mode chosen by the NPC's m_isSlowDown and m_isFreeze flags,
 * which must be set before Begin. Slow-down scales speed and swaps sprite materials, then puts the
 * container back to ambient temperature after five seconds. Freeze stops movement and behaviour
 * and runs WarmUp every half second, raising the temperature along an exponential curve toward
 * ambient and calling Exit when it arrives. Exit restores speed, materials, flags and behaviour,
 * while Update keeps the attack hands' materials in step with the same flags every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;
using Multiverse.LORLEDOR;
using System.Linq;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 冰冻Buff
    /// </summary>
    public class FreezeBuff : BaseBuff
    {
        /// <summary>
        /// Value passed to npc.SlowDown in slow-down mode; freeze mode passes 0 instead.
        /// </summary>
        public float m_speedCoefficient = 0.5f;
        public int m_freezeAcount;
        Material defaultMaterial;
        Material m_materialFreeze;
        Material m_materialSlow;
        Color defaultColor;
        System.DateTime m_startTime;
        Obj_Base_NPC npc;
        EnemyAttackEvent enemyAttackEvent;

        #region 降温相关参数
        private float m_temperature;  //向环境温度冷却时的物体温度
        private float m_startTemperature; //buffContainer开始冰冻时的温度
        private float m_edgeTemperature;  //温度界限点
        private LORLEDOR_Object m_buffContainerObject;
        private float m_lastTime; //变化的时间
        private float m_afterTemp;  //经过一段时间后的物体温度
        #endregion

        public FreezeBuff()
        {
            m_buffType = BUFFType.Freeze;
        }

        void Awake()
        {
            // Needs Obj_Base_NPC on the same object. enemyAttackEvent may be null; Update guards it.
            npc = GetComponent<Obj_Base_NPC>();
            enemyAttackEvent = npc.GetComponent<EnemyAttackEvent>();
            // The material of this object's own SpriteRenderer is what Exit later puts back on
            // every child sprite.
            defaultMaterial = GetComponent<SpriteRenderer>().material;
            // Both effect materials are built once here from shaders found by name and reused for
            // every sprite.
            m_materialFreeze = new Material(Shader.Find("Custom/Mask"));
            m_materialSlow = new Material(Shader.Find("Custom/SlowDown"));
        }

        void Update()
        {
            // Slow-down is tested first, so if both flags are set the hands show the slow
            // material.
            if (npc.m_isSlowDown)
            {
                if (enemyAttackEvent != null && enemyAttackEvent.m_hand != null)
                {
                    enemyAttackEvent.m_rightHand.GetComponent<SpriteRenderer>().material = m_materialSlow;
                    enemyAttackEvent.m_leftHand.GetComponent<SpriteRenderer>().material = m_materialSlow;
                    enemyAttackEvent.m_hand.GetComponent<SpriteRenderer>().material = m_materialSlow;
                }
            }
            else if (npc.m_isFreeze)
            {
                if (enemyAttackEvent != null && enemyAttackEvent.m_hand != null)
                {
                    enemyAttackEvent.m_rightHand.GetComponent<SpriteRenderer>().material = m_materialFreeze;
                    enemyAttackEvent.m_leftHand.GetComponent<SpriteRenderer>().material = m_materialFreeze;
                    enemyAttackEvent.m_hand.GetComponent<SpriteRenderer>().material = m_materialFreeze;
                }
            }
            else
            {
                if (enemyAttackEvent != null && enemyAttackEvent.m_hand != null)
                {
                    enemyAttackEvent.m_rightHand.GetComponent<SpriteRenderer>().material = defaultMaterial;
                    enemyAttackEvent.m_leftHand.GetComponent<SpriteRenderer>().material = defaultMaterial;
                    enemyAttackEvent.m_hand.GetComponent<SpriteRenderer>().material = defaultMaterial;
                }
            }

        }

        public override void Begin(int _times)
        {
            m_buffContainerObject = m_buffContainer.GetComponent<LORLEDOR_Object>();
            m_temperature = m_buffContainerObject.temperature;  //获取预设的温度
            m_startTemperature = m_temperature; //冰冻时的温度
            // Example: ambient 20 and a start-frozen temperature of -40 give a cutoff of -20 / 3 ≈
            // -6.67, so warming from -40 is still below it at t 1.5 (≈ -8.34) and snaps to ambient
            // at t 2.
            m_edgeTemperature = (Common.Instance.currEnvironmentTemperature + npc.m_startFrozenTemperature) / 3;  //计算临界温度点

            // The flags come from the caller; if neither is set, Begin only records temperatures
            // and applies no effect.
            if (npc.m_isSlowDown)
            {
                Debug.Log("slowdown");
                npc.SlowDown(m_speedCoefficient);
                npc.m_isFreeze = false;
                npc.m_isSlowDown = true;
                var spriteList = transform.GetComponentsInChildren<SpriteRenderer>().ToList();
                foreach (var sprite in spriteList)
                {
                    // Children named blood keep their material in slow-down mode, though Exit
                    // later resets them too.
                    if (!sprite.gameObject.name.Equals("blood"))
                    {
                        sprite.material = m_materialSlow;
                    }
                }
                // This branch never starts WarmUp; it only pushes the container back to ambient
                // temperature five seconds later.
                StartCoroutine(WaitAndRecoverTemp(5f));

            }
            else if (npc.m_isFreeze)
            {
                Debug.Log("Freeze");
                npc.m_isFreeze = true;
                npc.m_isSlowDown = false;

                var spriteList = transform.GetComponentsInChildren<SpriteRenderer>().ToList();
                foreach (var sprite in spriteList)
                {
                    sprite.material = m_materialFreeze;
                }
                // Movement is stopped three ways, through SlowDown(0), a paused behaviour and a
                // zero NavMeshAgent speed, and the animation is held on idle in the current
                // direction.
                npc.SlowDown(0);
                npc.PauseBehavior();
                GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0f;
                GetComponent<AnimationController>().SetAnimation(AnimationType.Idle, GetComponent<AnimationController>().GetAnimationDirection());
                // The first call runs at once with m_lastTime as it stands, then repeats every 0.5
                // s, matching the step added per tick.
                InvokeRepeating("WarmUp", 0, 0.5f);
            }
        }

        public override void Exit()
        {
            // Exit replaces every child sprite's material, blood included, and clears both flags
            // so Update shows default hand materials from the next frame.
            npc.RevertSpeed();
            var spriteList = transform.GetComponentsInChildren<SpriteRenderer>().ToList();
            foreach (var sprite in spriteList)
            {
                sprite.material = defaultMaterial;
            }
            npc.m_isSlowDown = false;
            npc.m_isFreeze = false;
            npc.StartBehavior();
            base.Exit();
        }


        IEnumerator WaitAndRecoverTemp(float _time)
        {
            yield return new WaitForSeconds(_time);
            // ChangeTemperature takes a delta, so this sets the container exactly to the current
            // ambient value.
            m_buffContainerObject.ChangeTemperature(Common.Instance.currEnvironmentTemperature - m_buffContainerObject.temperature);
        }

        /// <summary>
        /// 升温
        /// </summary>
        private void WarmUp()
        {
            // Exact equality holds because ComputeHeatTemperature returns the ambient value itself
            // once above the cutoff; this tick then exits and stops the repeat.
            if (m_temperature == Common.Instance.currEnvironmentTemperature)
            {
                Exit();
                CancelInvoke("WarmUp");
            }
            //温度升高
            m_temperature = ComputeHeatTemperature(m_lastTime, m_startTemperature);
            // The delta moves the container's temperature onto the freshly computed value.
            m_buffContainerObject.ChangeTemperature(m_temperature - m_buffContainerObject.temperature);
            m_lastTime += 0.5f;
        }

        private float ComputeHeatTemperature(float _time, float _startTemperature)
        {
            // At t 0 this returns the start temperature. For example, ambient 20, start -40 and t
            // 2 give 20 - 60·e^-1 ≈ -2.07.
            m_afterTemp = Common.Instance.currEnvironmentTemperature + (_startTemperature - Common.Instance.currEnvironmentTemperature) * Mathf.Exp(-0.5f * _time);
            Debug.Log("m_afterTemp" + m_afterTemp);
            // The comparison is the reverse of the cooling case, because a warming curve passes
            // upward through the cutoff.
            if (m_afterTemp > m_edgeTemperature)
            {
                return Common.Instance.currEnvironmentTemperature;
            }
            return m_afterTemp;
        }
    }
}

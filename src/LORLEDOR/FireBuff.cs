/*
 * Applies a burn to a buff container. Begin records the container's temperature and computes a
 * cutoff, then ColdDownAndHurt runs every half second. Each tick deals damage while the
 * temperature is above the object's burn temperature, then moves the temperature along an
 * exponential decay toward ambient. Once the decayed value drops below the cutoff it snaps to
 * ambient, and the next tick exits the buff. Begin and ReStart do the same recording steps, but
 * only Begin starts the repeating call.
 */
using UnityEngine;
using Ez.Pooly;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// Buff：火
    /// </summary>
    public class FireBuff : BaseBuff
    {
        public Transform m_fire;
        public float m_fireInterval;    // 燃烧伤害间隔，标准为1：每秒

        public bool m_isEnemy;

        #region 降温相关参数
        private float m_temperature;  //向环境温度冷却时的物体温度
        private float m_startTemperature; //buffContainer开始着火时的温度
        private float m_edgeTemperature;  //温度界限点
        private ICombustible m_burnObject;  //燃烧物体
        private LORLEDOR_Object m_buffContainerObject;
        private float m_lastTime; //变化的时间
        private float m_afterTemp;  //经过一段时间后的物体温度
        #endregion

        public FireBuff()
        {
            m_buffType = BUFFType.Fire;
        }

        void Awake()
        {
            m_fireInterval = 0.5f;
        }

        public override void Begin(int _times)
        {
            // Setting the elapsed time back to zero restarts the cooling curve from the recorded
            // start temperature.
            m_lastTime = 0;
            m_buffContainerObject = m_buffContainer.GetComponent<LORLEDOR_Object>();
            m_temperature = m_buffContainerObject.temperature;  //获取预设的温度
            m_startTemperature = m_temperature; //着火时的温度
            m_burnObject = m_buffContainer.GetComponent<ICombustible>();  //对方物体所实现的着火接口
            // Example: ambient 20 and burn temperature 100 give a cutoff of (20 + 100) / 3 = 40.
            m_edgeTemperature = (Common.Instance.currEnvironmentTemperature + m_burnObject.burnTemperature) / 3;  //计算临界温度点
            Debug.Log("m_startedgeTemperature" + m_startTemperature);
            Debug.Log("m_edgeTemperature" + m_edgeTemperature);
            // Repeats every 0.5 s with no delay, matching the 0.5 added to m_lastTime per tick, so
            // m_lastTime tracks elapsed seconds.
            InvokeRepeating("ColdDownAndHurt", 0, 0.5f);

        }

        /// <summary>
        /// Records the temperatures again and restarts the curve, relying on the repeating call
        /// that Begin already started.
        /// </summary>
        public override void ReStart(int _times)
        {
            m_lastTime = 0;
            m_buffContainerObject = m_buffContainer.GetComponent<LORLEDOR_Object>();
            m_temperature = m_buffContainerObject.temperature;  //获取预设的温度
            m_startTemperature = m_temperature; //着火时的温度
            m_burnObject = m_buffContainer.GetComponent<ICombustible>();  //对方物体所实现的着火接口
            m_edgeTemperature = (Common.Instance.currEnvironmentTemperature + m_burnObject.burnTemperature) / 3;  //计算临界温度点
            Debug.Log("m_startedgeTemperature" + m_startTemperature);
            Debug.Log("m_edgeTemperature" + m_edgeTemperature);
        }

        public override void Exit()
        {
            base.Exit();
        }

        /// <summary>
        /// 降温与受伤
        /// </summary>
        private void ColdDownAndHurt()
        {
            // Exact float equality works because ComputeColdDownTemperature returns the ambient
            // value itself once the curve is below the cutoff.
            if (m_temperature == Common.Instance.currEnvironmentTemperature)
            {
                Exit();
                CancelInvoke("ColdDownAndHurt");
            }
            // The root object's tag picks the damage route: enemies and NPCs through ICombustible,
            // the player through PlayerController with a zero knockback vector, anything else
            // through IBreakable.
            if (m_temperature > m_burnObject.burnTemperature)
            {
                //受伤
                if (transform.root.CompareTag("Enemy")|| transform.root.CompareTag("NPC"))
                {
                    transform.GetComponentInParent<ICombustible>().DoDamageToSelf((int)(ComputeDamageByTemperature(m_temperature)));
                }
                else if (transform.root.CompareTag("Player"))
                {
                    transform.GetComponentInParent<PlayerController>().DoDamageToSelf((int)(ComputeDamageByTemperature(m_temperature)), Vector2.zero);
                }
                else
                {
                    transform.GetComponentInParent<IBreakable>().DoDamageToSelf((int)(ComputeDamageByTemperature(m_temperature)));
                }
            }
            //降低温度
            m_temperature = ComputeColdDownTemperature(m_lastTime, m_startTemperature);

            // ChangeTemperature takes a delta, so the difference from the container's current
            // value is passed to land it on m_temperature.
            m_buffContainerObject.ChangeTemperature(m_temperature - m_buffContainerObject.temperature);
            m_lastTime += 0.5f;
        }

        private float ComputeDamageByTemperature(float _temp)
        {
            // Example: 144 degrees gives sqrt(144) / 3 = 4; callers truncate the result to int.
            return Mathf.Sqrt(_temp) / 3;
        }

        private float ComputeColdDownTemperature(float _time, float _startTemperature)
        {
            // Exponential approach to ambient at rate 0.5 per second: start 200, ambient 20 and t
            // 2 give 20 + 180·e^-1 ≈ 86.2.
            m_afterTemp = Common.Instance.currEnvironmentTemperature + (_startTemperature - Common.Instance.currEnvironmentTemperature) * Mathf.Exp(-0.5f * _time);
            Debug.Log("m_afterTemp" + m_afterTemp);
            // With a cutoff of 40, the curve from 200 is first below it at the t 4.5 tick (about
            // 39.0), and from then on ambient is returned.
            if (m_afterTemp < m_edgeTemperature)
            {
                return Common.Instance.currEnvironmentTemperature;
            }
            return m_afterTemp;
        }

    }
}

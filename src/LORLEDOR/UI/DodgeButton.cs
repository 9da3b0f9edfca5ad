/*
 * Gates dodging behind a cooldown shown on a fill image. DoDodge triggers the Dodge event and
 * passes DoCoolDown, CoolDown and IsCoolDown to TimeManager's Timer coroutine, and CoolDown makes
 * dodging possible again. Yellow marks ready and white marks cooling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.UI
{
    public class DodgeButton : MonoBehaviour
    {
        //冷却时间
        public Image m_coolDownImage;
        public float m_coolDownTime = 1f;

        private bool m_canDodge = true;

        // Use this for initialization
        void Start()
        {
            m_coolDownImage.gameObject.SetActive(true);
            m_coolDownImage.color = Color.yellow;

        }

        public void Update()
        {
            
        }

		public void Init()
		{
			m_coolDownImage.gameObject.SetActive (true);
			// Forces the ready state: dodging allowed, yellow colour and a full fill.
			CoolDown ();
			m_coolDownImage.fillAmount = 1f;
		}
        /// <summary>
        /// 闪避按钮
        /// </summary>
        public void DoDodge()
        {
            if (m_canDodge)
            {
                // The flag drops before the event fires, so taps during the cooldown are ignored.
                m_canDodge = false;
                m_coolDownImage.color = Color.white;
                m_coolDownImage.fillAmount = 0f;

                //播放闪避动画，执行闪避
                MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.Dodge);

                //冷却时间控制
                StartCoroutine(MonoSingleton<TimeManager>.Instance.Timer(DoCoolDown, CoolDown, IsCoolDown));
            }
        }

        /// <summary>
        /// 单次计时
        /// </summary>
        public void DoCoolDown()
        {
            // Each call adds one frame's share of the cooldown. With m_coolDownTime 1 at 60 frames
            // per second, a call adds about 0.017, so about 60 calls reach a full fill.
            m_coolDownImage.fillAmount += Time.deltaTime / m_coolDownTime;
        }

        /// <summary>
        /// 判断是否冷却完成
        /// </summary>
        /// <returns></returns>
        public bool IsCoolDown()
        {
            if (m_coolDownImage.fillAmount < 1f)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 冷却完成，恢复闪避
        /// </summary>
        public void CoolDown()
        {
            m_canDodge = true;
            m_coolDownImage.color = Color.yellow;


        }

    }
}

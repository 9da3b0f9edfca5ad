/*
 * Button for the skill that sets the player's isSuckingBlood, with a cooldown shown as an image
 * fill. When ready, DoSkill marks the skill used, shows the skill UI for the controller's
 * m_skillTime, spawns a BloodPool effect parented to the player, and starts TimeManager's Timer
 * coroutine with DoCoolDown, CoolDown and IsCoolDown. Yellow marks ready and white marks cooling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.UI 
{ 
    public class SkillButton : MonoBehaviour
    {
        public Image m_coolDownImage;
        public float m_coolDownTime = 30f;
        /// <summary>
        /// Cleared only by DoSkill and set again only by CoolDown, so repeated presses do nothing
        /// until CoolDown runs.
        /// </summary>
        private bool m_canUseShill = true;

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
            m_coolDownImage.gameObject.SetActive(true);

            // Marks the skill ready and fills the image, so the button starts out usable.
            CoolDown();
            m_coolDownImage.fillAmount = 1f;
        }

        public void DoSkill()
        {
            if (m_canUseShill)
            {
                m_canUseShill = false;
                m_coolDownImage.color = Color.white;
                m_coolDownImage.fillAmount = 0f;
                //点击吸血技能
                MonoSingleton<UIManager>.Instance.m_playerController.isSuckingBlood = true;
                //技能表现 血池
                MonoSingleton<UIManager>.Instance.m_playerAndBossInfoUI
                    .ShowSkillUI(MonoSingleton<UIManager>.Instance.m_playerController.m_skillTime,"SuckingBlood");

                MonoSingleton<UIManager>.Instance.m_playerController.BloodSuck =
                    MonoSingleton<FXManager>.Instance
                        .CreateFX("BloodPool", MonoSingleton<UIManager>.Instance.m_playerController.transform.position,
                        MonoSingleton<UIManager>.Instance.m_playerController.transform);
                StartCoroutine(MonoSingleton<TimeManager>.Instance.Timer(DoCoolDown, CoolDown, IsCoolDown));
            }
        }

        public void DoCoolDown()
        {
            // Example: with m_coolDownTime at 30, each call adds deltaTime/30. Starting from 0,
            // the fill reaches 1 after about 30 s of calls, and Image clamps fillAmount to 0..1.
            m_coolDownImage.fillAmount += Time.deltaTime / m_coolDownTime;
        }

        /// <summary>
        /// True once the fill has reached 1.
        /// </summary>
        public bool IsCoolDown()
        {
            if(m_coolDownImage.fillAmount<1)
                return false;
            return true;
        }
        public void CoolDown()
        {
            m_canUseShill = true;
            m_coolDownImage.color = Color.yellow;
        }
    }
}

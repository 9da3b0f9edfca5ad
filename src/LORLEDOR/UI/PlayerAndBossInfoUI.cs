/*
 * Drives the player and boss HUD: health bars scaled on x by current over total, boss name and
 * icon, money text, and a skill icon with a countdown. Start hides the boss and skill parts and
 * reads the player's total health. Init resets everything for a new run. The two-int handlers take
 * (new, old), the same shape as ModelProperty<int>.ValueChangedCallback, and MoneyChange uses only
 * the new value. When the skill countdown ends, it also ends the player's blood-sucking state.
 */
using System.Collections;
using Multiverse.LORLEDOR;
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.UI
{
    public class PlayerAndBossInfoUI : MonoBehaviour
    {
        /// <summary>
        /// 当前玩家血量信息
        /// </summary>
        [SerializeField]
        Transform m_currentPlayerHpUI;

        /// <summary>
        /// 当前boss血量信息
        /// </summary>
        [SerializeField]
        Transform m_currentBossHpUI;

        /// <summary>
        /// 整体的boss血量信息
        /// </summary>
        [SerializeField]
        Transform m_totalBossHpUI;

        /// <summary>
        /// boss名字
        /// </summary>
        [SerializeField]
        Text m_bossName;

        /// <summary>
        /// boss头像
        /// </summary>
        [SerializeField]
        Image m_bossIconImage;

        /// <summary>
        /// 玩家金钱
        /// </summary>
        [SerializeField]
        Text m_moneyAmount;

        /// <summary>
        /// 技能图标；潜伏
        /// </summary>
        [SerializeField]
        Image m_playerSkillIcon;

        /// <summary>
        /// 技能剩余时间；
        /// </summary>
        [SerializeField]
        Text m_skillTime;


        /// <summary>
        /// Read once at Start from the player controller, so changes to total health afterwards do
        /// not rescale this bar.
        /// </summary>
        int totalHP;

        void Start()
        {
            SetBossFightUI(false);
            m_playerSkillIcon.gameObject.SetActive(false);
            totalHP = UIManager.Instance.m_playerController.TotalHp;
        }

        public void Init()
        {
            // This sets the bar to 100 divided by totalHP, which is full width when totalHP is
            // 100.
            UpdatePlayerHpUI(100, 100);
            FinishBossFight();
            HideSkillUI();
            MoneyChange(0,0);
        }

        /// <summary>
        /// 更新玩家血量ui
        /// </summary>
        /// <param name="_newHp"></param>
        /// <param name="_oldHp"></param>
        public void UpdatePlayerHpUI(int _newHp, int _oldHp)
        {
            // Casting to float avoids integer division. For example, 30 of 100 gives 0.3 instead
            // of 0.
            float tarScale = (float)_newHp / (float)totalHP;
            m_currentPlayerHpUI.transform.localScale = new Vector3(tarScale, 1, 1);
        }

        /// <summary>
        /// boss信息初始化
        /// </summary>
        /// <param name="_bossName"></param>
        /// <param name="_iconName"></param>
        public void StartBossFight(string _bossName, string _iconName)
        {
            SetBossFightUI(true);
            // The icon is looked up by name in the "NPC" sprite group.
            m_bossIconImage.sprite = SpriteManager.Instance.GetSpriteByName("NPC", _iconName);
            m_bossName.text = _bossName;
        }

        public void FinishBossFight()
        {
            SetBossFightUI(false);
        }

        /// <summary>
        /// 更新boss血量ui
        /// </summary>
        /// <param name="_currHp"></param>
        /// <param name="_totalHp"></param>
        public void UpdateBossHpUI(int _currHp, int _totalHp)
        {
            // For example, a boss at 450 of 600 gives a bar scale of 0.75.
            float tarScale = (float)_currHp / (float)_totalHp;
            m_currentBossHpUI.transform.localScale = new Vector3(tarScale, 1, 1);
        }

        public void MoneyChange(int _newValue, int _oldValue)
        {
            // The old value is ignored, and the text shows the new total as an integer.
            m_moneyAmount.text = _newValue.ToString();
        }

        public void ShowSkillUI(float _skillDurTime, string _skillName)
        {
            // The icon always comes from the "UI" group under "Weapon", regardless of the skill
            // name.
            m_playerSkillIcon.sprite = SpriteManager.Instance.GetSpriteByName("UI", "Weapon");
            m_playerSkillIcon.gameObject.SetActive(true);
            // Each call starts its own countdown coroutine, and earlier ones keep running.
            StartCoroutine(ShowSkillTime(_skillDurTime));
        }

        public void HideSkillUI()
        {
            // Hiding the icon does not stop a running countdown, which still ends the skill when
            // it reaches zero.
            m_playerSkillIcon.gameObject.SetActive(false);
        }

        private void SetBossFightUI(bool _isShow)
        {
            m_totalBossHpUI.gameObject.SetActive(_isShow);
            m_bossName.gameObject.SetActive(_isShow);
            m_bossIconImage.gameObject.SetActive(_isShow);
        }

        IEnumerator ShowSkillTime(float _skillDurTime)
        {
            while (_skillDurTime > 0)
            {
                // Time is subtracted every rendered frame, and the display truncates toward zero,
                // so 2.7 seconds left shows "2" and the last second shows "0".
                _skillDurTime -= Time.deltaTime;
                m_skillTime.text = ((int)_skillDurTime).ToString();
                yield return null;
            }
            m_playerSkillIcon.gameObject.SetActive(false);
            // When the countdown ends, the skill is turned off on the player controller and its
            // BloodSuck object is destroyed.
            UIManager.Instance.m_playerController.isSuckingBlood = false;
            Destroy(UIManager.Instance.m_playerController.BloodSuck);
        }
    }
}

/*
 * Holds shared settings (XML resource paths, environment temperature and an HP-lock flag) and
 * helpers that pass money, HP and reward changes to the player controller and the drop manager.
 */
namespace Multiverse.LORLEDOR
{
    using UnityEngine;

    public class Common : MonoSingleton<Common>
    {
        /// <summary>
        /// DialogueManager.Awake loads this path from Resources, so it must be set before that
        /// runs.
        /// </summary>
        public string dialogueXmlPath = "dialogue";

        public string taskXmlPath = "Task";

        public float currEnvironmentTemperature = 0f;

        /// <summary>
        /// Set by LockHp and cleared by UnLockHp.
        /// </summary>
        public bool m_isLockHp = false;

        private void Update()
        {
        }

        private void LockHp()
        {
            m_isLockHp = true;
        }

        public void UnLockHp()
        {
            m_isLockHp = false;
        }

        /// <summary>
        /// Adds 100 when no amount is given.
        /// </summary>
        private void AddMoney(int amount = 100)
        {
            UI.UIManager.Instance.m_playerController.ChangeMoney(amount);
        }

        private void AddHp(int amount)
        {
            UI.UIManager.Instance.m_playerController.ChangeHp(amount, false);
        }

        public void RandomReward()
        {
            DropManager.Instance.RewardItemByName("TaskDrop1");
        }
    }
}

/*
 * End-of-level result panel that fills its text from SettlementManager and shows different buttons
 * depending on whether the player died. From here the player can revive in place, pop the panel to
 * continue, or return to the start scene. Returning calls Init on each game-wide manager and
 * resets the map before loading Start_Scene. FinshAllLevel changes the panel for the case where no
 * further level follows.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR {
	public class SettlementUI : UIBase {
        //结算文本
        [SerializeField]
        private Text m_settlementText;
        //下一关按钮
        [SerializeField]
        private Button m_nextLevelButton;
        //回到城镇按钮
        [SerializeField]
        private Button m_backButton;
        //重生按钮
        [SerializeField]
        private Button m_resurgenceButton;

        public override string Name { get { return "SettlementUI"; } }

		/// <summary>
		/// The argument must be a boxed bool; the default null, or any other type, makes the cast
		/// below throw. True means death, which shows the back and revive buttons; false shows only
		/// next level.
		/// </summary>
		public override void DoOnEntering(object _isDie = null) {
			gameObject.SetActive(true);

            //显示场游戏场景结算文本
            ShowSettlementResult();

            //死亡时特殊UI
            if ((bool)_isDie)
            {
                m_nextLevelButton.gameObject.SetActive(false);
                m_backButton.gameObject.SetActive(true);
                m_resurgenceButton.gameObject.SetActive(true);
            }
            else
            {
                m_nextLevelButton.gameObject.SetActive(true);
                m_backButton.gameObject.SetActive(false);
                m_resurgenceButton.gameObject.SetActive(false);
            }
        }

		public override void DoOnExiting() {
			gameObject.SetActive(false);
		}

		public override void DoOnPausing() {
			gameObject.SetActive(false);
		}

		public override void DoOnResuming() {
			gameObject.SetActive(true);
		}
        
        public void DoResurgence()
        {
            // Health, role state and arm display are reset on the existing player object before
            // the panel is popped, so play resumes without reloading the scene.
            UIManager.Instance.m_playerController.ChangeHp(100,false);
            UIManager.Instance.m_playerController.CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);
            UIManager.Instance.m_player.GetComponent<AnimationEvent>().DisplayArm();

            UIController.Instance.PopUIPanel();
        }

        //返回主城
        public void BackToStartScene() {
            // SettlementManager.Init clears both level and total counts, so a new game's summary
            // starts from zero. The other managers' Init calls also run before the scene load.
            SettlementManager.Instance.Init();
            UIManager.Instance.Init();
            TaskManager.Instance.Init();
            UIController.Instance.Init();
            Map.MapManagement.Instance.Init();
            CharacterManager.Instance.Init();
            TargetController.Instance.Init();
            Map.Map.Instance.ResetMap();

            UIManager.Instance.CloseDragViewArea();
            UIManager.Instance.CloseMinimap();
            
            SceneManager.LoadScene("Start_Scene");
        }

        //跳转到下一个关卡
        public void JumpToNextLevel()
        {
            UIController.Instance.PopUIPanel();
        }

        //完成所有关卡后调用该方法
        public void FinshAllLevel()
        {
            // Appends to text that DoOnEntering has already set, so it must run after entering.
            // Afterwards only the back button is visible.
            m_settlementText.text += "\n恭喜您已完成封测版所有关卡";
            m_nextLevelButton.gameObject.SetActive(false);
            m_resurgenceButton.gameObject.SetActive(false);
            m_backButton.gameObject.SetActive(true);
        }

        //显示结算文本
        private void ShowSettlementResult()
        {
            m_settlementText.text = SettlementManager.Instance.SettlementResult();
        }
    }
}

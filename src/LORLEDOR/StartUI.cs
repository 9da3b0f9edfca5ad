/*
 * Start-screen panel with a folding button group. The group starts at zero height; ShowButtonGroup
 * hides the start prompt and unfolds it, and HideButtonGroup folds it back and restores the prompt
 * only when the fold finishes. The other handlers push the options panel, or start the game by
 * enabling the control UI, generating the player and emptying the UI stack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

namespace Multiverse.LORLEDOR {
	public class StartUI : UIBase {
        [SerializeField]
        private RectTransform m_buttonGroup;
        [SerializeField]
        private Text m_startText;

        void Start()
        {
            m_buttonGroup.localScale = new Vector3(1, 0, 1);
        }

        public override string Name { get { return "StartUI"; } }

		public override void DoOnEntering(object obj = null) {
			gameObject.SetActive(true);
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

        //显示按钮组
        public void ShowButtonGroup()
        {
            m_startText.gameObject.SetActive(false);
            // SetUpdate(true) runs the 0.2 s tween on unscaled time, so it still plays while
            // Time.timeScale is zero.
            m_buttonGroup.DOScaleY(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        }
        //隐藏按钮组
        public void HideButtonGroup()
        {
            m_buttonGroup.DOScaleY(0, 0.2f).SetUpdate(true).SetEase(Ease.Linear).onComplete = delegate()
            {
                m_startText.gameObject.SetActive(true);
            };
        }
        //打开选项UI
        public void ToOptionUI() {
			// Pushed rather than swapped, so StartUI stays on the stack under OptionUI.
			GetComponentInParent<UIController>().PushUIPanel("OptionUI", null);
		}
        //开始游戏按钮
        public void StartGame()
        {
            UIController.Instance.m_controller.gameObject.SetActive(true);
            CharacterManager.Instance.GeneratePlayer();
            UIController.Instance.ClearUIStack();
        }
	}
}

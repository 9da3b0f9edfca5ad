/*
 * Introduction panel on the UI stack that shows and hides itself on enter, exit, pause and resume.
 * Both button handlers tween the main camera's orthographic size to CameraBehaviour's configured
 * size over half a second. Completing the selection turns on the control UI, generates the player
 * and empties the whole UI stack. Going back refocuses the character manager and pops only this
 * panel.
 */
using Multiverse.LORLEDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

namespace Multiverse.LORLEDOR
{
    public class IntroductionUI : UIBase
    {
        public override string Name { get { return "IntroductionUI"; } }

        public override void DoOnEntering(object obj = null)
        {
            gameObject.SetActive(true);
        }

        public override void DoOnExiting()
        {
            gameObject.SetActive(false);
        }

        public override void DoOnPausing()
        {
            gameObject.SetActive(false);
        }

        public override void DoOnResuming()
        {
            gameObject.SetActive(true);
        }

        public void CompletecSelect()
        {
            UIController.Instance.m_controller.gameObject.SetActive(true);
            CharacterManager.Instance.GeneratePlayer();
            UIController.Instance.ClearUIStack();

            // DOTween.To drives the size through the getter and setter lambdas, which read
            // Camera.main on each step.
            DOTween.To(() => { return Camera.main.orthographicSize; }, x => Camera.main.orthographicSize = x, CameraBehaviour.Instance.m_cameraSize, 0.5f);
        }

        public void BackToLobby()
        {
            DOTween.To(() => { return Camera.main.orthographicSize; }, x => Camera.main.orthographicSize = x, CameraBehaviour.Instance.m_cameraSize, 0.5f);
            CharacterManager.Instance.SetFocuse();
            UIController.Instance.PopUIPanel();
        }
    }
}

/*
 * Shows a loading screen while the scene named in Globe.nextSceneName loads in the background, and
 * holds the new scene back until the on-screen bar is full. DoOnEntering resets the bar and starts
 * the coroutine that begins the load. Update then reads the load progress each frame and eases a
 * FloatProperty toward it, and the property's change callback rescales the bar image horizontally.
 * When the displayed value reaches 100%, the UI stack is cleared, the new scene may activate and
 * the looping main music starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Multiverse.LORLEDOR.Player;

namespace Multiverse.LORLEDOR
{
    public class Globe
    {
        /// <summary>
        /// Name of the scene to load. It must be set before the loading panel is entered, because
        /// AsyncLoading reads it when the load starts.
        /// </summary>
        public static string nextSceneName;
    }

    public class AsyncLoadScene : UIBase
    {
        [SerializeField]
        private Image m_loadingSlider;
        [SerializeField]
        private Text m_loadingText;
        [SerializeField]
        private float m_targetValue;

        private FloatProperty m_loadingProcess;

        AsyncOperation Operation;

        public override string Name { get { return "LoadingUI"; } }

        private void Start()
        {

        }

        private void Update()
        {
            // Operation stays null until DoOnEntering starts the coroutine. DoOnEntering creates
            // m_loadingProcess just before that, so once this guard passes the property also
            // exists.
            if (Operation == null)
            {
                Debug.Log("null");
                return;
            }

            m_targetValue = Operation.progress;

            // While allowSceneActivation is false, Unity's load progress stops at 0.9, so 0.9
            // counts as fully loaded; otherwise the bar could never reach 100%.
            if (Operation.progress >= 0.9f)
            {
                m_targetValue = 1.0f;
            }

            if (m_loadingProcess.Value != m_targetValue)
            {
                // Lerp clamps its factor to 1, so at 30 fps or slower the bar jumps straight to
                // the target. At 60 fps the factor is 0.5 and the gap halves each frame: 0, 0.5,
                // 0.75 and so on.
                m_loadingProcess.Value = Mathf.Lerp(m_loadingProcess.Value, m_targetValue, Time.deltaTime * 30f);

                // Snapping within 0.01 makes the value land exactly on 1.0, which the 100% check
                // below needs.
                if (Mathf.Abs(m_loadingProcess.Value - m_targetValue) < 0.01f)
                {
                    m_loadingProcess.Value = m_targetValue;
                }
            }

            m_loadingText.text = ((int)(m_loadingProcess.Value * 100)).ToString() + "%";

            if ((int)(m_loadingProcess.Value * 100) == 100)
            {
                UIController.Instance.ClearUIStack();
                Operation.allowSceneActivation = true;
                PlayBGM();
            }
        }

        public override void DoOnEntering(object obj = null)
        {
            // The slider callback is wired before the coroutine starts, so every change the Update
            // loop makes is drawn.
            m_loadingProcess = new FloatProperty(0.0f);
            m_loadingProcess.OnValueChanged = SetLoadingSlider;
            m_loadingSlider.transform.localScale = new Vector3(0.0f, 1, 1);
            transform.gameObject.SetActive(true);
            m_loadingText.text = "0%";

            StartCoroutine(AsyncLoading());
        }

        public override void DoOnExiting()
        {
            transform.gameObject.SetActive(false);
        }

        public override void DoOnPausing()
        {
            transform.gameObject.SetActive(false);
        }

        public override void DoOnResuming()
        {
            transform.gameObject.SetActive(true);
        }

        IEnumerator AsyncLoading()
        {
            Operation = SceneManager.LoadSceneAsync(Globe.nextSceneName);
            Operation.allowSceneActivation = false;
            yield return Operation;
        }

        private void SetLoadingSlider(float _newValue, float _oldValue)
        {
            m_loadingSlider.transform.localScale = new Vector3(_newValue, 1, 1);
        }

        private void PlayBGM()
        {
            AudioManager.Instance.PlaySoundLoop("Main_BGM");
        }

        private void ShowUI()
        {
        }
    }
}

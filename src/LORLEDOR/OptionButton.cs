/*
 * Binds a dialogue-option button to a label and a callback. A click runs that option's action and
 * then asks UIManager to destroy every option button. Each InitOptionButton call adds listeners,
 * so OnSpawned and DestroyAllOptionButton remove them, which stops a reused instance from firing
 * callbacks from an earlier setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Multiverse.LORLEDOR
{
    public class OptionButton : MonoBehaviour
    {
        [SerializeField]
        private Text m_text;
        private Button m_button;

        private void Awake()
        {
            m_button = GetComponent<Button>();
        }

        public void InitOptionButton(string _text, Action _action)
        {
            m_text.text = _text;
            // The listeners run in the order they are added, so the option's action finishes
            // before the buttons are torn down.
            m_button.onClick.AddListener(delegate { _action(); });
            m_button.onClick.AddListener(delegate { DestroyAllOptionButton(); });
        }

        public void InitOptionButton(string _text, Action<Task> _action, Task _task)
        {
            m_text.text = _text;
            m_button.onClick.AddListener(delegate { _action(_task); });
            m_button.onClick.AddListener(delegate { DestroyAllOptionButton(); });
        }

        private void DestroyAllOptionButton()
        {
            m_button.onClick.RemoveAllListeners();
            MonoSingleton<UI.UIManager>.Instance.DestroyAllOptionButton();
        }

        private void OnSpawned()
        {
            m_button.onClick.RemoveAllListeners();
        }
    }
}

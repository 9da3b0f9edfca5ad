using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.Tools.Debugger
{
    /// <summary>
    /// 调试器组件
    /// The tools' debugger window. Awake registers it with GameEntry (TopestComponent) and opens
    /// the window as m_activeWindow says (Auto opens it in the editor). A code typed into the
    /// window's field goes to DebuggerCheatExtension.DealWithCustomCheatCode when the edit ends.
    /// </summary>
    public class DebuggerComponent : TopestComponent
    {
        [SerializeField]
        private DebuggerActiveWindowType m_activeWindow = DebuggerActiveWindowType.Auto;

        [SerializeField]
        private GameObject m_window;

        [SerializeField]
        private InputField m_cheatCodeInput;

        private DebuggerCheatExtension m_cheatExtension;

        /// <summary>
        /// 调试器窗口是否激活
        /// </summary>
        public bool ActiveWindow
        {
            get { return m_window.activeSelf; }
            set { m_window.SetActive(value); }
        }

        protected override void Awake()
        {
            base.Awake();
            m_cheatExtension = GetComponent<DebuggerCheatExtension>();
            ActiveWindow = m_activeWindow == DebuggerActiveWindowType.Open
                || (m_activeWindow == DebuggerActiveWindowType.Auto && Application.isEditor);

            m_cheatCodeInput.onEndEdit.AddListener(m_cheatExtension.DealWithCustomCheatCode);
        }
    }
}

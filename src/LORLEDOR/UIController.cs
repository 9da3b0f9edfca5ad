/*
 * Keeps a stack of UI panels: a push pauses the current top panel and enters the new one, and a
 * pop exits the top panel and resumes the one beneath it. Panels are instantiated lazily from the
 * UIObjectDict prefabs, named after their key, and cached so each name has one instance. Start
 * picks the first panel by the active scene's name, and any other scene shows the on-screen
 * controller instead.
 */
using System.Collections;
using System.Collections.Generic;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Multiverse.LORLEDOR
{
    public class UIController : MonoSingleton<UIController>
    {
        /// <summary>
        /// Panels in display order, with the top being the visible one.
        /// </summary>
        private Stack<UIBase> m_UIStack = new Stack<UIBase>();
        /// <summary>
        /// Cache of instantiated panels; because of it, pushing the same name twice puts the same
        /// instance on the stack twice.
        /// </summary>
        private Dictionary<string, UIBase> m_currentUIDict = new Dictionary<string, UIBase>();
        public UIDictionary UIObjectDict;
        [SerializeField]
        public Transform m_controller;

        private void Start()
        {
            if (SceneManager.GetActiveScene().name == "Start_Scene")
            {
                m_controller.gameObject.SetActive(false);

                PushUIPanel("StartUI");

                // The start scene discards any player left over from an earlier run.
                if (MonoSingleton<UIManager>.Instance.m_player != null)
                {
                    Destroy(MonoSingleton<UIManager>.Instance.m_player.gameObject);
                }
                MonoSingleton<UIManager>.Instance.m_player = null;
            }
            else if (SceneManager.GetActiveScene().name == "Lobby_Scene")
            {
                m_controller.gameObject.SetActive(false);

                PushUIPanel("LobbyUI");
            }
            else if (SceneManager.GetActiveScene().name == "Loading_Scene")
            {
                m_controller.gameObject.SetActive(false);

                PushUIPanel("LoadingUI");
            }
            else
            {
                m_controller.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns to the start screen from anywhere by exiting every stacked panel before pushing
        /// "StartUI".
        /// </summary>
        public void Init()
        {
            m_controller.gameObject.SetActive(false);
            ClearUIStack();
            PushUIPanel("StartUI");

            if (MonoSingleton<UIManager>.Instance.m_player != null)
            {
                Destroy(MonoSingleton<UIManager>.Instance.m_player.gameObject);
            }
            MonoSingleton<UIManager>.Instance.m_player = null;
        }

        /// <summary>
        /// Pauses the current top panel before entering the new one; obj is forwarded unchanged to
        /// DoOnEntering.
        /// </summary>
        public void PushUIPanel(string UIName, object obj = null)
        {
            if (m_UIStack.Count > 0)
            {
                UIBase topUI = m_UIStack.Peek();
                topUI.DoOnPausing();
            }

            UIBase UIBase = GetUIBase(UIName);

            UIBase.DoOnEntering(obj);
            m_UIStack.Push(UIBase);
        }

        /// <summary>
        /// Does nothing on an empty stack; otherwise the panel underneath, if any, is resumed after
        /// the top one exits.
        /// </summary>
        public void PopUIPanel()
        {
            if (m_UIStack.Count == 0)
            {
                return;
            }
            UIBase topUI = m_UIStack.Pop();
            topUI.DoOnExiting();

            if (m_UIStack.Count > 0)
            {
                topUI = m_UIStack.Peek();
                topUI.DoOnResuming();
            }
        }

        public UIBase PeekUIPanel()
        {
            if (m_UIStack.Count > 0)
            {
                return m_UIStack.Peek();
            }
            return null;
        }

        /// <summary>
        /// Pops exactly the starting count, so each panel under the top is resumed briefly before
        /// it is exited in turn.
        /// </summary>
        public void ClearUIStack()
        {
            int stackCount = m_UIStack.Count;
            for (int i = 0; i < stackCount; i++)
            {
                PopUIPanel();
            }
        }

        /// <summary>
        /// An empty stack matches no name. It matches on the GameObject name set in GetUIBase.
        /// </summary>
        public bool CompareUIStack(string UIName)
        {
            UIBase topUI = PeekUIPanel();
            if (topUI != null && topUI.transform.gameObject.name == UIName)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Caches the instance and sets its GameObject name to the key, which is what
        /// CompareUIStack matches against.
        /// </summary>
        private UIBase GetUIBase(string UIName)
        {
            if (m_currentUIDict.ContainsKey(UIName))
            {
                return m_currentUIDict[UIName];
            }

            GameObject UI = UIObjectDict[UIName];

            GameObject UIInstance = Instantiate(UI, transform);
            UIInstance.name = UIName;
            UIBase uiBase = UIInstance.GetComponent<UIBase>();
            m_currentUIDict.Add(UIName, uiBase);
            return uiBase;
        }



    }
}

/*
 * Level exit that becomes usable once a Clearance event fires. Interacting before then shows a
 * timed message. Afterwards it replaces the option buttons with a single one that clears the
 * player's interactions, opens the SettlementUI panel and starts settlement.
 */
using System.Collections;
using UnityEngine;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 出口
    /// </summary>
    public class Obj_Elevator : LORLEDOR_Object, IInteract
    {
        bool m_isClearance;//是否通关

        public bool isActive
        {
            get
            {
                return m_isClearance;
            }
            set
            {
                m_isClearance = value;
            }
        }
        /// <summary>
        /// 初始化体制
        /// </summary>
        void Start()
        {
            // The event is created before the listener is added so the listener has an event to
            // attach to.
            MonoSingleton<EventManager>.Instance.AddEvent("Clearance");
            MonoSingleton<EventManager>.Instance.AddEventListener("Clearance", CanClearance);
        }
        /// <summary>
        /// 通关
        /// </summary>
        public void DoClearance()
        {
        }

        private void CanClearance(System.Collections.Hashtable _args)
        {
            isActive = true;
        }

        public bool DoInteract()
        {
            if (isActive)
            {
                UIManager.Instance.DestroyAllOptionButton();
                UIManager.Instance.CreateOptionButton("通关", Clearance);
            }
            else
            {
                UIManager.Instance.SetText("还有任务没完成呦", 1.5f);
            }
            // Returns true in both branches.
            return true;
        }
        private void Clearance()
        {
            UIManager.Instance.m_playerController.m_playerInteract.ClearAllInteractObj();

            MonoSingleton<UIController>.Instance.PushUIPanel("SettlementUI", false);

            MonoSingleton<SettlementManager>.Instance.InitLevel("ss");
            // Resetting the flag means another Clearance event is needed before the exit offers
            // the option again.
            isActive = false;
        }
    }
}

/*
 * A context button that acts on one world object. SetButtonType chooses pick, buy or interact and
 * shows the matching sprite, and DoFunction dispatches to that action for m_object. UpdateObject
 * sets the object, CanUpdateObject reports whether none is held, and CompareObject checks a given
 * object by reference. Pick and interact both end by telling the player's interaction component
 * that the object is finished, while a successful buy hides the pick button through UIManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.UI
{
    public class PickButton : MonoBehaviour
    {
        [HideInInspector]
        public LORLEDOR_Object m_object;
        /// <summary>
        /// Until SetButtonType runs, this holds the enum's default value.
        /// </summary>
        private ButtonFunc m_currFunc;
        [SerializeField]
        private Image m_buttonImage;
        public void UpdateObject(LORLEDOR_Object _obj)
        {
            m_object = _obj;
        }

        public bool CanUpdateObject()
        {
            return null == m_object;
        }

        public bool CompareObject(LORLEDOR_Object _obj)
        {
            return m_object == _obj;
        }
        public void SetButtonType(ButtonFunc _func)
        {
            m_currFunc = _func;
            // A ButtonFunc value outside these three cases is stored but leaves the sprite
            // unchanged.
            switch(m_currFunc)
            {
                case ButtonFunc.Pick:
                    m_buttonImage.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Pick");
                    break;
                case ButtonFunc.Buy:
                    m_buttonImage.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Buy");
                    break;
                case ButtonFunc.Interact:
                    m_buttonImage.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Interact");
                    break;
            }
        }

        public void DoFunction()
        {
            // Any value outside the three cases does nothing.
            switch(m_currFunc)
            {
                case ButtonFunc.Pick:
                    DoPick();
                    break;
                case ButtonFunc.Buy:
                    DoBuy();
                    break;
                case ButtonFunc.Interact:
                    DoInteract();
                    break;
            }
        }

        #region Func
        private void DoBuy()
        {
            // Requires m_object to be an Obj_Goods. The button is hidden only when Buy returns
            // true.
            if((m_object as Obj_Goods).Buy())
            {
                MonoSingleton<UIManager>.Instance.HidePickButton();
            }
        }

        private void DoPick()
        {
            (m_object as IPickable).DoPick();
            // FinishInteract is called after DoPick whatever the pick did, and m_object must be
            // IPickable for the cast above.
            MonoSingleton<UIManager>.Instance.m_playerController.m_playerInteract.FinishInteract(m_object);
        }

        private void DoInteract()
        {
            (m_object as IInteract).DoInteract();
            // m_object must be IInteract, and the interaction is marked finished right after
            // DoInteract.
            MonoSingleton<UIManager>.Instance.m_playerController.m_playerInteract.FinishInteract(m_object);
        }

        #endregion
    }
}

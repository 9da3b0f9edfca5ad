/*
 * Tracks which interactable objects are inside the player's trigger and keeps the UI pointed at
 * the most recently entered one. Objects count while they are goods marked interactive, unpicked
 * pickables, or active interactables. UpdateInteractUI treats the list's last entry as the current
 * target, outlines it with the glow material, resets the others' material, shows the matching buy,
 * pick or interact button, and shows a price dialog for goods. Exit, FinishInteract and
 * ClearAllInteractObj remove entries and release the pooled dialog through Pooly.
 */
using Ez.Pooly;
using UnityEngine;
using System.Collections.Generic;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    public class PlayerInteractive : MonoBehaviour
    {
        Transform m_dialog;
        //单个玩家可交互对象
        LORLEDOR_Object obj;
        //可交互实物集合
        List<LORLEDOR_Object> m_interactiveObj = new List<LORLEDOR_Object>();
        /// <summary>
        /// 进入碰撞器碰撞体的时候进触发
        /// </summary>
        /// <param name="other"></param>
        void OnTriggerEnter(Collider other)
        {
            LORLEDOR_Object collideObj = other.transform.GetComponent<LORLEDOR_Object>();
            // Objects that are not yet listed are added only if they are interactable right now.
            if (collideObj != null && !m_interactiveObj.Contains(collideObj))
            {
                if (collideObj is Obj_Goods && (collideObj as Obj_Goods).m_isInteractive)
                {
                    m_interactiveObj.Add(collideObj);
                    UpdateInteractUI();
                }
                else if (collideObj is IPickable && !(collideObj as IPickable).hasPicked)
                {
                    m_interactiveObj.Add(collideObj);
                    UpdateInteractUI();
                }
                else if (collideObj is IInteract && (collideObj as IInteract).isActive)
                {
                    m_interactiveObj.Add(collideObj);
                    UpdateInteractUI();
                }
            }
            else if (collideObj != null && m_interactiveObj.Contains(collideObj))
            {
                m_interactiveObj.Remove(collideObj);
                if (collideObj is Obj_Goods && (collideObj as Obj_Goods).m_isInteractive)
                {
                    m_interactiveObj.Add(collideObj);
                    UpdateInteractUI();
                }
                else if (collideObj is IPickable && !(collideObj as IPickable).hasPicked)
                {
                    m_interactiveObj.Add(collideObj);
                    UpdateInteractUI();
                }
                else if (collideObj is IInteract && (collideObj as IInteract).isActive)
                {
                    m_interactiveObj.Add(collideObj);
                    UpdateInteractUI();
                }
            }
        }

        public void OnTriggerExit(Collider other)
        {
            LORLEDOR_Object collideObj = other.transform.GetComponent<LORLEDOR_Object>();

            // A null component fails every type test, so colliders without a LORLEDOR_Object are
            // ignored.
            if (collideObj is Obj_Goods || collideObj is IInteract || collideObj is IPickable)
            {
                // The material is reset before removal, so a target that leaves loses its glow.
                collideObj.GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
                m_interactiveObj.Remove(collideObj);

                if (obj == collideObj)
                {
                    // The field is cleared before despawning, so no later code can see a despawned
                    // dialog.
                    Transform dialog = m_dialog;
                    m_dialog = null;
                    if (dialog != null)
                    {
                        Pooly.Despawn(dialog);
                    }
                    obj = null;
                }
                // Option buttons are cleared before the UI is rebuilt for whatever remains in
                // range.
                UIManager.Instance.DestroyAllOptionButton();
                UpdateInteractUI();
            }
        }

        public void FinishInteract(LORLEDOR_Object _obj)
        {
            // The dialog is released only when the finished object was the current target.
            if (obj == _obj)
            {
                Transform dialog = m_dialog;
                m_dialog = null;
                if (dialog != null)
                {
                    Pooly.Despawn(dialog);
                }
                obj = null;
            }

            if (m_interactiveObj.Contains(_obj))
            {
                m_interactiveObj.Remove(_obj);
            }
            UpdateInteractUI();
        }

        public void ClearAllInteractObj()
        {
            obj = null;
            if (m_dialog != null)
            {
                Pooly.Despawn(m_dialog);
                m_dialog = null;
            }
            m_interactiveObj.Clear();
            // Unlike the other removal paths, this does not call UpdateInteractUI or reset outline
            // materials; it only hides the pick button.
            UIManager.Instance.HidePickButton();
        }

        //根据可交互对象集合来更新UI显示
        private void UpdateInteractUI()
        {
            if (m_interactiveObj.Count > 0)
            {
                // The newest entry wins, so with a chest entered after a coin, the chest becomes
                // the target.
                LORLEDOR_Object currObj = m_interactiveObj[m_interactiveObj.Count - 1];

                if (currObj != obj)
                {
                    obj = currObj;
                }

                if (obj is Obj_Goods && (obj as Obj_Goods).m_isInteractive)
                {
                    // Any existing dialog is despawned and a fresh one is spawned, so the price
                    // text always matches the current goods.
                    if (m_dialog)
                    {
                            Transform dialog = m_dialog;
                            Pooly.Despawn(dialog);
                            m_dialog = MonoSingleton<HUDManager>.Instance.GenerateDialog((obj as Obj_Goods).m_HUDTransform, "\n价格：" + (obj as Obj_Goods).m_price);                            
                    }
                    else
                    {
                        m_dialog = MonoSingleton<HUDManager>.Instance.GenerateDialog((obj as Obj_Goods).m_HUDTransform, "\n价格：" + (obj as Obj_Goods).m_price);
                    }
                }
                else if (m_dialog)
                {
                    Transform dialog = m_dialog;
                    m_dialog = null;
                    Pooly.Despawn(dialog);
                }

                // Only the target gets the glow material, and every other listed object is reset
                // to the default material. Objects without a sprite renderer are skipped.
                for (int i = 0; i < m_interactiveObj.Count; i++)
                {
                    if (m_interactiveObj[i] != null && m_interactiveObj[i] == obj)
                    {
                        if (obj.GetSpriteRenderer())
                        {
                            obj.GetSpriteRenderer().material = FXManager.Instance.outterGlowMaterial;
                        }
                    }
                    else
                    {
                        if (m_interactiveObj[i].GetSpriteRenderer())
                        {
                            m_interactiveObj[i].GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
                        }
                    }
                }

                // The pick button is hidden first, then exactly one button type is shown, in the
                // order goods, pickable, interactable.
                UIManager.Instance.HidePickButton();

                if (obj is Obj_Goods)
                {
                    UIManager.Instance.ShowBuyButton(obj);
                }
                else if (obj is IPickable)
                {
                    UIManager.Instance.ShowPickButton(obj);
                }
                else if (obj is IInteract)
                {
                    UIManager.Instance.ShowInteractButton(obj);
                }
            }
            else
            {
                // With nothing in range, the target and dialog are cleared and the button is
                // hidden.
                obj = null;
                if (m_dialog)
                {
                    Transform dialog = m_dialog;
                    m_dialog = null;
                    Pooly.Despawn(dialog);
                }
                UIManager.Instance.HidePickButton();
            }
        }
    }
}

/*
 * Drives the player's current-item slot. Pressing starts a hold timer, dragging expands the slot's
 * widget and moves a drag image, and releasing far from the slot drops the item, while releasing
 * on another item button swaps the two. Update counts m_holdTimer down from 0.2 s while the
 * pointer is held. OnPointerUp then closes the widget after a hold, or raises OnTapUp for a short
 * press that was not a drag. m_object is the state shared by UpdateButton, ShowCurrItem,
 * ClearButton and UseCurrentItem, and each keeps the icon and durability text in step with it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Multiverse.LORLEDOR.UI
{
    public class ItemInventory : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler,
    IEndDragHandler, IBeginDragHandler
    {
        #region Public Attributes
        #region Public References
        public Image m_UIWedigetImage;
        public GameObject m_itemIntroduction;
        public GameObject m_expandButton;
        public bool m_isExpanded;
        public LORLEDOR_Object m_object;
        #endregion
        /// <summary>
        /// Set to 0.2 in Start and after each pointer-up, and it goes below zero once a press has
        /// lasted that long. OnPointerUp checks its sign to tell a hold from a tap.
        /// </summary>
        public float m_holdTimer;
        #endregion
        #region Private Attributes
        #region Private References
        private Image m_itemInventoryImage;
        private Image m_itemIcon;
        #endregion Private References
        #endregion
        #region Properties
        public float m_timeScaleSpeed = 10f;
        #endregion
        #region Public Methods
        protected override void Start()
        {
            base.Start();

            m_isExpanded = false;
            m_itemInventoryImage = transform.GetComponent<Image>();
            // A child named "Icon" that carries an Image is required here.
            m_itemIcon = transform.Find("Icon").GetComponent<Image>();
            m_UIWedigetImage.color = new Color(1, 1, 1, 0);
            m_UIWedigetImage.transform.gameObject.SetActive(false);
            // The first Text on this object or its children becomes the durability readout, hidden
            // at start through alpha 0.
            m_durabilityText = GetComponentInChildren<Text>();
            m_durabilityText.color = new Color(1, 1, 1, 0);
            m_itemIntroduction.SetActive(false);

            m_holdTimer = 0.2f;

            // Stored in world space so that each drop can put the drag image back exactly where it
            // started.
            m_draggingImageStartPos = m_draggingImage.rectTransform.position;
        }    

        private void Update()
        {
            if(startHold)
            {
                m_holdTimer -= Time.deltaTime;
                if(m_holdTimer < 0)
                {
                    // Once the timer is below zero, Holding is invoked on every frame the pointer
                    // stays down, not just once.
                    Holding.Invoke();
                }
            }
        }

        public void OnClickExpandButton()
        {
            if (!m_isExpanded)
            {
                ExpandUI();
            }
        }

        public void OnClickCloseButton()
        {
            if (m_isExpanded)
            {
                CloseUI();
            } 
        }

        public void ExpandUI()
        {
            if (m_isExpanded) return;
            m_isExpanded = true;
            m_expandButton.SetActive(false);
            m_UIWedigetImage.color = new Color(1, 1, 1, 1);
            // Raycasts on the slot image stay off while the widget scales up and come back on in
            // onComplete, so presses during the 0.15 s tween do not reach the slot.
            // SetUpdate(true) runs the tween on unscaled time, so it plays even when
            // Time.timeScale is zero.
            m_itemInventoryImage.raycastTarget = false;
            m_UIWedigetImage.rectTransform.localScale = new Vector3(0, 1, 1);
            m_UIWedigetImage.transform.gameObject.SetActive(true);
            m_UIWedigetImage.rectTransform.DOScaleX(1f, 0.15f).SetUpdate(true).SetEase(Ease.Linear).
                    onComplete = () =>
                    {
                        m_itemInventoryImage.raycastTarget = true;
                    };
        }

        public void CloseUI()
        {
            if (!m_isExpanded) return;
            m_isExpanded = false;
            m_itemInventoryImage.raycastTarget = false;
            m_expandButton.SetActive(true);
            // The widget stays active during the 0.1 s shrink. Only when the shrink finishes is it
            // hidden and made transparent, which returns it to the state Start set up.
            m_UIWedigetImage.rectTransform.DOScaleX(0f, 0.1f).SetUpdate(true).SetEase(Ease.Linear).
                onComplete = () =>
                {
                    m_itemInventoryImage.raycastTarget = true;
                    m_UIWedigetImage.transform.gameObject.SetActive(false);
                    m_UIWedigetImage.color = new Color(1, 1, 1, 0);
                };
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            // isDrag stops OnPointerUp from treating this release as a tap. It is cleared only
            // when OnEndDrag finishes.
            isDrag = true;
            if (!m_isExpanded)
            {
                ExpandUI();
            }

            if(null != m_object)
            {
                Vector2 localPosition;
                // The screen point is converted into the canvas rect's local space with the canvas
                // camera, then used as the drag image's anchored position.
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, eventData.position, canvas.worldCamera, out localPosition))
                {
                    m_draggingImage.rectTransform.anchoredPosition = localPosition;
                }

                float itemInventoryPosition = (transform as RectTransform).position.y;
                // The 250-unit threshold compares the world-space y of the slot and of the drag
                // image. Past it, the drag image shows the item and the slot shows the empty
                // "Item" sprite as a preview of a drop. The early return skips the hover lookup
                // while the pointer is that far away.
                if(Mathf.Abs(itemInventoryPosition - m_draggingImage.rectTransform.position.y) > 250)
                {
                    m_draggingImage.sprite = m_object.GetSprite();
                    m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Item");
                    m_draggingImage.color = new Color(1, 1, 1, 1);
                    return;
                }
                else
                {
                    m_itemIcon.sprite = m_object.SpriteForUI;
                    m_draggingImage.color = new Color(1, 1, 1, 0);
                }
            }
            
            GameObject obj = eventData.pointerCurrentRaycast.gameObject;
            if(null != obj)
            {
                // Hovered objects whose names start with "Item" are read as ItemButtons. Their
                // object, if there is one, is shown in the introduction panel, and anything else
                // hides the panel.
                if (obj.name.Length >= 4 && obj.name.Substring(0,4) == "Item")
                {
                    ItemButton itembutton = obj.GetComponent<ItemButton>();
                    if (null != itembutton.m_object)
                    {
                        m_itemIntroduction.SetActive(true);
                        m_itemIntroduction.GetComponent<ShowIntroduction>().ShowItemIntroduction(itembutton.m_object);
                    }
                    else
                    {
                        m_itemIntroduction.SetActive(false);

                    }
                }
                else
                {
                    m_itemIntroduction.SetActive(false);
                }
            }

        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (null != m_object)
            {
                Vector2 localPosition;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, eventData.position, canvas.worldCamera, out localPosition))
                {
                    m_draggingImage.rectTransform.anchoredPosition = localPosition;
                }

                float itemInventoryPosition = (transform as RectTransform).position.y;
                if (Mathf.Abs(itemInventoryPosition - m_draggingImage.rectTransform.position.y) > 250)
                {
                    // A drop past 250 units abandons the item at the player's position only if it
                    // is IPickable and DoAbandon returns true. In that case the slot is cleared,
                    // items are rearranged, the drag image is reset, and the method returns early.
                    if(m_object is IPickable && (m_object as IPickable).DoAbandon(MonoSingleton<UIManager>.Instance.m_player.position))
                    {
                        ClearButton();
                        MonoSingleton<UIManager>.Instance.ArrangeItem();
                        m_draggingImage.rectTransform.position = m_draggingImageStartPos;
                        m_draggingImage.color = new Color(1, 1, 1, 0);
                        m_itemIntroduction.SetActive(false);
                        CloseUI();
                        isDrag = false;
                        return;
                    }
                    else
                    {
                        // A refused abandon, or a release near the slot, restores the icon and
                        // durability that OnDrag may have replaced with the empty sprite.
                        RestoreItemButton();
                    }
                }
                else
                {
                    RestoreItemButton();
                }

                m_draggingImage.rectTransform.position = m_draggingImageStartPos;
                m_draggingImage.color = new Color(1, 1, 1, 0);

            }
            // This swap check runs even when no item was held. The hovered button receives the
            // object of UIManager's m_itemInventory, and this slot receives the button's old
            // object.
            GameObject obj = eventData.pointerCurrentRaycast.gameObject;
            if (null != obj)
            {
                if (obj.name.Length >= 4 && obj.name.Substring(0, 4) == "Item")
                {
                    ItemButton itembutton = obj.GetComponent<ItemButton>();

                    if (null != itembutton.m_object)
                    {
                        // The button's object is saved first because UpdateButton on the button
                        // overwrites it.
                        LORLEDOR_Object temp = itembutton.m_object;
                        itembutton.UpdateButton(MonoSingleton<UIManager>.Instance.m_itemInventory.m_object);
                        UpdateButton(temp);
                    }
                }
            }

            m_itemIntroduction.SetActive(false);
            CloseUI();
            isDrag = false;
        }

        /// <summary>
        /// A null argument clears m_object and shows the empty "Item" sprite with the durability
        /// hidden. Any other object is stored, and its icon and durability are shown.
        /// </summary>
        public void UpdateButton(LORLEDOR_Object _object)
        {
            if(null == _object)
            {
                m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Item");
                m_object = null;

                HideDurability();
                return;
            }

            m_object = _object;
            m_itemIcon.sprite = m_object.SpriteForUI;
            ShowDurability(m_object);
        }

        /// <summary>
        /// Unlike UpdateButton, a null argument here resets the visuals but leaves m_object as it
        /// was.
        /// </summary>
        public void ShowCurrItem(LORLEDOR_Object _obj)
        {
            if(_obj == null)
            {
                m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Item");
                HideDurability();
            }
            else
            {
                m_itemIcon.sprite = _obj.SpriteForUI;
                m_object = _obj;
                ShowDurability(m_object);
            }
        }
        #region INTERFACE METHODS
        public void OnPointerDown(PointerEventData eventData)
        {
            startHold = true;
            OnTapDown.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            startHold = false;

            // A negative timer means the press outlasted 0.2 s, so the release closes the widget
            // instead of counting as a tap.
            if (m_holdTimer < 0f)
            {
                CloseUI();
            }
            else
            {
                if (!isDrag)
                {
                    OnTapUp.Invoke();
                }
            }
            m_holdTimer = 0.2f; 
        }
        #endregion ENI
        #region DELEGATES

        [Serializable]
        public class TapDownEvent : UnityEngine.Events.UnityEvent
        {
            public TapDownEvent()
            {

            }
        }

        [Serializable]
        public class TapUpEvent : UnityEngine.Events.UnityEvent
        {
            public TapUpEvent()
            {

            }
        }

        [Serializable]
        public class HoldingEvent : UnityEngine.Events.UnityEvent
        {
            public HoldingEvent()
            {

            }
        }
        #endregion DELEGATES

        public TapDownEvent OnTapDown;
        public TapUpEvent OnTapUp;

        #endregion


        #region Item
        public void UseCurrentItem()
        {
            if (null != m_object)
            {
                // Only IUsable objects are used. An IDurable object at 0 durability or less is
                // then cleared and the items rearranged, and anything else is refreshed through
                // UpdateButton so the shown durability matches.
                if (m_object is IUsable)
                    (m_object as IUsable).DoUse(MonoSingleton<UIManager>.Instance.m_playerController, null);
                if (m_object is IDurable && (m_object as IDurable).m_currItemDurability <= 0)
                {
                    ClearButton();
                    MonoSingleton<UIManager>.Instance.ArrangeItem();
                }
                else
                {
                    UpdateButton(m_object);
                }
            }
        }

        /// <summary>
        /// Relies on m_object being non-null, which is why it is called only inside OnEndDrag's
        /// null check.
        /// </summary>
        private void RestoreItemButton()
        {
            m_itemIcon.sprite = m_object.SpriteForUI;
            ShowDurability(m_object);
        }

        private void ClearButton()
        {
            m_object = null;
            m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Item");

            HideDurability();
        }

        #endregion

        #region durability

        private Text m_durabilityText;
        private void ShowDurability(LORLEDOR_Object _obj)
        {
            // Objects that are not IDurable leave the text and its colour as they were.
            if(_obj is IDurable)
            {
                m_durabilityText.text = (_obj as IDurable).m_currItemDurability.ToString();
                m_durabilityText.color = new Color(1, 1, 1, 1);
            }
        }
        private void HideDurability()
        {
            m_durabilityText.color = new Color(1, 1, 1, 0);
        }

        #endregion
        #region Drag
        private bool isDrag = false;

        #endregion

        #region Holding

        public HoldingEvent Holding;
        private bool startHold = false;
        #endregion

        #region Drag&Drop

        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private Image m_draggingImage;
        /// <summary>
        /// World position captured in Start, and the drag image returns to it after every drop.
        /// </summary>
        private Vector3 m_draggingImageStartPos;

        #endregion
    }
}

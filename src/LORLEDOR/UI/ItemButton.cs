/*
 * One inventory slot that shows an item's icon and durability and lets the player tap, hold, drag
 * or discard it. A press starts a half-second hold timer that Update counts down. Releasing before
 * it runs out, without dragging, fires OnTapUp, while letting it expire fires Holding. Dragging
 * moves the icon onto a separate drag image that follows the pointer. The drop then swaps items
 * with another occupied slot, tries to discard the item if it was dragged far enough vertically,
 * or puts the icon back. UpdateButton is the common path for setting or clearing the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Multiverse.LORLEDOR.UI
{
    public class ItemButton : UIBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        //物品UI的图标
        private Image m_itemIcon;

        //物品
        [Tooltip("开始时为空，无需设置")]
        //上面容器的物品可手动设置
        public LORLEDOR_Object m_object;

        //是否为空,初始状态置为true
        public bool m_isEmpty;

        //index
        [Tooltip("自动赋值，无需设置")]
        public int m_index;

        //用于拖拽
        [SerializeField]
        private Canvas canvas;

        //耐久
        private Text m_durabilityText;

        //拖拽时展示的图标
        [SerializeField]
        private Image m_draggingImage;

        //拖拽物原始位置
        private Vector3 m_draggingImageStartPos;

        //物品信息
        public GameObject m_itemIntroduction;

        /// <summary>
        /// Seconds of hold left before Holding fires. It is reset to 0.5 in Awake and on every
        /// release.
        /// </summary>
        public float m_holdTimer;

        //为InputManager事件准备的响应函数  单击
        public TapDownEvent OnTapDown;

        public TapUpEvent OnTapUp;

        public HoldingEvent Holding;

        /// <summary>
        /// startHold is true between pointer down and pointer up; isDrag is true from the first
        /// OnDrag until OnEndDrag ends.
        /// </summary>
        private bool startHold = false;
        private bool isDrag = false;

        [System.Serializable]
        public class TapDownEvent : UnityEvent
        { }

        [System.Serializable]
        public class TapUpEvent : UnityEvent
        { }

        [System.Serializable]
        public class HoldingEvent : UnityEvent
        { }

        protected override void Awake()
        {
            m_isEmpty = true;
            m_itemIcon = GetComponent<Image>();
            // The drag image stays in the hierarchy and is hidden by zero alpha. Its starting
            // world position is kept so every drag can return it there.
            m_draggingImage.color = new Color(1f, 1f, 1f, 0);
            m_draggingImageStartPos = m_draggingImage.rectTransform.position;
            m_holdTimer = 0.5f;
            m_durabilityText = this.GetComponentInChildren<Text>();
            m_durabilityText.color = new Color(1f, 1f, 1f, 0);

        }

        private void Update()
        {
            if (startHold)
            {
                // Dividing by timeScale counts the hold in real seconds: at timeScale 0.5, the
                // halved deltaTime is doubled back. Once the timer is below zero, Holding is
                // invoked on every frame until pointer up.
                m_holdTimer -= Time.deltaTime / Time.timeScale;
                if (m_holdTimer < 0)
                {
                    Holding.Invoke();
                }

            }

        }

        //拖拽时触发
        public void OnDrag(PointerEventData eventData)
        {
            isDrag = true;
            if (m_object != null)
            {
                Vector2 anchoredPosition;
                // The pointer's screen position is converted to a local point in the canvas rect
                // using the canvas camera, and that point becomes the drag image's
                // anchoredPosition.
                bool isRectangle = RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    this.canvas.transform as RectTransform, eventData.position, this.canvas.worldCamera, out anchoredPosition);

                if (isRectangle)
                {
                    this.m_draggingImage.rectTransform.anchoredPosition = anchoredPosition;

                }
            }

        }

        //拖拽结束时触发
        public void OnEndDrag(PointerEventData eventData)
        {
            m_draggingImage.color = new Color(1f, 1f, 1f, 0);

            //如果Item不是空
            if (m_object != null)
            {

                GameObject go = eventData.pointerCurrentRaycast.gameObject;

                // A drop counts as landing on a slot only if the hit object is not this slot and
                // its name begins with "Item". That object must carry an ItemButton.
                if (go != null && go != this.transform.gameObject && go.name.Length >= 4 && go.name.Substring(0, 4) == "Item")//传位置索引
                {
                    ItemButton ib = go.GetComponent<ItemButton>();
                    if (ib.m_object != null)
                    {
                        LORLEDOR_Object tempObject = ib.m_object;

                        // Both slots are refreshed through UpdateButton, which also plays the
                        // pick-up sound. Dropping onto an empty slot does not move the item; the
                        // icon is just restored.
                        ib.UpdateButton(this.m_object);
                        this.UpdateButton(tempObject);
                    }

                    else
                    {
                        RestoreItemButton();
                    }
                }
                else
                {
                    //与原始物体的位置差值大于一定值，可抛弃该物体，显示空白图片
                    float f = this.GetComponent<RectTransform>().position.y;
                    // Dragging more than 250 world units vertically from the slot attempts a
                    // discard; for example, a slot at y 100 and a drop at y 400 differ by 300. The
                    // item must be IPickable and DoAbandon must succeed at the player's position,
                    // or the icon returns.
                    if (Mathf.Abs(f - m_draggingImage.rectTransform.position.y) > 250)
                    {
                        IPickable p = this.m_object as IPickable;
                        if (p != null && p.DoAbandon(MonoSingleton<UIManager>.Instance.m_player.position))
                        {
                            ClearButton();
                            // ArrangeItem receives this slot's index after the slot is emptied.
                            MonoSingleton<UIManager>.Instance.ArrangeItem(m_index);
                        }
                        else
                        {
                            RestoreItemButton();
                        }
                    }
                    else
                    {
                        RestoreItemButton();
                    }
                }
                ////不管什么情况下被拖拽的Image都要回到原来的位置上
                m_draggingImage.rectTransform.position = m_draggingImageStartPos;
            }

            isDrag = false;
        }

        //拖拽开始时触发
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (m_object != null)
            {
                m_draggingImage.sprite = m_itemIcon.sprite;
                // The slot shows the "Null" sprite during the drag. RestoreItemButton relies on
                // the real icon having been moved to the drag image here.
                m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Null");
                m_draggingImage.color = new Color(1f, 1f, 1f, 1f);
            }
        }



        public void OnPointerDown(PointerEventData eventData)
        {
            startHold = true;
            OnTapDown.Invoke();

        }

        public void OnPointerUp(PointerEventData eventData)
        {
            m_itemIntroduction.SetActive(false);
            startHold = false;

            // A tap requires an unexpired hold timer and no drag. Unity's standard input modules
            // send pointer up before end drag, so isDrag still marks a finished drag at this
            // point.
            if (m_holdTimer >= 0 && !isDrag)
            {
                OnTapUp.Invoke();
            }

            m_holdTimer = 0.5f;
        }

        /// <summary>
        /// Item不为空 显示物品信息
        /// </summary>
        public void ShowItemIntroduction()
        {
            if (m_object != null)
            {
                m_itemIntroduction.SetActive(true);
                m_itemIntroduction.GetComponent<ShowIntroduction>().ShowItemIntroduction(m_object);
            }
        }

        /// <summary>
        /// 使用物品，并根据剩余耐久更新Button
        /// </summary>
        public void ChangeItemWithInventory()
        {
            // The item must implement IUsable. After use, it is shown again if it is not IDurable
            // or still has durability above zero. Otherwise the slot is emptied and ArrangeItem
            // receives its index.
            if (m_object != null)
            {
                LORLEDOR_Object temp = m_object;

                (temp as IUsable).DoUse(MonoSingleton<UIManager>.Instance.m_playerController);

                //判断Item是否还可用
                if (!(temp is IDurable) || (temp as IDurable).m_currItemDurability > 0)
                {
                    //更新Item
                    UpdateButton(temp);
                }
                else
                {
                    //更新Item为空
                    UpdateButton(null);

                    MonoSingleton<UIManager>.Instance.ArrangeItem(m_index);

                }
            }

        }

        /// <summary>
        /// 显示Item耐久度
        /// </summary>
        public void ShowDurability(LORLEDOR_Object _object)
        {
            // Durable items show their current durability; all others show ∞.
            if (_object is IDurable)
            {
                m_durabilityText.text = (_object as IDurable).m_currItemDurability.ToString();
            }
            else
            {
                m_durabilityText.text = "∞";
            }

            m_durabilityText.color = new Color(1f, 1f, 1f, 1f);
        }
        /// <summary>
        /// 隐藏Item耐久度
        /// </summary>
        public void HideDurability()
        {
           
            m_durabilityText.color = new Color(1f, 1f, 1f, 0);
        }

        /// <summary>
        /// 物品UI已有物品，更新UI
        /// </summary>
        /// <param name="_object">物品</param>
        public void UpdateButton(LORLEDOR_Object _object)
        {
            m_object = _object;
            if (m_object == null)
            {
                //设置图标图片和数量
                m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Null");
                m_isEmpty = true;
                HideDurability();
            }
            else
            {
                // The pick-up sound plays on every non-null update, including swaps and refreshes
                // after use.
                MonoSingleton<AudioManager>.Instance.PlaySound("PickUp");

                m_itemIcon.sprite = m_object.SpriteForUI;
                m_isEmpty = false;
                ShowDurability(m_object);

            }
        }

        /// <summary>
        /// 恢复UI
        /// </summary>
        private void RestoreItemButton()
        {
            // Valid only after OnBeginDrag has moved the icon onto the drag image.
            m_itemIcon.sprite = m_draggingImage.sprite;
            ShowDurability(m_object);
        }

        /// <summary>
        /// 清空UI  在丢弃物体时
        /// </summary>
        private void ClearButton()
        {
            m_object = null;
            m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Null");
            m_isEmpty = true;
            HideDurability();
        }
    }
}

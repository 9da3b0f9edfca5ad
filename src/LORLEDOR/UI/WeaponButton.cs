/*
 * Drives one slot of the weapon bar. It shows the slot's object with a durability label, and it
 * lets the player drag the icon onto another slot to swap or far enough sideways to drop the
 * weapon. A short press fires OnTapUp, while a press held past 0.1 s fires Holding every frame and
 * then suppresses the tap. The slot also swaps its weapon with the current one through UIManager,
 * either by an in-place swap or by shifting slots when m_isDetach is set. Drag callbacks share the
 * drag image and the isDrag flag, and OnBeginDrag moves the icon that RestoreItemButton later puts
 * back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Plugins;

namespace Multiverse.LORLEDOR.UI
{
    public class WeaponButton : UIBehaviour,
        IDragHandler, IEndDragHandler,IBeginDragHandler, 
        IPointerDownHandler, IPointerUpHandler
    {
        private Image m_itemIcon;
        [Tooltip("开始时为空，无需设置")]
        public LORLEDOR_Object m_object;
        public bool m_isEmpty = false;
        [Tooltip("自动赋值，无需设置")]
        public int m_index;

        private Text m_durabilityText;

        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private Image m_draggingImage;
        /// <summary>
        /// Recorded in Awake and restored at the end of every drag of a filled slot.
        /// </summary>
        private Vector3 m_draggingImageStartPos; 
        public GameObject m_weaponIntroduction;
        public float m_holdTimer = 0;
        [System.Serializable] public class TapDownEvent : UnityEvent { }
        public TapDownEvent OnTapDown;
        [System.Serializable] public class TapUpEvent : UnityEvent { }
        public TapUpEvent OnTapUp;
        [System.Serializable] public class HoldingEvent : UnityEvent { }
        public HoldingEvent Holding;

        private bool startHold = false;
        private bool isDrag = false;

 

        protected override void Awake()
        {
            base.Awake();
            m_isEmpty = true;
            m_itemIcon = GetComponent<Image>();
            // The drag image stays transparent until a filled slot starts a drag.
            m_draggingImage.color = new Color(1, 1, 1, 0);
            m_draggingImageStartPos = m_draggingImage.rectTransform.position;
            m_durabilityText = GetComponentInChildren<Text>();
            m_durabilityText.color = new Color(1, 1, 1, 0);
            // The hold countdown starts at 0.1 s here and after every release.
            m_holdTimer = 0.1f;
        }



        void Update()
        {
            if (startHold)
            {
                // Once the countdown goes below zero, Holding is invoked on every frame until
                // release. OnPointerUp reads the negative value to skip the tap.
                m_holdTimer -= Time.deltaTime;
                if (m_holdTimer < 0)
                {
                    Holding.Invoke();
                }
            }
        }

        public void UpdateButton(LORLEDOR_Object _object)
        {
            m_object = _object;
            if (m_object == null)
            {
                m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI","Null");
                m_isEmpty = true;
                HideDurability();
            }
            else if (m_object is IDurable && (m_object as IDurable).m_currItemDurability < 0)
            {
                m_object = null;
                m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Null");
                m_isEmpty = true;
                HideDurability();
            }
            else
            {
                // The pickup sound plays on every non-empty assignment, including swaps between
                // slots.
                MonoSingleton<AudioManager>.Instance.PlaySound("PickUp");
                m_itemIcon.sprite = m_object.SpriteForUI;
                m_isEmpty = false;
                if (m_object)
                {
                    ShowDurability(m_object);
                }
                else
                {
                    HideDurability();
                }
            }
        }

        public void ShowDurability(LORLEDOR_Object _object)
        {
            if (_object is IDurable)
            {
                // Durable objects show their current durability, and all others show "∞".
                m_durabilityText.text = (_object as IDurable).m_currItemDurability.ToString();
            }
            else
            {
                m_durabilityText.text = "∞";
            }
            m_durabilityText.color = new Color(1, 1, 1, 1);
        }
        //功能 武器隐藏耐久度
        public void HideDurability()
        {
            // Hiding only makes the text transparent, and the old text stays until the next
            // ShowDurability.
            m_durabilityText.color = new Color(1, 1, 1, 0);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 _outPut;
            if (m_object != null &&
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, eventData.position, canvas.worldCamera, out _outPut))
            {
                // The drag image follows the pointer in the canvas's local space. When the
                // conversion fails, it keeps its last position.
                m_draggingImage.rectTransform.anchoredPosition = _outPut;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_object != null)
            {
                GameObject _currRayCast = eventData.pointerCurrentRaycast.gameObject;
                // A drop counts as a slot only when it lands on another object whose name starts
                // with "Weapon". Dropping back on this slot goes to the release branch below.
                if (_currRayCast != null && _currRayCast != transform.gameObject
                    && _currRayCast.name.Length >= 6 && _currRayCast.name.Substring(0, 6) == "Weapon")
                {
                    ///武器栏-武器栏交换
                    WeaponButton _lastBtn = _currRayCast.GetComponent<WeaponButton>();
                    if (_lastBtn.m_object != null)
                    {
                        // The target's object is saved before the target is overwritten. Then the
                        // two slots exchange objects, and each one refreshes its icon and
                        // durability.
                        LORLEDOR_Object _temp = _lastBtn.m_object;
                        _lastBtn.UpdateButton(m_object);
                        UpdateButton(_temp);
                    }
                    else
                       RestoreItemButton(); 
                }
                else
                {
                    //脱手
                    float _slotX = GetComponent<RectTransform>().position.x;
                    // Only horizontal distance counts. With the slot at x = 300, a release at 360
                    // (60 > 50) tries to drop the weapon, while one at 330 puts it back.
                    if ((Mathf.Abs(_slotX - m_draggingImage.rectTransform.position.x) > 50))
                    {
                        // Only IPickable objects whose DoAbandon accepts the player's position are
                        // dropped. Otherwise the icon is restored and a two-second message is
                        // shown.
                        if (m_object is IPickable && (m_object as IPickable).DoAbandon(MonoSingleton<UIManager>.Instance.m_player.position))
                        {
                            ClearButton();
                            HideDurability();
                            ///丢弃时候
                            MonoSingleton<UIManager>.Instance.ArrangeWeapon(m_index);
                        }
                        else
                        {
                            RestoreItemButton();
                            
                            MonoSingleton<UIManager>.Instance.SetText("这个武器暂时不能丢弃",2f);
                        }
                    }
                    else
                        RestoreItemButton();
                }
                m_draggingImage.rectTransform.position = m_draggingImageStartPos;
            }
            // Reset whether or not the slot had an object, so a later tap on an empty slot can
            // fire OnTapUp again.
            isDrag = false; // for conflact with pickup
            m_draggingImage.color = new Color(1, 1, 1, 0);//拖动结束隐藏显示的耐久度
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDrag = true;
            if (m_object != null)
            {
                m_draggingImage.sprite = m_itemIcon.sprite;
                // During the drag the icon lives on the drag image, and the slot shows the "Null"
                // sprite. RestoreItemButton copies it back.
                m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Null");
                m_draggingImage.color = new Color(1, 1, 1, 1);
                HideDurability();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            startHold = true;
            OnTapDown.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            m_weaponIntroduction.SetActive(false);
            startHold = false;

            // A countdown below zero means Holding already fired during this press, so no tap is
            // reported. A tap is also skipped when the press turned into a drag.
            if (m_holdTimer < 0)
            {
                // Hold Event Existed
            }
            else if (!isDrag)
            {
                OnTapUp.Invoke();
            }
            m_holdTimer = 0.1f;
        }
        /// <summary>
        /// 生成介绍窗口
        /// </summary>
        public void ShowWeaponIntroduction()
        {
            if (m_object != null)
            {
                m_weaponIntroduction.SetActive(true);
                m_weaponIntroduction.GetComponent<ShowIntroduction>().ShowWeaponIntroduction(m_object);
            }
        }
        /// <summary>
        /// 切换武器（用武器栏）
        /// </summary>
        public void ChangeWeaponWithAttackButton()
        {
            if (m_object != null && !MonoSingleton<UIManager>.Instance.m_isDetach)
            {
                // Captured before UpdateButton replaces m_object with the inventory's current
                // weapon. The old slot weapon then becomes the selected and equipped one.
                LORLEDOR_Object _temp = m_object;
                UpdateButton(MonoSingleton<UIManager>.Instance.m_weaponInventory.m_weapon);
                MonoSingleton<UIManager>.Instance.SelectAttackButton(_temp);
                MonoSingleton<UIManager>.Instance.UpdateWeapon(_temp);
            }
            else if (m_object != null && MonoSingleton<UIManager>.Instance.m_isDetach)
            {
                LORLEDOR_Object _tempObject = m_object;
                // In detached mode the slots shift up from this index, and the chosen object is
                // put into the first slot.
                MonoSingleton<UIManager>.Instance.ShiftUpWeapon(m_index);
                MonoSingleton<UIManager>.Instance.m_weaponButtons[0].UpdateButton(_tempObject);
            }
        }
        //交换原位置武器
        private void RestoreItemButton()
        {
            // Puts back the sprite that OnBeginDrag moved onto the drag image.
            m_itemIcon.sprite = m_draggingImage.sprite;
            ShowDurability(m_object);
        }
        //清除人物拥有武器
        private void ClearButton()
        {
            m_object = null;
            m_itemIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Null");
            m_isEmpty = true;
            HideDurability();

        }
    }
}

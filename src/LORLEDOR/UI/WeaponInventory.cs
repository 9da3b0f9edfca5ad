/*
 * Runs the current-weapon button, which opens and closes the weapon bar with a slowed time scale.
 * Opening needs the player's weapon to be absent or switchable. It sets Time.timeScale to 0.2 and
 * broadcasts it, then scales the bar open with a tween on unscaled time. Closing restores time
 * only after the collapse tween ends. Dragging from this button shows the introduction of the slot
 * under the pointer, and dropping on a filled slot makes that weapon current. Every drop closes
 * the bar.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins;

namespace Multiverse.LORLEDOR.UI
{
    public class WeaponInventory : TouchButton, IDragHandler, IEndDragHandler, IBeginDragHandler 
    {
        public Image m_UIWedigetImage;
        Image m_weaponInventoryImage;
        public GameObject m_weaponIntroduction;
        public Image m_weaponIcon;
        [SerializeField]
        Text m_durabilityText;
        /// <summary>
        /// True from the start of ExpandUI until CloseUI. It gates the toggle and the time-scale
        /// pull in Update.
        /// </summary>
        public bool m_isExpanded = false;
        public float m_timeScaleSpeed = 10;
        [Tooltip("点到该区域关闭武器栏")]
        [SerializeField]
        Image m_touchArea;
        public LORLEDOR_Object m_weapon;
        [HideInInspector]
        public PlayerController m_playerCtrl;
        [SerializeField]
        Image m_draggingImage;
        LORLEDOR_Object lorledor;


        protected override void Start()
        {
            base.Start();
            m_playerCtrl = MonoSingleton<UIManager>.Instance.m_playerController;
            m_isExpanded = false;
            m_weaponInventoryImage = transform.GetComponent<Image>();
            m_durabilityText = GetComponentInChildren<Text>();
            m_UIWedigetImage.color = new Color(1, 1, 1, 0);
            m_UIWedigetImage.transform.gameObject.SetActive(false);
            m_weaponIntroduction.SetActive(false);
            // The close area takes raycasts only while the bar is open.
            m_touchArea.raycastTarget = false;
        }

        void Update()
        {
            if (m_isExpanded && Time.timeScale > 0.2f)
            {
                // While open, a time scale above 0.2 is pulled down by delta time times
                // m_timeScaleSpeed each frame. The last step can land below 0.2.
                Time.timeScale -= Time.deltaTime * m_timeScaleSpeed;
            }
        }

        public void Init(LORLEDOR_Object lorleDor_Object)
        {
            ShowCurrWeapon(lorleDor_Object);
        }

        public void OnClickWeaponButton()
        {
            if (m_isExpanded == true)
            {
                CloseUI();
            }
            else
            {
                lorledor = m_playerCtrl.GetComponent<AttackEvent>().m_weapon;
                if (!lorledor)
                {
                    ExpandUI();
                }
                else
                {
                    // A weapon of type Obj_Base_Weapon with canSwitch false blocks opening. Any
                    // other weapon, or none, opens the bar.
                    if (lorledor is Obj_Base_Weapon && !(lorledor as Obj_Base_Weapon).canSwitch)
                    {
                        return;
                    }
                    ExpandUI();
                }
            }
        }

        public void ExpandUI()
        {
            if (m_isExpanded == true)
                return;
            MonoSingleton<AudioManager>.Instance.PlaySound("EnterBulletTime");
            m_isExpanded = true;
            // Set directly rather than eased. Listeners receive the new value through the
            // TimeScale UI event.
            Time.timeScale = 0.2f;
            MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.TimeScale, Time.timeScale);
            m_UIWedigetImage.color = new Color(1, 1, 1, 1);
            // The button ignores raycasts while the bar grows, so it cannot be clicked again until
            // the tween's onComplete turns them back on.
            m_weaponInventoryImage.raycastTarget = false;
            m_UIWedigetImage.rectTransform.localScale = new Vector3(1, 0, 1);
            m_UIWedigetImage.transform.gameObject.SetActive(true);
            m_touchArea.raycastTarget = true;
            // SetUpdate(true) runs the 0.15 s tween on unscaled time. At time scale 0.2 it would
            // otherwise take 0.75 s.
            m_UIWedigetImage.rectTransform.DOScaleY(1f, 0.15f)
                .SetUpdate(true)
                .SetEase(Ease.Linear)
                .onComplete = (() =>
                {
                    m_weaponInventoryImage.raycastTarget = true;
                });
        }

        public void CloseUI()
        {
            if (m_isExpanded == false)
                return;
            m_isExpanded = false;
            m_weaponInventoryImage.raycastTarget = false;///点击不能触发武器栏的OnClick方法
            m_draggingImage.color = new Color(1, 1, 1, 0);//拖动结束隐藏显示的耐久度
            m_touchArea.raycastTarget = false;
            // Normal time, the time-scale event and full volume come back only when this 0.1 s
            // unscaled tween completes. Until then the game stays slowed.
            m_UIWedigetImage.rectTransform.DOScaleY(0f, 0.1f)
                .SetUpdate(true)
                .SetEase(Ease.Linear)
                .onComplete = (() =>
                {
                    m_weaponInventoryImage.raycastTarget = true;
                    m_UIWedigetImage.transform.gameObject.SetActive(false);
                    m_UIWedigetImage.color = new Color(1, 1, 1, 0);
                    Time.timeScale = 1;
                    MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.TimeScale, Time.timeScale);
                    MonoSingleton<AudioManager>.Instance.SetVolume(1f);
                });
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.pointerCurrentRaycast.gameObject != null)
            {
                GameObject _tempObject = eventData.pointerCurrentRaycast.gameObject;
                // Uses the same "Weapon" name-prefix check as WeaponButton to tell slots from
                // other UI. Anything else hides the introduction.
                if (_tempObject.name.Length >= 6 && _tempObject.name.Substring(0, 6) == "Weapon")
                {
                    if (_tempObject.GetComponent<WeaponButton>().m_object != null)
                    {
                        m_weaponIntroduction.SetActive(true);//给weaponInventory的OnDrag用到的
                        m_weaponIntroduction.GetComponent<ShowIntroduction>().ShowWeaponIntroduction(_tempObject.GetComponent<WeaponButton>().m_object);
                    }
                    else
                    {
                        m_weaponIntroduction.SetActive(false);
                    }
                }
                else
                {
                    m_weaponIntroduction.SetActive(false);
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if ( eventData.pointerCurrentRaycast.gameObject != null) 
            { 
                GameObject _currRayCast = eventData.pointerCurrentRaycast.gameObject;
                
                if( _currRayCast.name.Length >= 6 && _currRayCast.name.Substring(0, 6) == "Weapon")
                { 
                    WeaponButton _lastBtn = _currRayCast.GetComponent<WeaponButton>();
                    if (_lastBtn.m_object != null)
                    {
                        // When not detached, the slot takes the current weapon and this button
                        // shows the slot's weapon, which is then selected as the attack weapon.
                        if (!MonoSingleton<UIManager>.Instance.m_isDetach)
                        {
                            LORLEDOR_Object _temp = _lastBtn.m_object;
                            _lastBtn.UpdateButton(m_weapon);
                            ShowCurrWeapon(_temp);
                            MonoSingleton<UIManager>.Instance.SelectAttackButton(_temp);
                        }
                        else if (MonoSingleton<UIManager>.Instance.m_isDetach)
                        {
                            LORLEDOR_Object _tempObj = _lastBtn.m_object;
                            // When detached, the slots shift up from the target's index, and the
                            // dropped-on weapon goes into the first slot.
                            MonoSingleton<UIManager>.Instance.ShiftUpWeapon(_lastBtn.m_index);
                            MonoSingleton<UIManager>.Instance.m_weaponButtons[0].UpdateButton(_tempObj);
                        }
                    }
                    else
                        MonoSingleton<UIManager>.Instance.SetText("无法切换", 1f);
                }
            }

            m_weaponIntroduction.SetActive(false);
            // Every drag ends by closing the bar, whether it landed on a slot or not.
            CloseUI();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {

        }

        public void ShowCurrWeapon(LORLEDOR_Object _obj)
        {
            if (_obj == null)
            {
                // On null only the icon and durability are cleared. m_weapon keeps the last
                // non-null weapon.
                m_weaponIcon.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("UI", "Null");
                HideDurability();
            }
            else
            {
				Debug.Log ("DADAD"+_obj.name);
                m_weapon = _obj;
				m_weaponIcon.sprite = _obj.SpriteForUI;
                ShowDurability(m_weapon);

            }
        }
        //显示武器耐久度
        private void ShowDurability(LORLEDOR_Object _obj)
        {

            if (_obj is IDurable)
            {
                m_durabilityText.text = (_obj as IDurable).m_currItemDurability.ToString();
            }
            else
            {
                m_durabilityText.text = "∞";
            }
            m_durabilityText.color = new Color(1, 1, 1, 1);
        }
        //功能 武器隐藏耐久度
        private void HideDurability()
        {
            m_durabilityText.color = new Color(1, 1, 1, 0);
        }
    }
}

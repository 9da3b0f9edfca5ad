/*
 * Runs the in-game HUD as a singleton: it holds the attack, dodge, skill and pick buttons, the
 * weapon and item slots and their inventories, and routes UIEvent notifications through a
 * dictionary of handler lists. Picked-up objects enter through UpdateInventory, which either
 * equips them, merges durability into a matching item, or fills the first free slot. The Arrange
 * and Shift methods keep the slots packed from the front. Equipping and unequipping are deferred:
 * the weapon is queued or m_isDetach is set, and the work is done by listeners on the EventManager
 * event "AttackAnimationFinish". SetPlayer must run before those listeners, Init or
 * SetAttackButton use the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.UI
{
    public class UIManager : MonoSingleton<UIManager>
    {
        /// <summary>
        /// Handlers receive an untyped argument array and must cast the values themselves, as
        /// DoEquieWeapon's EquipWeapon trigger passes the weapon object.
        /// </summary>
        public delegate void EventHandler(params object[] _args);
        /// <summary>
        /// Created in Awake, so AttachEvent or TriggerEvent called before this object's Awake finds
        /// a null dictionary.
        /// </summary>
        public Dictionary<UIEvent, List<EventHandler>> m_eventDictionary;

        [SerializeField]
        private Transform m_optionsGroup;
        /// <summary>
        /// Only the most recently pushed weapon is equipped by DoEquieWeapon, which then clears the
        /// stack, so earlier pushes in the same attack are discarded.
        /// </summary>
        private Stack<LORLEDOR_Object> m_toBeArmedWeapon;
        /// <summary>
        /// Buffered attack input; GetInputFromInputSequence acts only on the latest entry, and
        /// DoEquieWeapon discards it when a weapon is equipped.
        /// </summary>
        public Stack<InputSequence> m_inputSequence;
        /// <summary>
        /// Set by ClearWeapon and consumed and reset by DoDetachWeapon when the attack animation
        /// finishes.
        /// </summary>
        public bool m_isDetach;
        public WeaponInventory m_weaponInventory;
        public WeaponButton[] m_weaponButtons;
        public ItemInventory m_itemInventory;
        public ItemButton[] m_itemButtons;
        public Text m_text;
        public Canvas canvas;

        [HideInInspector]
        public Transform m_player;
        public Transform m_restartUI;
        public PickButton m_pickButton;

        public AttackButton m_normalAttackButton;
        public AttackButton m_strongAttackButton;
        public AttackButton m_autoFireButton;
        public AttackButton m_throwButton;

        [SerializeField]
        private DodgeButton m_dodgeButton;
        [SerializeField]
        private SkillButton m_skillButton;
        public PlayerAndBossInfoUI m_playerAndBossInfoUI;
        [HideInInspector]
        public PlayerController m_playerController;

        public Transform TaskPlane;
        public TaskTableController m_taskTable;
        public DragViewAreaControllor m_dragViewArea;

        public MinimapController m_minimap;

        private void Awake()
        {
            m_eventDictionary = new Dictionary<UIEvent, List<EventHandler>>();
            m_toBeArmedWeapon = new Stack<LORLEDOR_Object>();
            m_inputSequence = new Stack<InputSequence>();
            // A zero-duration fade hides the text at once, so SetText always fades it in from
            // transparent.
            m_text.CrossFadeAlpha(0, 0, true);
            m_isDetach = false;

            // Only the normal attack button starts visible; SelectAttackButton later chooses which
            // one of the four is shown.
            m_normalAttackButton.gameObject.SetActive(true);
            m_strongAttackButton.gameObject.SetActive(false);
            m_autoFireButton.gameObject.SetActive(false);
            m_throwButton.gameObject.SetActive(false);
        }

        private void Start()
        {
            // The event is registered before the two listeners below are added to it.
            MonoSingleton<EventManager>.Instance.AddEvent("AttackAnimationFinish");

            // 遍历按钮数组确定按钮的标号
            for (int i = 0; i < m_weaponButtons.Length; i++)
            {
                // Each slot's m_index equals its array position.
                m_weaponButtons[i].m_index = i;
            }

            for (int i = 0; i < m_itemButtons.Length; i++)
            {
                m_itemButtons[i].m_index = i;
            }

            // Any TriggerEvent(UIEvent.Die) shows the restart overlay; ShowRestart takes params
            // object[] so it fits EventHandler.
            AttachEvent(UIEvent.Die, ShowRestart);

            // Both handlers listen to the same event: one equips a queued weapon, the other
            // completes a detach flagged by ClearWeapon.
            MonoSingleton<EventManager>.Instance.AddEventListener("AttackAnimationFinish", new EventListenerDelegate(DoEquieWeapon));
            MonoSingleton<EventManager>.Instance.AddEventListener("AttackAnimationFinish", new EventListenerDelegate(DoDetachWeapon));

            m_pickButton.gameObject.SetActive(false);
            m_restartUI.gameObject.SetActive(false);
            TaskPlane.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resets the HUD to a fresh-run state and destroys the current player, so m_player must
        /// have been set by SetPlayer beforehand.
        /// </summary>
        public void Init()
        {
            m_isDetach = false;

            m_normalAttackButton.gameObject.SetActive(true);
            m_strongAttackButton.gameObject.SetActive(false);
            m_autoFireButton.gameObject.SetActive(false);
            m_throwButton.gameObject.SetActive(false);

            m_restartUI.gameObject.SetActive(false);
            m_pickButton.transform.gameObject.SetActive(false);
            TaskPlane.gameObject.SetActive(false);

            for (int i = 0; i < m_weaponButtons.Length; i++)
            {
                // Passing null empties each slot.
                m_weaponButtons[i].UpdateButton(null);
            }

            for (int i = 0; i < m_itemButtons.Length; i++)
            {
                m_itemButtons[i].UpdateButton(null);
            }

            m_skillButton.Init();
            m_dodgeButton.Init();
            m_itemInventory.UpdateButton(null);
            // Nulling the current weapon here matters to ArrangeWeapon, whose first branch
            // requires a current weapon.
            m_weaponInventory.m_weapon = null;


            Destroy(m_player.gameObject);
            m_player = null;
            m_playerController = null;
            m_playerAndBossInfoUI.Init();

        }

        /// <summary>
        /// Reads the m_playerController field rather than the argument, so SetPlayer assigns the
        /// field before calling this.
        /// </summary>
        public void SetAttackButton(PlayerController pc)
        {
            m_normalAttackButton.PlayerCtrl = m_playerController;
            m_autoFireButton.PlayerCtrl = m_playerController;
            m_strongAttackButton.PlayerCtrl = m_playerController;
            m_throwButton.PlayerCtrl = m_playerController;
        }

        public void ShowTaskPlane()
        {
            TaskPlane.gameObject.SetActive(true);
        }

        public void HideTaskPlane()
        {
            TaskPlane.gameObject.SetActive(false);
        }

        /// <summary>
        /// Wires a newly spawned player into the HUD. PlayerController and AttackEvent are taken
        /// from the same transform, the attack event is initialised, and the buttons and weapon
        /// inventory receive the controller. The inventory is initialised from the attack event's
        /// weapon before that weapon's GameObject is read back; reversing those two steps would
        /// read an uninitialised m_weapon.
        /// </summary>
        public void SetPlayer(Transform tr)
        {
            // 给PlayerController赋值
            m_player = tr;
            m_playerController = m_player.GetComponent<PlayerController>();
            m_playerController.m_attackEvent = m_player.GetComponent<AttackEvent>();

            m_playerController.m_attackEvent.Init(m_playerController);
            SetAttackButton(m_playerController);
            m_weaponInventory.m_playerCtrl = m_playerController;

            m_weaponInventory.Init(m_playerController.m_attackEvent.m_weapon);

            m_playerController.m_attackEvent.Weapon = m_weaponInventory.m_weapon.gameObject;
            m_text.CrossFadeAlpha(0, 0, true);
        }

        /// <summary>
        /// Handlers run in the order they were attached, all with the same arguments. A handler
        /// that attaches or detaches on the same key while running changes the List during the
        /// foreach, which throws. An unknown key only logs an error.
        /// </summary>
        public void TriggerEvent(UIEvent _eventKey, params object[] _args)
        {
            if (m_eventDictionary.ContainsKey(_eventKey))
            {
                foreach (var _eventHandle in m_eventDictionary[_eventKey])
                {
                    _eventHandle(_args);
                }
            }
            else
            {
                Debug.LogError(_eventKey + " 在事件列表中不存在，触发失败");
            }
        }

        /// <summary>
        /// Duplicates are not checked, so attaching the same handler twice makes it run twice per
        /// trigger.
        /// </summary>
        public void AttachEvent(UIEvent _eventKey, EventHandler _eventHandle)
        {
            if (m_eventDictionary.ContainsKey(_eventKey))
            {
                m_eventDictionary[_eventKey].Add(_eventHandle);
            }
            else
            {
                var handleList = new List<EventHandler>();
                handleList.Add(_eventHandle);
                m_eventDictionary.Add(_eventKey, handleList);
            }
        }

        /// <summary>
        /// List.Remove drops only the first matching handler. The key stays even when its list
        /// becomes empty, so later triggers on it log no error.
        /// </summary>
        public void DetachEvent(UIEvent _eventKey, EventHandler _eventHandle)
        {
            if (m_eventDictionary.ContainsKey(_eventKey))
            {
                m_eventDictionary[_eventKey].Remove(_eventHandle);
            }
            else
            {
                Debug.LogError(_eventKey + "在事件列表中不存在，无需删除");
            }
        }

        public void DestroyManager()
        {
            Destroy(gameObject);
        }

        // 将武器更新到武器库中
        public void UpdateInventory(LORLEDOR_Object _objcet)
        {
            if (_objcet is IWeapon)
            {
                for (int i = 0; i < m_weaponButtons.Length; i++)
                {
                    if (m_weaponButtons[i].m_isEmpty)
                    {
                        if (i == 0)
                        {
                            if ((m_weaponInventory.m_weapon as IWeapon).Name == "Punch")
                            {
                                var temp = m_weaponInventory.m_weapon;
                                // Switches the visible attack button before the weapon is shown,
                                // using the newly picked object.
                                SelectAttackButton(_objcet);
                                UpdateWeapon(_objcet);
                                m_weaponButtons[i].UpdateButton(temp);
                                return;
                            }
                        }
                        m_weaponButtons[i].UpdateButton(_objcet);
                        break;
                    }
                    else
                    {
                        Debug.Log(i + "有东西了", gameObject);
                        continue;
                    }
                }
            }
            else
            {
                // Items first try to stack onto the current item by name, then onto a slot item,
                // and only then take a free slot.
                if (m_itemInventory.m_object != null)
                {
                    if (_objcet.GetName() == m_itemInventory.m_object.GetName())
                    {
                        var temp = m_itemInventory.m_object;
                        (temp as IDurable).m_currItemDurability += (_objcet as IDurable).m_currItemDurability;
                        m_itemInventory.UpdateButton(temp);
                        return;
                    }

                }

                for (int i = 0; i < m_itemButtons.Length; i++)
                {
                    if (m_itemButtons[i].m_object == null)
                    {
                        // Stops at the first empty slot, which assumes the item slots are packed
                        // from index 0 with no gaps.
                        break;
                    }
                    if (_objcet.GetName() == m_itemButtons[i].m_object.GetName())
                    {
                        var temp = m_itemButtons[i].m_object;
                        (temp as IDurable).m_currItemDurability += (_objcet as IDurable).m_currItemDurability;
                        m_itemButtons[i].UpdateButton(temp);
                        return;
                    }
                }

                for (int i = 0; i < m_itemButtons.Length; i++)
                {
                    if (m_itemButtons[i].m_isEmpty)
                    {
                        if (i == 0)
                        {
                            // With slot 0 free and no current item, the pickup becomes the current
                            // item instead of occupying a slot.
                            if (m_itemInventory.m_object == null)
                            {
                                m_itemInventory.UpdateButton(_objcet);
                                break;
                            }
                            else
                            {
                                m_itemButtons[i].UpdateButton(_objcet);
                                break;
                            }
                        }
                        m_itemButtons[i].UpdateButton(_objcet);
                        break;
                    }
                    else
                    {
                        Debug.Log(i + "有东西了", gameObject);
                        continue;
                    }
                }
            }

        }

        // 武器排序函数，如果武器库里面有空缺的位置，就将重两位以下的武器往上移一位
        public void ArrangeWeapon()
        {
            // Promotes the next weapon after the current one is removed. If slot 0 is empty but a
            // weapon is still current, it only closes gaps: [null,B,C] becomes [B,C,null].
            // Otherwise slot 0's object becomes the current weapon and the rest move up: slots
            // [A,B,null] give current A and slots [B,null,null].
            if (m_weaponButtons[0].m_object == null && m_weaponInventory.m_weapon != null)
            {
                for (int i = 0; i < m_weaponButtons.Length - 1; i++)
                {
                    if (m_weaponButtons[i].m_object == null)
                    {
                        m_weaponButtons[i].UpdateButton(m_weaponButtons[i + 1].m_object);
                        m_weaponButtons[i + 1].UpdateButton(null);
                    }
                }
            }
            else
            {
                SelectAttackButton(m_weaponButtons[0].m_object);
                m_weaponInventory.ShowCurrWeapon(m_weaponButtons[0].m_object);
                m_weaponButtons[0].UpdateButton(null);

                for (int i = 0; i < m_weaponButtons.Length - 1; i++)
                {
                    if (m_weaponButtons[i + 1].m_object != null)
                    {
                        m_weaponButtons[i].UpdateButton(m_weaponButtons[i + 1].m_object);
                        m_weaponButtons[i + 1].UpdateButton(null);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entry at _index by copying each later slot down one until an empty one is
        /// reached. For example, [A,B,C,null] with index 1 becomes [A,C,null,null], overwriting B.
        /// </summary>
        public void ArrangeWeapon(int _index)
        {
            for (int i = _index; i < m_weaponButtons.Length - 1; i++)
            {
                if (m_weaponButtons[i + 1].m_object != null)
                {
                    m_weaponButtons[i].UpdateButton(m_weaponButtons[i + 1].m_object);
                    m_weaponButtons[i + 1].UpdateButton(null);
                }
                else
                {
                    break;
                }
            }
        }



        /// <summary>
        /// Copies each slot from the one before it, from _toIndex down to 1, moving contents toward
        /// higher indexes. For example, [A,B,C] with _toIndex 2 becomes [A,A,B]. The old object at
        /// _toIndex is overwritten, and slot 0 stays duplicated in slot 1 until the caller replaces
        /// it.
        /// </summary>
        public void ShiftUpWeapon(int _toIndex)
        {
            for (int i = _toIndex; i > 0; i--)
            {
                m_weaponButtons[i].UpdateButton(m_weaponButtons[i - 1].m_object);
            }
        }

        /// <summary>
        /// Same gap-closing walk as ArrangeWeapon(int), applied to item slots.
        /// </summary>
        public void ArrangeItem(int _index)
        {
            for (int i = _index; i < m_itemButtons.Length - 1; i++)
            {
                if (m_itemButtons[i + 1].m_object != null)
                {
                    m_itemButtons[i].UpdateButton(m_itemButtons[i + 1].m_object);
                    m_itemButtons[i + 1].UpdateButton(null);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Promotes slot 0 into the current item and moves the remaining slots up one. An empty
        /// slot 0 simply clears the current item.
        /// </summary>
        public void ArrangeItem()
        {
            if (m_itemButtons[0].m_object == null)
            {
                m_itemInventory.UpdateButton(null);
                return;
            }

            m_itemInventory.UpdateButton(m_itemButtons[0].m_object);
            m_itemButtons[0].UpdateButton(null);

            for (int i = 0; i < m_itemButtons.Length - 1; i++)
            {
                if (m_itemButtons[i + 1].m_object != null)
                {
                    m_itemButtons[i].UpdateButton(m_itemButtons[i + 1].m_object);
                    m_itemButtons[i + 1].UpdateButton(null);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true when at least one slot of the matching kind is free, that is, when there is
        /// room for the object, not when the inventory is empty.
        /// </summary>
        public bool IsInventoryEmpty(LORLEDOR_Object _object)
        {
            if (_object is IWeapon)
            {
                for (int i = 0; i < m_weaponButtons.Length; i++)
                {
                    if (m_weaponButtons[i].m_isEmpty)
                    {
                        return true;
                    }
                }
                return false;
            }
            for (int i = 0; i < m_itemButtons.Length; i++)
            {
                if (m_itemButtons[i].m_isEmpty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One pick button serves Pick, Buy and Interact; each Show method changes it only when
        /// CanUpdateObject allows, otherwise the call does nothing.
        /// </summary>
        public void ShowPickButton(LORLEDOR_Object _object)
        {
            if (m_pickButton.CanUpdateObject())
            {
                m_pickButton.transform.gameObject.SetActive(true);
                m_pickButton.SetButtonType(ButtonFunc.Pick);
                m_pickButton.UpdateObject(_object);
            }
            else
            {
                return;
            }
        }

        public void HidePickButton()
        {
            // Resets the type to Pick and clears the object so the next Show starts from a blank
            // button.
            m_pickButton.transform.gameObject.SetActive(false);
            m_pickButton.SetButtonType(ButtonFunc.Pick);
            m_pickButton.UpdateObject(null);
        }

        public void ShowBuyButton(LORLEDOR_Object _object)
        {
            if (m_pickButton.CanUpdateObject())
            {
                m_pickButton.transform.gameObject.SetActive(true);
                m_pickButton.SetButtonType(ButtonFunc.Buy);
                m_pickButton.UpdateObject(_object);
            }
            else
            {
                return;
            }
        }

        public void ShowInteractButton(LORLEDOR_Object _object)
        {
            if (m_pickButton.CanUpdateObject())
            {
                m_pickButton.transform.gameObject.SetActive(true);
                m_pickButton.SetButtonType(ButtonFunc.Interact);
                m_pickButton.UpdateObject(_object);
            }
            else
            {
                return;
            }
        }

        public bool CompareObjectWithObject(LORLEDOR_Object _object)
        {
            return m_pickButton.CompareObject(_object);
        }

        /// <summary>
        /// Hides the weapon now. Emptying the slot and promoting the next weapon wait for
        /// DoDetachWeapon after the attack animation finishes.
        /// </summary>
        public void ClearWeapon()
        {
            m_isDetach = true;
            m_weaponInventory.ShowCurrWeapon(null);
        }

        public void UpdateWeapon(LORLEDOR_Object _obj)
        {
            m_weaponInventory.ShowCurrWeapon(_obj);
        }

        public void UpdateItem(LORLEDOR_Object _obj)
        {
            m_itemInventory.ShowCurrItem(_obj);
        }

        /// <summary>
        /// Shows the restart overlay, then after the delay of 3 given to TimeManager hides it and
        /// pushes the "SettlementUI" panel, passing true as its argument.
        /// </summary>
        public void ShowRestart(params object[] _args)
        {
            m_restartUI.gameObject.SetActive(true);
            StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(() =>
            {
                m_restartUI.gameObject.SetActive(false);
                MonoSingleton<UIController>.Instance.PushUIPanel("SettlementUI", true);
            }
            , 3));

        }

        /// <summary>
        /// Fades the text in over 1 and starts the fade-out after _time. A second call before then
        /// does not cancel the earlier coroutine, so the earlier timer can fade out the newer text.
        /// </summary>
        public void SetText(string _text, float _time)
        {
            m_text.text = _text;
            m_text.CrossFadeAlpha(1, 1, false);
            StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(() =>
            {
                FadeText();
            }
            , _time));
        }

        public void FadeText()
        {
            m_text.CrossFadeAlpha(0, 1, false);
        }

        /// <summary>
        /// Runs when the attack animation finishes. It drops buffered input so a stale attack does
        /// not fire with the new weapon, equips the latest queued weapon, and raises EquipWeapon
        /// with that weapon as the only argument.
        /// </summary>
        public void DoEquieWeapon(Hashtable _args)
        {
            if (m_toBeArmedWeapon.Count > 0)
            {
                m_inputSequence.Clear();
                var temp = m_toBeArmedWeapon.Peek();
                m_toBeArmedWeapon.Clear();
                m_weaponInventory.ShowCurrWeapon(temp);
                TriggerEvent(UIEvent.EquipWeapon, temp);
            }
        }

        public void AddWeaponInArmStack(LORLEDOR_Object _obj)
        {
            // Non-weapons and null are rejected with an error log, while durable weapons at
            // durability 0 or below are ignored silently.
            if (_obj != null && _obj is IWeapon)
            {
                if (_obj is IDurable && (_obj as IDurable).m_currItemDurability <= 0)
                {
                    return;
                }
                m_toBeArmedWeapon.Push(_obj);
            }
            else
            {
                Debug.Log(_obj);
                Debug.LogError("Can not add this weapon in stack");
            }

        }

        /// <summary>
        /// Completes a ClearWeapon request: it raises RemoveWeapon, promotes the next slot through
        /// ArrangeWeapon, clears the flag and plays the "ReadyAttack" animator state. It needs
        /// m_playerController, so SetPlayer must have run.
        /// </summary>
        public void DoDetachWeapon(Hashtable _args)
        {
            if (m_isDetach)
            {
                UIManager.Instance.TriggerEvent(UIEvent.RemoveWeapon);
                ArrangeWeapon();
                m_isDetach = false;
                m_playerController.AnimationController.GetAnimator().Play("ReadyAttack");
            }
        }

        public void AddInputSequence(InputSequence _inputSequence)
        {
            m_inputSequence.Push(_inputSequence);
        }

        /// <summary>
        /// Only the most recent input counts, and the whole buffer is cleared: pushing Attack then
        /// Charge fires only Charge.
        /// </summary>
        public void GetInputFromInputSequence()
        {
            if (m_inputSequence.Count > 0)
            {
                switch (m_inputSequence.Peek())
                {
                    case InputSequence.Attack:
                        TriggerEvent(UIEvent.Fire);
                        break;
                    case InputSequence.Charge:
                        TriggerEvent(UIEvent.Charge);
                        break;
                    default:
                        break;
                }
                m_inputSequence.Clear();
            }
        }

        public void CreateOptionButton(string _text, Action _action)
        {
            // Takes an "OptionButton" from the Pooly pool at the options group's position,
            // parented to the group.
            var optionButton = Pooly.Spawn("OptionButton", m_optionsGroup.position, Quaternion.identity, m_optionsGroup);
            optionButton.GetComponent<OptionButton>().InitOptionButton(_text, _action);
        }

        public void CreateOptionButton(string _text, Action<Task> _action, Task _task)
        {
            var optionButton = Pooly.Spawn("OptionButton", m_optionsGroup.position, Quaternion.identity, m_optionsGroup);
            optionButton.GetComponent<OptionButton>().InitOptionButton(_text, _action, _task);
        }

        public void DestroyAllOptionButton()
        {
            // Takes the child count up front and always despawns child 0, relying on each despawn
            // removing that child from the group.
            int num = m_optionsGroup.transform.childCount;
            for (int i = 0; i < num; i++)
            {
                Pooly.Despawn(m_optionsGroup.transform.GetChild(0));
            }
        }

        /// <summary>
        /// Punch always uses the normal button. Other weapons are picked by WeaponType, with
        /// HoldFire sharing the auto-fire button and unknown types falling back to normal.
        /// </summary>
        public void SelectAttackButton(LORLEDOR_Object obj)
        {
            if (obj is Obj_Punch)
            {
                m_normalAttackButton.EquipeWeapon(obj);

                EnableAttackButton(true, false, false, false);
            }
            else
            {
                switch ((obj as Obj_Base_Weapon).WeaponType)
                {
                    case WeaponType.Normal:
                        EnableAttackButton(true, false, false, false);
                        m_normalAttackButton.EquipeWeapon(obj);

                        break;
                    case WeaponType.StrongAttack:
                        EnableAttackButton(false, true, false, false);
                        m_strongAttackButton.EquipeWeapon(obj);

                        break;
                    case WeaponType.AutoFire:
                        EnableAttackButton(false, false, true, false);
                        m_autoFireButton.EquipeWeapon(obj);

                        break;
                    case WeaponType.Throw:
                        EnableAttackButton(false, false, false, true);
                        m_throwButton.EquipeWeapon(obj);

                        break;
                    case WeaponType.HoldFire:
                        EnableAttackButton(false, false, true, false);
                        m_autoFireButton.EquipeWeapon(obj);

                        break;
                    default:
                        EnableAttackButton(true, false, false, false);
                        m_normalAttackButton.EquipeWeapon(obj);

                        break;
                }
            }

        }

        public void OpenDragViewArea()
        {
            m_dragViewArea.gameObject.SetActive(true);
        }

        public void CloseDragViewArea()
        {
            m_dragViewArea.gameObject.SetActive(false);
        }

        public void OpenMinimap()
        {
            m_minimap.gameObject.SetActive(true);
        }

        public void CloseMinimap()
        {
            m_minimap.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets the visibility of all four buttons in one call; every call in this class turns on
        /// exactly one of them.
        /// </summary>
        private void EnableAttackButton(bool isNromal, bool isStrongAttack, bool isAutoFire, bool isThrew)
        {
            m_normalAttackButton.gameObject.SetActive(isNromal);
            m_strongAttackButton.gameObject.SetActive(isStrongAttack);
            m_autoFireButton.gameObject.SetActive(isAutoFire);
            m_throwButton.gameObject.SetActive(isThrew);
        }
    }
}

/*
 * Keeps a character's hands and current weapon in step with the UI. While enabled, it listens for
 * the UIManager's EquipWeapon and RemoveWeapon events. EquipWeapon ends the old weapon's attack
 * and hides it, parents the new weapon under the right hand, and pushes its type and timings to
 * the PlayerController. Start registers the DoThrow event, places and names the serialized Weapon,
 * gives it to the weapon inventory and records the hand's original parent, which
 * VisibilityHandUnderArm later reads to choose a hand. The private trail and collider helpers
 * carry notes marking them for use from animations.
 */
using UnityEngine;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    public class AttackEvent : MonoBehaviour
    {
        // 記錄手剛在手臂底下的顯示方式
        [HideInInspector]
        public int m_visibilityOfHandUnderArm;
        // 左手
        public GameObject m_leftHand;
        // 右手
        public GameObject m_rightHand;
        // 預設顯示的手
        public GameObject m_hand;
        // 記錄武器物件(現有武器)
        [SerializeField]
        public GameObject Weapon;
        // 記錄手一開始是在誰的底下
        [HideInInspector]
        public Transform m_parentOfHand;
        private bool m_isPlayAnimationWhileAttacking;
        // 攻擊物件
        public LORLEDOR_Object m_weapon;
        // 記錄PlayerController
        [HideInInspector]
        public PlayerController m_playerCtrl;

        /// <summary>
        /// Subscribes through the UIManager singleton; OnDisable detaches the same two handlers
        /// whenever that singleton still exists, so repeated enable and disable cycles don't stack
        /// subscriptions.
        /// </summary>
        void OnEnable()
        {
            MonoSingleton<UIManager>.Instance.AttachEvent(UIEvent.RemoveWeapon, RemoveWeapon);
            MonoSingleton<UIManager>.Instance.AttachEvent(UIEvent.EquipWeapon, EquipWeapon);
        }

        void Start()
        {
            // Registers the DoThrow name that DoThrowAttack later dispatches with a null payload.
            MonoSingleton<EventManager>.Instance.AddEvent("DoThrow");
            // Replaces any controller passed to Init before Start with the one on the UIManager's
            // player.
            m_playerCtrl = MonoSingleton<UIManager>.Instance.m_player.GetComponent<PlayerController>();
            Weapon.transform.localPosition = new Vector3(0, 0, 0.1f);
            // m_weapon must already be set and implement IWeapon, or the as-cast yields null and
            // reading Name throws. The type and timings below come from Weapon's own
            // LORLEDOR_Object instead.
            Weapon.name = (m_weapon as IWeapon).Name;
            LORLEDOR_Object tmp = Weapon.GetComponent<LORLEDOR_Object>();
            MonoSingleton<UIManager>.Instance.m_weaponInventory.m_weapon = tmp;
            m_playerCtrl.SetAttackType((tmp as IWeapon).WeaponType, (tmp as IWeapon).AttackSpeed, (tmp as IWeapon).DelaySpeed, (tmp as IWeapon).ChargeTime);
            // VisibilityHandUnderArm reads this parent's z rotation for ranged weapons, so calling
            // it before Start throws on the null reference.
            m_parentOfHand = m_hand.transform.parent;
        }

        public Transform RightHandTransform() {
            return m_rightHand.transform;
        }

        public void DoThrowAttack()
        {
            MonoSingleton<EventManager>.Instance.DispatchEvent("DoThrow", null);
        }

        /// <summary>
        /// Only assigns the controller. Start overwrites it with the UIManager player's controller,
        /// so a value set before Start doesn't survive.
        /// </summary>
        public void Init(PlayerController _pc)
        {
            m_playerCtrl = _pc;
        }

        private void AttackBeginEvent()
        {
        }

        private void AttackEndEvent()
        {
        }

        /// <summary>
        /// m_visibilityOfHandUnderArm ends as 0 after BothShow, 1 when the left hand was hidden
        /// last, 2 when the right was hidden last, and 3 after BothHide. Only BothShow reactivates
        /// hands.
        /// </summary>
        public void VisibilityHandUnderArm(HandShowType _handShowType)
        {
            switch (_handShowType)
            {
                case HandShowType.BothShow:
                    {
                        m_leftHand.SetActive(true);
                        m_rightHand.SetActive(true);
                        m_visibilityOfHandUnderArm = 0;
                    }
                    break;
                case HandShowType.HideRight:
                    {
                        m_rightHand.SetActive(false);
                        m_visibilityOfHandUnderArm = 2;
                    }
                    break;
                case HandShowType.HideLeft:
                    {

                    }
                    break;
                case HandShowType.BothHide:
                    {
                        m_leftHand.SetActive(false);
                        m_rightHand.SetActive(false);
                        m_visibilityOfHandUnderArm = 3;
                    }
                    break;

                case HandShowType.RandomHide:
                    {
                        // Picks a side from hundredths of a second: Time.time 3.14 gives 314,
                        // which is even, so the left hand hides. At 3.15 the value 315 is odd, so
                        // the right hand hides.
                        if ((int)(Time.time * 100) % 2 == 0)
                        {
                            m_leftHand.SetActive(false);
                            m_visibilityOfHandUnderArm = 1;
                        }
                        else
                        {
                            m_rightHand.SetActive(false);
                            m_visibilityOfHandUnderArm = 2;
                        }
                    }
                    break;

                default:
                    break;
            }

            // For any request except BothShow with a ranged weapon, this overrides the switch's
            // code. An original-parent z angle below 180 hides the left hand and sets 1; otherwise
            // the right hand is hidden and 2 is set. Hands hidden above stay hidden, so BothHide
            // at z 90 leaves both hands inactive with code 1.
            if (_handShowType != HandShowType.BothShow)
            {
                if (Weapon.GetComponent<LORLEDOR_Object>() is Obj_Base_RangedWeapon)
                {
                    if (m_parentOfHand.localEulerAngles.z < 180)
                    {
                        m_leftHand.SetActive(false);
                        m_visibilityOfHandUnderArm = 1;
                    }
                    else
                    {
                        m_rightHand.SetActive(false);
                        m_visibilityOfHandUnderArm = 2;
                    }
                }
            }

        }

        #region UIManager Localized Trigger

        /// <summary>
        /// Only drops the reference; the object stays active and parented. Afterwards,
        /// DisableCollider, MoveTrail, ResetTrail and the ranged check in VisibilityHandUnderArm
        /// dereference Weapon directly and need a new weapon equipped first. SetTrail alone checks
        /// for null.
        /// </summary>
        private void RemoveWeapon(params object[] _args)
        {
            // 從EquippedPanel中移除現有武器
            GameObject tmp = Weapon.gameObject;
            Weapon = null;
        }


        /// <summary>
        /// UI callback; _args[0] must be the LORLEDOR_Object to equip. With no argument only an error is
        /// logged.
        /// </summary>
        private void EquipWeapon(params object[] _args)
        {
            // Only the count is checked. An _args[0] of another type throws InvalidCastException
            // at the cast, and a null passes the cast but fails at m_weapon.transform.
            if (_args.Length < 1)
            {
                Debug.LogError("EquipWeapon：缺少参数");
            }
            else
            {
                m_weapon = (LORLEDOR_Object)_args[0];

                #region 終止舊武器並且關閉
                // The old weapon is shut down first. Obj_Punch uses its own EndAttack; anything
                // else is treated as Obj_Base_Weapon, and if it isn't one, the as-cast gives null
                // and the call throws.
                if (Weapon)
                {
                    LORLEDOR_Object tmp = Weapon.GetComponent<LORLEDOR_Object>();
                    if (tmp is Obj_Punch)
                    {
                        (tmp as Obj_Punch).EndAttack();
                    }
                    else
                    {
                        (tmp as Obj_Base_Weapon).EndAttack();
                    }
                    // The old weapon is only deactivated, not unparented or destroyed. Its
                    // WeaponSpriteSetting therefore runs OnDisable and resets its sorting orders
                    // to 0.
                    Weapon.SetActive(false);
                }
                #endregion

                #region 將此武器啟用且設為右手子物件
                // Passing the weapon already held still runs the shutdown above and then
                // reactivates it.
                Weapon = m_weapon.transform.gameObject;
                Weapon.gameObject.SetActive(true);
                // Assigning transform.parent keeps the world position; the localPosition line
                // below then snaps the weapon to 0.1 along the hand's local z.
                Weapon.transform.parent = m_rightHand.transform;

                Debug.Log("EquipWeapon" + Weapon.transform.name);
                Weapon.transform.localPosition = new Vector3(0, 0, 0.1f);
                Weapon.name = (m_weapon as IWeapon).Name; // 武器名稱規定為BaseWeapon或RangedWeapon的名稱
                m_playerCtrl.SetAttackType((m_weapon as IWeapon).WeaponType, (m_weapon as IWeapon).AttackSpeed, (m_weapon as IWeapon).DelaySpeed, (m_weapon as IWeapon).ChargeTime);
                // The weapon needs a WeaponSpriteSetting, which disables itself in Awake. Enabling
                // it here starts the per-frame sort-order and mirroring sync under the hand.
                Weapon.GetComponent<WeaponSpriteSetting>().enabled = true;
                #endregion

                // 清除InputSeauence這樣才不會讓玩家一拿到武器立刻發動攻擊
                MonoSingleton<UIManager>.Instance.m_inputSequence.Clear();
            }
        }
        #endregion

        #region Trail
        /// <summary>
        /// The default false turns the trail off. Turning it on first clears old points, so the new
        /// trail doesn't streak from where the weapon last was. Nothing happens without a weapon or
        /// a TrailRenderer on it or its children.
        /// </summary>
        private void SetTrail(bool _isEnable = false)
        {
            if (Weapon != null && Weapon.GetComponentInChildren<TrailRenderer>())
            {
                // 若設為<啟用>，→<清除軌跡>
                if (_isEnable)
                {
                    Weapon.GetComponentInChildren<TrailRenderer>().Clear();
                }
                // <啟用>：開啟or關閉軌跡
                Weapon.GetComponentInChildren<TrailRenderer>().enabled = _isEnable;
            }
        }


        /// <summary>
        /// 用於動畫 -> 關閉軌跡
        /// </summary>
        private void DisableTrail()
        {
            SetTrail();
        }

        /// <summary>
        /// 用於動畫 -> between 關閉＆開啟碰撞體
        /// </summary>
        private void DisableCollider()
        {
            // Expects a BoxCollider on the weapon object itself, not a child. Without one,
            // GetComponent returns null and this line throws.
            Weapon.transform.GetComponent<BoxCollider>().enabled = false;
        }
        #endregion

        private void OnDisable()
        {
            if (MonoSingleton<UIManager>.Instance != null)
            {
                MonoSingleton<UIManager>.Instance.DetachEvent(UIEvent.RemoveWeapon, RemoveWeapon);
                MonoSingleton<UIManager>.Instance.DetachEvent(UIEvent.EquipWeapon, EquipWeapon);
            }
        }

        /// <summary>
        /// 根據目前面向，決定武器軌跡方向
        /// </summary>
        private void MoveTrail()
        {
            // Snaps the trail object to its m_endPos in its parent's local space; ResetTrail
            // returns it to m_startPos. Unlike ResetTrail there is no null check, so a weapon
            // without a MoveTrail throws here.
            MoveTrail trail = Weapon.transform.GetComponentInChildren<MoveTrail>();
            trail.transform.localPosition = trail.m_endPos;
        }

        private void ResetTrail() {
            MoveTrail trail = null;
            // Assigns and tests in one step, so a weapon without a MoveTrail is left untouched.
            if ((trail = Weapon.transform.GetComponentInChildren<MoveTrail>()) != null) {
                trail.transform.localPosition = trail.m_startPos;
            }
        }
    }
}

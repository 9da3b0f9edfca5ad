/*
 * Base for weapons the player can pick up, buy, carry and drop. Picking or buying parents the
 * inactive weapon to the player's right hand, adds it to the inventory, removes the drop collider
 * and turns off its own box collider. DoAbandon reverses this: it moves the weapon to the static
 * layer at the player's position and hands it to DropManager.SetCollider. MoveToAttackHand and
 * RemoveFromAttackHand move an equipped weapon between the attack hand and the right hand and
 * toggle the hand sprites. The attack methods are empty hooks for subclasses.
 */
using DG.Tweening;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_Base_Weapon : LORLEDOR_Object, IWeapon, IPickable, IDurable
    {
        [HideInInspector]
        public AttackEvent m_attackEvent;

        [HideInInspector]
        public GameObject dropCollider;
        [HideInInspector]
        public WeaponType m_weaponType;

        // Boss economic items
        public bool isLocked;
        public int Rarity;
        /// <summary>
        /// MinDamage and MaxDamage are both inclusive when throw hits pick a random damage between
        /// them.
        /// </summary>
        public int m_minDamage;
        public int m_maxDamage;
        [HideInInspector]
        public float m_chargeTime;
        public SoundType m_soundType;
        [HideInInspector]
        public AttackEffect m_attackEffect = AttackEffect.KnockSwing;
        [HideInInspector]
        public bool canSwitch = true;

        [HideInInspector]
        public float m_knockBackDistance;

        public BUFFType m_buffType;

        protected bool m_durabilityChanged;
        /// <summary>
        /// Set when durability runs out. Throw weapons destroy the object when their attack
        /// animation finishes while this is set.
        /// </summary>
        protected bool m_canBeDestroyed;

        /// <summary>
        /// True while the weapon is in the inventory. DoPick and DoBuy set it, and DoAbandon clears
        /// it.
        /// </summary>
        public bool hasPicked { get; set; }
        public bool isFlying { get; set; }
        protected BoxCollider m_boxCollider;

        protected WeaponSpriteSetting m_weaponSpriteSetting;


        public Tween m_tween { get; set; }

        /// <summary>
        /// Subtracted from current durability on each throw in Obj_Base_ThrowWeapon.DoHit.
        /// </summary>
        public int m_durabilityLoss;
        public GameObject m_hitEffect;
        public float m_autoFindTargetDistance = 2f;

        public WeaponType WeaponType
        {
            get
            {
                return m_weaponType;
            }

            set
            {
                m_weaponType = value;
            }
        }

        /// <summary>
        /// Alias for m_totalDurability: reading or writing it reads or writes that field.
        /// </summary>
        public int m_itemDurability
        {
            get
            {
                return m_totalDurability;
            }
            set
            {
                m_totalDurability = value;
            }
        }

        /// <summary>
        /// Alias for m_currDurability, the value lowered by each use.
        /// </summary>
        public int m_currItemDurability
        {
            get
            {
                return m_currDurability;
            }
            set
            {
                m_currDurability = value;
            }
        }

        public int MinDamage
        {
            get
            {
                return m_minDamage;
            }

            set
            {
                m_minDamage = value;
            }
        }

        public int MaxDamage
        {
            get
            {
                return m_maxDamage;
            }

            set
            {
                m_maxDamage = value;
            }
        }

        public float AttackSpeed
        {
            get
            {
                return m_attackSpeed;
            }

            set
            {
                m_attackSpeed = value;
            }
        }
        /// <summary>
        /// Reachable only through IWeapon, and maps to m_weaponName.
        /// </summary>
        string IWeapon.Name
        {
            get
            {
                return m_weaponName;
            }
            set
            {
                m_weaponName = value;
            }
        }

        
        public SoundType WeaponSoundType
        {
            get
            {
                return m_soundType;
            }
            set
            {
                m_soundType = value;
            }
        }

        public AttackEffect WeaponAttackEffect
        {
            get
            {
                return m_attackEffect;
            }
            set
            {
                m_attackEffect = value;
            }
        }

        public float DelaySpeed
        {
            get
            {
                return m_attackDelaySpeed;
            }

            set
            {
                m_attackDelaySpeed = value;
            }
        }

        public float ChargeTime
        {
            get
            {
                return m_chargeTime;
            }

            // Only logs an error and leaves m_chargeTime unchanged, so the value can be changed
            // only through the field itself.
            set
            {
                Debug.LogError("Can not set weapon ChargeTime");
            }
        }

        [Header("Weapon Settings")]
        public float m_attackSpeed;
        public float m_attackDelaySpeed;
        public int m_totalDurability;
        public int m_currDurability;
        [HideInInspector]
        public float m_toughnessReduction;
        [HideInInspector]
        public float m_stiffness;
        [HideInInspector]
        public float m_temperatureChange;
        //温度变化
        [HideInInspector]
        public float m_resultTemperature;
        //最终温度
        [HideInInspector]
        public float m_criticalFrozenProbability;
        //暴击冻结气管概率
        [HideInInspector]
        public float m_normalDecreaseTemp;
        // 每次攻击减温
        [HideInInspector]
        public float m_criticalDecreaseTemp;
        // 暴击减温
        [HideInInspector]
        public float m_startFrozenTemperature;
        //开始冻结气管的温度
        public float m_normalDartleVelocity;
        // 敌人倒退
        [HideInInspector]
        public float m_strongDartleVelocity;

        public string m_weaponName;

        [SerializeField]
        protected SpriteRenderer m_handSpriteRenderer;

        /// <summary>
        /// Subclasses override this and call it first. It clears the lock, held and flying states
        /// and enables the box collider.
        /// </summary>
        protected virtual void Awake()
        {
            isLocked = false;
            hasPicked = false;
            isFlying = false;
            m_boxCollider = GetComponent<BoxCollider>();
            m_boxCollider.enabled = true;
            m_weaponSpriteSetting = GetComponent<WeaponSpriteSetting>();
        }

        // Use this for initialization
        protected virtual void Start()
        {

        }


        /// <summary>
        /// The params signature lets this serve as a callback with any arguments. It always returns
        /// the weapon to the right hand.
        /// </summary>
        public void DieForceEndAttack(params object[] _args)
        {
            RemoveFromAttackHand();
        }

        public virtual void DoPick()
        {
            // 神秘代码
            if (isLocked)
            {
                // A locked weapon shows a message over the player, gets the default material back
                // and is not picked.
                UIManager.Instance.m_playerController.GenerateHUDOnPlayer("这把武器被神秘力量承包了");
                GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
                return;
            }

            if (!hasPicked && !isLocked)
            {
                // Only if the inventory accepts this weapon is it moved to the right hand, hidden
                // and added. A full inventory leaves it in place and shows a short text.
                if (UIManager.Instance.IsInventoryEmpty(this))
                {
                    transform.parent = UIManager.Instance.m_playerController.m_attackEvent.m_rightHand.transform;
                    m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
                    Debug.Log("base do pick" + transform.name);
                    transform.localPosition = Vector3.zero;
                    // Held weapons stay inactive until equipped, and DoAbandon activates them
                    // again.
                    transform.gameObject.SetActive(false);
                    UIManager.Instance.UpdateInventory(this);
                    Destroy(dropCollider);
                    m_boxCollider.enabled = false;
                    hasPicked = true;
                }
                else UIManager.Instance.SetText("背包满了", 1.5f);
            }
            else UIManager.Instance.SetText("暂时无法拾取", 1.0f);
            // Every path that reaches here, whether a refusal or a successful pick, ends by
            // restoring the default material.
            GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
        }

        /// <summary>
        /// Returns false and changes nothing if the weapon is not held. Otherwise the weapon is
        /// placed at the player's position.
        /// </summary>
        public virtual bool DoAbandon(Vector3 _position)
        {
            if (hasPicked)
            {
                transform.parent = ObjectManager.Instance.m_staticLayer;

                hasPicked = false;
                transform.gameObject.SetActive(true);
                m_boxCollider.enabled = true;
                transform.position = UIManager.Instance.m_player.position;
                // Sprite setting is switched off while the weapon lies on the ground.
                m_weaponSpriteSetting.enabled = false;
                DropManager.Instance.SetCollider(this);
                // Cleared so the next hand move fetches the current player's attack event.
                m_attackEvent = null;
                return true;
            }
            else
            {
                Debug.Log("Abandon failed!");
            }

            return false;
        }

        public virtual void StartAttack() { }
        public virtual void EndAttack() { }
        public virtual void StartCharge() { }
        public virtual void EndCharge() { }
        public virtual void StartStrongAttack() { }
        public virtual void EndStrongAttack() { }

        /// <summary>
        /// Lets another component forward its trigger contacts into this weapon's OnTriggerEnter.
        /// </summary>
        public void OuterTriggerEnterCall(Collider other)
        {
            OnTriggerEnter(other);
        }

        protected void MoveToAttackHand()
        {
            // Falls back to the player's attack event when none is cached, for example after
            // DoAbandon cleared it.
            if (m_attackEvent == null)
            {
                m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
            }
            transform.parent = m_attackEvent.m_hand.transform;
            transform.localPosition = new Vector3(0, 0, 0.1f);
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            m_attackEvent.VisibilityHandUnderArm(HandShowType.BothHide);

            // localEulerAngles.z lies in 0 to 360. Above 112.5 and up to 292.5 the hand holder
            // moves to z -0.2, otherwise to 0.2, so 180 gives -0.2 while 45 or 300 gives 0.2.
            if (m_attackEvent.m_parentOfHand.localEulerAngles.z > 112.5 && m_attackEvent.m_parentOfHand.localEulerAngles.z <= 292.5)
            {
                m_attackEvent.m_parentOfHand.localPosition = new Vector3(0, 0, -0.2f);
            }
            else
            {
                m_attackEvent.m_parentOfHand.localPosition = new Vector3(0, 0, 0.2f);
            }
            m_handSpriteRenderer.enabled = true;
        }

        /// <summary>
        /// Reverse of MoveToAttackHand: shows both under-arm hands, parks the weapon on the right
        /// hand with its box collider off, and hides the hand sprite.
        /// </summary>
        protected void RemoveFromAttackHand()
        {
            if (m_attackEvent == null)
            {
                m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
            }
            m_attackEvent.VisibilityHandUnderArm(HandShowType.BothShow);
            transform.parent = m_attackEvent.m_rightHand.transform;
            transform.localPosition = new Vector3(0, 0, 0.1f);
            transform.localRotation = Quaternion.identity;
            transform.GetComponent<BoxCollider>().enabled = false;
            transform.localScale = Vector3.one;
            m_handSpriteRenderer.enabled = false;
        }

        /// <summary>
        /// Empty hook that subclasses override for trigger contacts, including those passed in
        /// through OuterTriggerEnterCall.
        /// </summary>
        protected virtual void OnTriggerEnter(Collider other)
        {

        }

        /// <summary>
        /// Works like a successful DoPick but skips the lock, held and inventory checks, and
        /// handles a missing drop collider.
        /// </summary>
        public virtual void DoBuy()
        {
            transform.parent = UIManager.Instance.m_playerController.m_attackEvent.m_rightHand.transform;
            m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
            transform.localPosition = Vector3.zero;
            transform.gameObject.SetActive(false);
            UIManager.Instance.UpdateInventory(this);
            if(dropCollider!=null)
            {
                Destroy(dropCollider);
            }
            m_boxCollider.enabled = false;
            hasPicked = true;
            GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
        }

    }
}

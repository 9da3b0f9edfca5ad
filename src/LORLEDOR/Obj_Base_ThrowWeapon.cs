/*
 * Base for throwable weapons that wear down on each throw and remove themselves once an attack
 * animation ends after they break. DoHit lowers durability and refreshes the weapon UI. At zero or
 * below it clears the UI and flags the weapon. DoAttackFinish, listening to
 * "AttackAnimationFinish", then destroys the flagged object.
 */
using DG.Tweening;
using Multiverse.LORLEDOR.UI;
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_Base_ThrowWeapon : Obj_Base_Weapon
    {
        [SerializeField]
        protected float m_throwDistance = 3;

        protected override void Awake()
        {
            base.Awake();
            EventManager.Instance.AddEvent("Attack");
        }

        protected override void Start()
        {
            base.Start();

            EventManager.Instance.AddEvent("AttackAnimationFinish");
            EventManager.Instance.AddEventListener("AttackAnimationFinish", DoAttackFinish);
        }

        public float ThrowDistance
        {
            get
            {
                return m_throwDistance;
            }

            set
            {
                m_throwDistance = value;
            }
        }

        public virtual void DoHit(Transform _owner, Quaternion _rotate, Vector2 dir, Vector3 _endPos)
        {
            // The maximum is raised by one because integer Random.Range excludes it, so both
            // bounds are possible.
            int damage = Random.Range(MinDamage, MaxDamage + 1);
            BUFFType buff = m_buffType;
            // With 10 durability and a loss of 3, the fourth throw reaches -2 and breaks the
            // weapon.
            m_currItemDurability -= m_durabilityLoss;
            UIManager.Instance.UpdateWeapon(this);
            if (m_currItemDurability <= 0)
            {
                Debug.Log(GetName() + " break!");
                UIManager.Instance.ClearWeapon();
                m_canBeDestroyed = true;
            }
        }

        /// <summary>
        /// Runs on every AttackAnimationFinish event. Weapons that are not flagged ignore it.
        /// </summary>
        protected virtual void DoAttackFinish(Hashtable _args)
        {
            if (m_canBeDestroyed)
            {
                m_canBeDestroyed = false;
                Destroy(gameObject);
            }
        }

        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);
        }

    }
}

/*
 * Damage hitbox for a weapon held by an NPC. The box collider starts disabled; when it triggers,
 * it hurts the player or a breakable object unless a wall lies between the NPC and the target.
 * Hits are ignored while the weapon's root is tagged Player. Awake registers the event name with
 * the EventManager.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Player
{
    public class WeaponAttack : MonoBehaviour, IDistributor
    {
        public int m_damage;
        private BoxCollider m_boxCollider;
        public AttackType m_attackType;

        /// <summary>
        /// Event name registered in Awake; m_eventType reads it and ignores writes.
        /// </summary>
        public string m_eventName = "Attack";

        public GameObject m_hitEffect;
        public AttackEffect m_attackEffect = AttackEffect.KnockSwing;
        public SoundType m_soundType;

        public float m_knockBackDistance;

        public Transform m_NPCTransform;

        private void Awake()
        {
            RegisterDistributor();
            m_boxCollider = GetComponent<BoxCollider>();
            // The hitbox stays inert until it is enabled.
            m_boxCollider.enabled = false;
        }


        public string m_eventType
        {
            get
            {
                return m_eventName;
            }
            set
            {
            }
        }

        public void RegisterDistributor()
        {
            MonoSingleton<EventManager>.Instance.AddEvent(m_eventType);
        }

        public void RemoveDistributor()
        {
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.transform != m_NPCTransform)
            {
                // The wall check casts a flat ray from the NPC toward the target, as long as their
                // horizontal distance and masked to the Wall layer.
                Vector3 dirRay = other.transform.position - m_NPCTransform.position;
                dirRay = new Vector3(dirRay.x, 0, dirRay.z);
                RaycastHit hit;
                LORLEDOR_Object temp = other.transform.GetComponentInParent<LORLEDOR_Object>();

                if (Physics.Raycast(m_NPCTransform.position, dirRay, out hit, dirRay.magnitude, 1 << LayerMask.NameToLayer("Wall")))
                {
                    return;
                }

                string str = transform.root.gameObject.name;
                // Only non-player wielders deal damage through this component.
                if (transform.root.gameObject.CompareTag("Player"))
                {
                    return;
                }
                PlayerController _p = other.transform.GetComponentInParent<PlayerController>();
                // The player is hit only when not invulnerable and when the touched collider
                // itself is tagged Player.
                if (_p != null && !_p.m_isGod && other.transform.CompareTag("Player"))
                {
                    // The hit direction is measured from the hitbox's center, not from the NPC.
                    Vector3 dir = (other.transform.position - transform.GetComponent<BoxCollider>().bounds.center);
                    Vector2 dir2D = new Vector2(dir.x, dir.z);
                    _p.DoDamageToSelf(m_damage, dir2D);
                    _p.AnimationController.SetAnimation(AnimationType.Hurt, 1);
                    GameObject clone = Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
                    Destroy(clone, 1f);

                    MonoSingleton<AudioManager>.Instance.PlaySound("SpearHit");
                }
                else if (temp is IBreakable && !(temp is Obj_Base_NPC) && !(temp is Obj_Base_Wall))
                {
                    other.transform.GetComponentInParent<IBreakable>().DoDamageToSelf(m_damage);
                    GameObject clone = Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
                    Destroy(clone, 1f);
                }
            }
        }
    }

}

/*
 * Moves a pooled projectile straight along its local up axis each physics step and decides what
 * happens when it touches something. Awake registers the "Attack" event. Each time the object is
 * enabled, its collider is switched off and a despawn is scheduled after m_delayDestroy seconds.
 * Init must then be called to store the hit data, detach the bullet, drop it to height zero and
 * re-enable the collider. OnTriggerEnter acts only for bullets whose owner is tagged Player: it
 * damages, buffs and knocks back NPCs, damages breakables, stops at walls and closed doors, and
 * dispatches "Attack" with the hit direction for NPC and decorator hits.
 */
using DG.Tweening;
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class BulletController : MonoBehaviour, IDistributor
    {
        /// <summary>
        /// Root transform of the shooter. Hits on colliders under this root are ignored, and this
        /// transform's tag decides whether the bullet acts at all.
        /// </summary>
        private Transform m_owner;
        /// <summary>
        /// Distance moved per FixedUpdate, not per second, so the real speed depends on the fixed
        /// time step: 0.1 at a 0.02 s step is 5 units a second.
        /// </summary>
        [SerializeField]
        private float m_speed = 0.1f;
        /// <summary>
        /// Seconds from enable until the bullet goes back to the pool if no hit has despawned it
        /// earlier.
        /// </summary>
        [SerializeField]
        private float m_delayDestroy = 1f;

        /// <summary>
        /// Kept off between enable and Init so a freshly spawned bullet cannot register hits before
        /// it carries its damage data.
        /// </summary>
        private BoxCollider m_collider;

        private BUFFType m_buffType;
        private int m_damage;
        private AttackEffect m_attackEffect;
        public float m_knockBackDistance;

        public GameObject m_hitEffect;

        private Shader shader;
        private Material defaultMaterial;

        private Rigidbody m_rigidBody;


        /// <summary>
        /// Event name used both to register and to dispatch. The setter discards any value, so the
        /// name is always "Attack".
        /// </summary>
        public string m_eventType
        {
            get
            {
                return "Attack";
            }
            set
            {

            }
        }


        // Call when created.
        void Awake()
        {
            // Cached here because OnEnable and Init toggle it, and Awake runs before the first
            // OnEnable.
            m_collider = GetComponent<BoxCollider>();

            // Register event
            RegisterDistributor();
        }

        private void OnEnable()
        {
            m_collider.enabled = false;
            
            // Each enable starts a new timed despawn, so every reuse from the pool gets its own
            // lifetime.
            StartCoroutine(TimeManager.Instance.DelayToInvokeDo(() =>
            {
                Pooly.Despawn(transform);
            }, 
            m_delayDestroy));
            
        }


        // Update is called once per frame
        void FixedUpdate()
        {
            // Translate works in local space by default, so the bullet travels along its own up
            // axis as set by its spawn rotation.
            transform.Translate(m_speed * Vector3.up);  
        }

        /// <summary>
        /// Must be called right after spawning. It stores the hit data, enables the collider that
        /// OnEnable turned off, unparents the bullet so it no longer follows the spawner, and
        /// places it at height zero so it flies in the ground plane.
        /// </summary>
        public void Init(int _damage, BUFFType _buffType, AttackEffect _attackEffect, float _knockBackDistance, Transform _owner)
        {
            m_damage = _damage;
            m_owner = _owner;

            m_buffType = _buffType;
            m_attackEffect = _attackEffect;
            m_knockBackDistance = _knockBackDistance;
            m_collider.enabled = true;
            transform.parent = null;
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            m_rigidBody = transform.GetComponent<Rigidbody>();
        }

        private void OnTriggerEnter(Collider other)
        {
        
            // Roots are compared so that any collider in the shooter's own hierarchy, such as its
            // weapon, is ignored.
            if (other.transform.root != m_owner)
            {
                LORLEDOR_Object go = other.transform.GetComponentInParent<LORLEDOR_Object>();

                // Only bullets fired by a Player-tagged owner do anything. For any other owner the
                // trigger is ignored.
                if (m_owner.CompareTag("Player"))
                {
                    // Enemy and NPC tags take the creature branch. Every other tag goes to the
                    // door, wall and breakable checks below.
                    if (other.transform.CompareTag("Enemy") || other.transform.CompareTag("NPC"))
                    {
                        // A tagged target without Obj_Base_NPC takes no damage but still consumes
                        // the bullet at the despawn below.
                        if (go.GetComponent<Obj_Base_NPC>())
                        {
                            switch (m_buffType)
                            {
                                // Fire and Poison both attach with 5 as the third argument. Null
                                // and any other value attach nothing.
                                case BUFFType.Null:
                                    break;
                                case BUFFType.Fire:
                                    BuffSystem.Instance.AttachBuff(BUFFType.Fire, other.gameObject, 5);
                                    break;
                                case BUFFType.Poison:
                                    BuffSystem.Instance.AttachBuff(BUFFType.Poison, other.gameObject, 5);
                                    break;
                                default:
                                    break;
                            }
                            // Measured from the bullet's own root, which is the bullet itself
                            // since Init cleared its parent. Only x and z are kept, so a
                            // difference of (1, 0.5, 3) gives dir (1, 3).
                            Vector3 dif = other.transform.position - transform.root.position;
                            Vector2 dir = new Vector2(dif.x, dif.z);
                            Obj_Base_NPC obj_base_npc = go.GetComponent<Obj_Base_NPC>();
                            obj_base_npc.DoDamage(m_damage, dir, 0, 0);


                            // The effect is placed at the target with the prefab's own rotation
                            // and is destroyed after one second.
                            GameObject effect = Instantiate(m_hitEffect, other.gameObject.transform.position, m_hitEffect.transform.rotation);
                            Destroy(effect, 1f);
                            if (m_attackEffect == AttackEffect.KnockBack)
                            {
                                // Height is dropped and the vector normalised, so the knockback
                                // distance alone sets how far the target is moved.
                                dif = new Vector3(dif.x, 0, dif.z).normalized;
                                obj_base_npc.DoKnockBack(m_knockBackDistance, dif);
                            }
                            else if (m_attackEffect == AttackEffect.KnockSwing)
                            {
                                dif = new Vector3(dif.x, 0, dif.z).normalized;
                                obj_base_npc.DoKnockSwing(m_knockBackDistance, dif);
                            }

                            // Listeners of "Attack" receive the horizontal hit direction under the
                            // key "Direction".
                            Hashtable hashTable = new Hashtable();
                            hashTable.Add("Direction", dir);

                              EventManager.Instance.DispatchEvent(m_eventType, hashTable);
                        }
                        Pooly.Despawn(transform);
                    }
                    else
                    {
                        // 目标是悬空门
                        if (go is Obj_Base_Door)
                        {
                            // An open door returns before any despawn, so the bullet flies through
                            // it. A closed door goes on to the wall and breakable checks.
                            if ((go as Obj_Base_Door).isClosed == false)
                                return;// ignore!
                        }
                        // Anything that is neither wall nor breakable, including a collider with
                        // no LORLEDOR_Object above it, leaves the bullet flying.
                        if (go is Obj_Base_Wall)
                        {
                            // Walls stop the bullet without damage, effect or event.
                            Pooly.Despawn(transform);
                        }
                        else if (go is IBreakable)
                        {
                            // Decorator breakables are the only breakables that also dispatch
                            // "Attack" with the hit direction.
                            if (go is Obj_Base_Decorator_Breakable)
                            {
                                Vector3 dif = other.transform.position - transform.root.position;
                                Vector2 dir = new Vector2(dif.x, dif.z);
                                GameObject effect = Instantiate(m_hitEffect, other.gameObject.transform.position, m_hitEffect.transform.rotation);
                                Destroy(effect, 1f);
                                // Here the component is the one already found from the collider's
                                // parents, so a breakable whose collider is on a child object is
                                // found too.
                                (go as Obj_Base_Decorator_Breakable).DoDamageToSelf(m_damage);

                                Hashtable hashTable = new Hashtable();
                                hashTable.Add("Direction", dir);

                                EventManager.Instance.DispatchEvent(m_eventType, hashTable);
                                Pooly.Despawn(transform);
                            }
                            else
                            {
                                // Other breakables are looked up again from the collider's parents
                                // and damaged without any event.
                                other.transform.GetComponentInParent<IBreakable>().DoDamageToSelf(m_damage);

                                GameObject effect = Instantiate(m_hitEffect, other.gameObject.transform.position, m_hitEffect.transform.rotation);
                                Destroy(effect, 1f);
                                Pooly.Despawn(transform);
                            }
                        }
                    }

                }
            }
        }
        

        public void RegisterDistributor()
        {
            // Runs once per instance from Awake, so reuse from the pool does not register the
            // event again.
            EventManager.Instance.AddEvent(m_eventType);
        }

        public void RemoveDistributor()
        {
        }
    }
}

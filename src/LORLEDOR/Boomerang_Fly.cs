/*
 * Drives a thrown boomerang once Init is called. It flies toward an end point at a speed that
 * falls over time, switches to returning after a delay or when it hits an obstacle, and then homes
 * back to its owner. FixedUpdate sets the velocity on each physics step, OnTriggerEnter deals
 * damage and starts the early return, and the Back coroutine sets the return flag. When it reaches
 * or touches the owner, or is destroyed any other way, it restores the linked Obj_Boomerang's
 * flying, switching and sprite state and stops the weapon audio loop that Init started.
 */
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Boomerang_Fly : MonoBehaviour
    {
        float m_range;
        Vector3 m_endPos;
        Transform m_owner;
        int m_Damage;
        [SerializeField]
        Rigidbody m_rigidbody;
        SphereCollider SphereCollider;
        public string m_explosionEffectName;
        bool m_isBack = false;
        Vector3 m_dir;
        float m_speed;
        public float number;
        public Obj_Boomerang m_boomerang;
        /// <summary>
        /// Seconds counted by FixedUpdate since it began running; this drives the outbound speed
        /// curve.
        /// </summary>
        float m_flyTime = 0;
        /// <summary>
        /// Size of the impulse applied toward the owner on each physics step while returning.
        /// </summary>
        [SerializeField]
        float m_backSpeed;

        void FixedUpdate()
        {
            m_flyTime += Time.fixedDeltaTime;
            if (m_isBack)
            {
                Vector3 target = m_owner.position - transform.position;
                // Within 0.2 units of the owner the flight ends and the object is destroyed.
                if(target.magnitude <= 0.2f)
                {
                    m_boomerang.m_isFly = false;
                    m_boomerang.canSwitch = true;
                    m_boomerang.sprite.enabled = true;
                    MonoSingleton<AudioManager>.Instance.m_weaponAudioSource.Stop();
                    Destroy(gameObject);
                }
                // Velocity is cleared before each impulse, so speed does not build up. The
                // boomerang moves at m_backSpeed divided by the rigidbody mass, straight at the
                // owner's current position.
                Vector3 back = target.normalized * m_backSpeed;
                m_rigidbody.velocity = Vector3.zero;
                m_rigidbody.AddForce(back,ForceMode.Impulse);
            }
            else
            {
                // Outbound speed follows 6 - 4.6875 t², giving 6 at t = 0, 3 at t = 0.8, about
                // zero near t = 1.13 and -0.75 at t = 1.2. It therefore slows, stops and starts
                // drifting back before the return flag is set.
                m_speed = -4.6875f * m_flyTime  * m_flyTime + 6;
                m_rigidbody.velocity = Vector3.zero;
                m_rigidbody.AddForce(m_dir.normalized * m_speed, ForceMode.Impulse);
            }
        }

        /// <summary>
        /// Restores the same boomerang state as the distance check, so the flight is ended however
        /// the object is destroyed.
        /// </summary>
        void OnDestroy()
        {
            m_boomerang.m_isFly = false;
            m_boomerang.canSwitch = true;
            m_boomerang.sprite.enabled = true;
            MonoSingleton<AudioManager>.Instance.m_weaponAudioSource.Stop();
        }

        public void Init(int _damage, float _speed, Vector3 _endPos, Transform _owner)
        {
            Debug.Log("speed:" + _speed + "endpos:" + _endPos);
            m_Damage = _damage;
            m_owner = _owner;
            // Puts the start at y = 0 before the direction is taken, so the outbound path is
            // measured from ground height.
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            m_dir = _endPos - transform.position;
            m_speed = 4;
            // After 1.2 seconds the boomerang returns, wherever it is.
            StartCoroutine(Back(1.2f));
            m_endPos = _endPos;
            // Detaching from the thrower means the owner's movement no longer carries the
            // projectile.
            transform.parent = null;
            MonoSingleton<AudioManager>.Instance.PlaySoundLoop("Boomerang_Flying", AudioType.Weapon);
        }

        void OnTriggerEnter(Collider other)
        {
            LORLEDOR_Object _obj = other.GetComponent<LORLEDOR_Object>();
            // The damage direction points from the boomerang to the object it hit.
            Vector3 _direction = other.transform.position - transform.position;
            Debug.Log(other.transform.root);
            if (!m_isBack)
            {
                // While outbound, colliders under the owner's root are ignored.
                if (other.transform.root != m_owner)
                {
                    // Breakables take DoDamageToSelf unless they are walls, doors or NPCs. NPCs
                    // take DoDamage with zero for the last two arguments.
                    if (_obj is IBreakable && !(_obj is Obj_Base_Wall) && !(_obj is Obj_Base_Door) && !(_obj is Obj_Base_NPC))
                    {
                        (_obj as IBreakable).DoDamageToSelf(m_Damage);
                    }
                    else if (_obj is Obj_Base_NPC)
                    {
                        (_obj as Obj_Base_NPC).DoDamage(m_Damage, _direction, 0, 0);
                    }
                    else if (!(other.GetComponentInParent<LORLEDOR_Object>() is Obj_Base_NPC) && !(_obj is Obj_Gold)&& !(_obj is Obj_Base_Item))
                    {
                        // Any other solid that is not part of an NPC, gold or an item bounces the
                        // boomerang. It gets an impulse opposite the unnormalized throw direction
                        // and switches to return mode after 0.05 seconds.
                        Debug.Log("asdbbbback" + other.name);
                        m_rigidbody.velocity = Vector3.zero;
                        m_rigidbody.AddForce(-m_dir * m_speed, ForceMode.Impulse);
                        StartCoroutine(Back(0.05f));
                    }
                }
            }
            else
            {
                // While returning, hits still deal damage but never bounce, and touching the owner
                // ends the flight.
                if (other.transform.root != m_owner)
                {
                    if (_obj is IBreakable && !(_obj is Obj_Base_Wall) && !(_obj is Obj_Base_Door) && !(_obj is Obj_Base_NPC))
                    {
                        (_obj as IBreakable).DoDamageToSelf(m_Damage);
                    }
                    else if (_obj is Obj_Base_NPC)
                    {
                        (_obj as Obj_Base_NPC).DoDamage(m_Damage, _direction, 0, 0);
                    }
                }
                else
                {
                    Debug.Log("onwer!" + m_owner + "ddd "+ other.transform.name);
                    if(m_boomerang != null)
                    {
                        m_boomerang.m_isFly = false;
                        m_boomerang.canSwitch = true;
                        m_boomerang.sprite.enabled = true;
                    }
                    MonoSingleton<AudioManager>.Instance.m_weaponAudioSource.Stop();
                    Destroy(gameObject);
                }
            }
        }

        /// <summary>
        /// Only ever sets m_isBack to true, so a returning boomerang stays in return mode and extra
        /// pending calls change nothing.
        /// </summary>
        IEnumerator Back(float _time)
        {
            yield return new WaitForSeconds(_time);
            m_isBack = true;
        }
    }}

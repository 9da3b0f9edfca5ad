/*
 * Flies a thrown grenade toward a target point and explodes it 1.5 seconds after Init. Init drops
 * the grenade to height zero and pushes it toward the end point with a velocity change. If a wall
 * or door lies just in front of the thrower, it instead starts at the thrower with no launch
 * speed. Update snaps it onto the end point once it is within 0.2 units, and a trigger hit on
 * anything but the owner or a door raises its drag. Bomb pushes and damages players and NPCs in
 * range with linear falloff, damages breakables, and despawns the grenade. OnSpawned resets its
 * state for reuse from the pool.
 */
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class GrenadeController : MonoBehaviour
    {
        /// <summary>
        /// Explosion radius, and also the distance at which damage falls to zero.
        /// </summary>
        private float m_range;
        private Vector3 m_endPos;

        private Transform m_owner;

        private float m_explosionForce;
        private int m_explosionDamge;
        [SerializeField]
        private Rigidbody Rigidbody;
        private SphereCollider SphereCollider;

        /// <summary>
        /// Either flag stops Update's snap check. OnSpawned clears both.
        /// </summary>
        private bool m_isHit;
        private bool m_isLand;

        public string m_explosionEffectName;

        private void Awake()
        {
            SphereCollider = GetComponent<SphereCollider>();
        }

        void Update()
        {
            if (!m_isHit && !m_isLand)
            {
                // Within 0.2 units of the target the grenade is placed exactly on it and stopped,
                // so it cannot roll past the aimed point.
                if (Vector3.Distance(transform.position, m_endPos) < 0.2f)
                {
                    transform.position = m_endPos;
                    Rigidbody.velocity = Vector3.zero;
                    m_isLand = true;
                }
            }
        }

        public void Init(int _damage, float _range, float _speed, float _explosionForce, Vector3 _endPos, Transform _owner)
        {
            m_explosionDamge = _damage;
            m_explosionForce = _explosionForce;
            m_owner = _owner;
            m_range = _range;

            // Height is zeroed before the direction is taken, so dir is measured from ground
            // level.
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);

            // dir is not normalised, so with a velocity change the launch speed scales with
            // distance: a target 4 units away at _speed 2 gives 8 units a second.
            Vector3 dir = _endPos - transform.position;
            RaycastHit hit;

            // The ray starts 5 units above the thrower and reaches 0.8 units along the throw
            // direction. It only matches a wall or door whose component sits on the hit collider's
            // own object.
            if (Physics.Raycast(_owner.position + Vector3.up * 5, dir.normalized, out hit, 0.8f))
            {
                Debug.Log("aaaaaa" + hit.transform.gameObject.name);
                if (hit.transform.GetComponent<LORLEDOR_Object>() != null)
                {
                    if (hit.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall || hit.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Door)
                    {
                        Debug.Log("hhhhhh " + hit.transform.gameObject.name);
                        // With _speed at zero the added velocity is zero, so the grenade gets no
                        // launch and starts from the thrower's position.
                        transform.position = _owner.position;
                        _speed = 0;
                        dir = -dir;
                    }
                }
            }

            Rigidbody.AddForce(dir * _speed, ForceMode.VelocityChange);

            m_endPos = _endPos;

            transform.parent = null;
            // The fuse is 1.5 seconds from Init, whether or not the grenade has landed or hit
            // something.
            StartCoroutine(TimeManager.Instance.DelayToInvokeDo(() =>
            {
                Bomb();
            },
            1.5f));
        }

        private void OnTriggerEnter(Collider other)
        {
          
            if (other.transform.root != m_owner)
            {
                // Did not hit the weapon owner
                if (!(other.GetComponent<LORLEDOR_Object>() is Obj_Base_Door))
                {
                    Debug.Log(other.transform.gameObject);
                    // Marking a hit also stops the landing snap in Update. Doors are excluded by
                    // the check above, so they never slow the grenade.
                    m_isHit = true;
                    // RigidBody drag: 10
                    Rigidbody.drag = 10;
                }
            }
        }

        /// <summary>
        /// Resets state for reuse: clears both flags, re-enables the collider that Bomb turned off,
        /// and restores drag 1 after a hit raised it to 10.
        /// </summary>
        private void OnSpawned()
        {
            m_isHit = false;
            m_isLand = false;
            SphereCollider.enabled = true;
            Rigidbody.drag = 1;
        }

        private void Bomb()
        {
            // The trigger is switched off first so the grenade takes no more hits while it
            // explodes.
            SphereCollider.enabled = false;
            FXManager.Instance.CreateFX("FireExplosion", transform.position);
            // Dispatched with a null table, unlike bullet hits, so listeners must accept no
            // arguments.
            EventManager.Instance.DispatchEvent("Attack", null);
            //碰撞爆炸
            Transform obj = Pooly.Spawn(m_explosionEffectName, transform.position, transform.rotation);
            // Only colliders on the Player, NPC, DestructiveObjects and Wall layers are gathered.
            Collider[] _colliders = Physics.OverlapSphere(transform.position, m_range,
                (1 << LayerMask.NameToLayer("Player"))
                | (1 << LayerMask.NameToLayer("NPC"))
                | (1 << LayerMask.NameToLayer("DestructiveObjects"))
                | (1 << LayerMask.NameToLayer("Wall")));
            for (int i = 0; i < _colliders.Length; i++)
            {
                LORLEDOR_Object go = null;
                if (_colliders[i].gameObject.layer.Equals(LayerMask.NameToLayer("Player")))
                {
                    // Player-layer colliders count only if they sit on the root object, so the
                    // player's child colliders add no second hit.
                    if (_colliders[i].transform.root == _colliders[i].transform)
                    {
                        
                        go = _colliders[i].transform.root.GetComponent<LORLEDOR_Object>();
                    }
                }else if (_colliders[i].gameObject.layer.Equals(LayerMask.NameToLayer("NPC")))
                {
                    // NPC-layer colliders need the Enemy or NPC tag and the component on the
                    // collider's own object.
                    if(_colliders[i].transform.CompareTag("Enemy")||_colliders[i].transform.CompareTag("NPC"))
                    {
                        go = _colliders[i].transform.GetComponent<LORLEDOR_Object>();
                    }

                }
                else
                {
                    go = _colliders[i].transform.GetComponent<LORLEDOR_Object>();
                }

                Vector3 dir = _colliders[i].transform.position - transform.position;
                // The falloff is linear in the distance: with m_range 2 and 100 damage a target 1
                // away takes 50 and one at the centre 100; one whose centre lies beyond the range
                // (its collider reaches in) takes none.
                int damage = (int)(m_explosionDamge * Mathf.Max(0, 1 - dir.magnitude / m_range));
                // Damage is taken from the full length first; after that the vector becomes a unit
                // direction for the push and damage calls.
                dir.Normalize();
                // Movers get an impulse of m_explosionForce anywhere in range, unlike damage,
                // which falls off. A collider that yields no component leaves go null and is
                // skipped.
                if (go is PlayerController || go is Obj_Base_NPC)
                {
                    Vector3 realForce = dir * m_explosionForce;
                    (go as IMoveable).AddForce(realForce, ForceMode.Impulse, 0);
                    if (go is PlayerController)
                    {
                        (go as PlayerController).DoDamageToSelf(damage, dir);
                    }
                    else if (go is Obj_Base_NPC)
                    {
                        (go as Obj_Base_NPC).DoDamage(damage, dir, 0, 0);
                    }
                }
                else if (go is IBreakable)
                {
                    (go as IBreakable).DoDamageToSelf(damage);
                }
            }
            AudioManager.Instance.PlaySound("Explosion");
            Pooly.Despawn(transform);
        }
    }
}

/*
 * Throws a firebomb toward a target point and turns it into scattered fire pieces. Init launches
 * it the same way as the grenade, including the wall-and-door check in front of the thrower. After
 * 0.5 seconds it turns off its collider and spawns fire pieces as its children. After 2.5 seconds
 * it destroys the object, taking those children with it. Update snaps the bottle onto the end
 * point once it is within 0.2 units.
 */
using Ez.Pooly;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class MolotovController : MonoBehaviour
    {
        private float m_range;
        private Vector3 m_endPos;

        private Transform m_owner;
        [SerializeField]
        private Rigidbody Rigidbody;
        private SphereCollider SphereCollider;

        private bool m_isHit;
        private bool m_isLand;

        public string m_explosionEffectName;
        private GameObject m_fire;

        // Use this for initialization
        private void Awake()
        {
            SphereCollider = GetComponent<SphereCollider>();
        }

        // Update is called once per frame
        void Update()
        {
            if (!m_isHit && !m_isLand)
            {
                if (Vector3.Distance(transform.position, m_endPos) < 0.2f)
                {
                    transform.position = m_endPos;
                    Rigidbody.velocity = Vector3.zero;
                    m_isLand = true;
                }
            }
        }

        public void Init(int _damage, float _range, float _speed, Vector3 _endPos, Transform _owner, GameObject _fire)
        {
            m_owner = _owner;
            m_fire = _fire;
            m_range = _range;

            transform.position = new Vector3(transform.position.x, 0, transform.position.z);

            // dir is not normalised, so the launch speed grows with the distance to _endPos.
            Vector3 dir = _endPos - transform.position;
            RaycastHit hit;

            // The ray starts 5 units above the thrower and is 0.8 units long. A wall or door there
            // makes the bottle start at the thrower with no launch velocity.
            if (Physics.Raycast(_owner.position + Vector3.up * 5, dir.normalized, out hit, 0.8f))
            {
                Debug.Log("aaaaaa" + hit.transform.gameObject.name);
                if (hit.transform.GetComponent<LORLEDOR_Object>() != null)
                {
                    if (hit.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall || hit.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Door)
                    {
                        Debug.Log("hhhhhh " + hit.transform.gameObject.name);
                        transform.position = _owner.position;
                        _speed = 0;
                        dir = -dir;
                    }
                }
            }

            Rigidbody.AddForce(dir * _speed, ForceMode.VelocityChange);

            m_endPos = _endPos;

            transform.parent = null;

            // Fire spawns 0.5 seconds after Init and the bottle is destroyed at 2.5 seconds, so
            // the pieces exist for about 2 seconds.
            StartCoroutine(TimeManager.Instance.DelayToInvokeDo(() =>
            {
                SphereCollider.enabled = false;
                GetFire(m_fire);
            }
            , 0.5f));

            StartCoroutine(TimeManager.Instance.DelayToInvokeDo(() =>
            {
                // The object is destroyed rather than returned to the pool, and its fire children
                // go with it.
                Destroy(transform.gameObject);
            }
          , 2.5f));
        }

        private void OnSpawned()
        {
            m_isHit = false;
            m_isLand = false;
            SphereCollider.enabled = true;
            Rigidbody.drag = 1;
        }

        private void GetFire(GameObject _fire)
        {
            // Half-width of the square in which pieces start: 0.2 gives a 0.4 by 0.4 area around
            // the bottle at height zero.
            float range = 0.2f;

            for (int i = 0; i < 18; i++)
            {
                Vector3 pos = new Vector3(Random.Range(transform.position.x - range, transform.position.x + range), 0, Random.Range(transform.position.z - range, transform.position.z + range));

                // get fire and fly away
                GameObject firePiece = Instantiate(_fire, pos, _fire.transform.rotation,transform);

                // Integer Random.Range excludes its maximum, so each horizontal speed component is
                // between -5.00 and 4.99 in steps of 0.01.
                Vector3 vel = new Vector3(Random.Range(-500, 500) / 100f, 0, Random.Range(-500, 500) / 100f);
                firePiece.GetComponent<Rigidbody>().velocity = vel;
                // After 0.2 seconds each piece is frozen by making its body kinematic, and the
                // bottle's collider is turned off again as each timer fires.
                StartCoroutine(TimeManager.Instance.DelayToInvokeDo(() =>
                {
                    firePiece.GetComponent<Rigidbody>().isKinematic = true;
                    transform.GetComponent<SphereCollider>().enabled = false;
                }
             , 0.2f));

            }
        }
    }
}

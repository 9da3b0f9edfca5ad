/*
 * A fire-spitting object that reacts to IReact objects entering its trigger. Water is destroyed
 * and puts the fire out for 5 seconds. Any other pair goes to ReactManager, which may return
 * nothing, "Empty", or the name of an object to spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_SpitFire : LORLEDOR_Object, IReact
    {
        public GameObject m_fire;

        public string m_reactName
        {
            get;set;
        }

        void Awake()
        {
            m_reactName = "SpitFire";
        }

        /// <summary>
        /// Returns the spawned object, or null when nothing is spawned. On "Empty" both objects are
        /// destroyed. On any other non-null name, a static object of that name is created at this
        /// position and both originals are destroyed.
        /// </summary>
        public LORLEDOR_Object DoReact(IReact _other)
        {
            Debug.Log("Aaaa wat1111er!");
            if (_other is Obj_Water)
            {
                Debug.Log("Aaaa water!");
                Destroy((_other as LORLEDOR_Object).gameObject);
                m_fire.SetActive(false);
                // The coroutine re-enables m_fire after 5 seconds; another water hit in that time
                // starts a second coroutine.
                StartCoroutine(StartFire());
                return null;
            }
            string _react = MonoSingleton<ReactManager>.Instance.ReactProcess(this, _other);
            if (_react != null)
            {
                if (_react.Equals("Empty"))
                {
                    Destroy(gameObject);
                    Destroy((_other as LORLEDOR_Object).gameObject);
                    return null;
                }
                LORLEDOR_Object _obj = MonoSingleton<ObjectManager>.Instance.GenerateStaticObjectAndGet(_react, transform.position, "null");
                Destroy(gameObject);
                Destroy((_other as LORLEDOR_Object).gameObject);
                return _obj;
            }
            return null;
        }

        private IEnumerator StartFire()
        {
            yield return new WaitForSeconds(5f);
            m_fire.SetActive(true);
        }


        void OnTriggerEnter(Collider other)
        {
            Debug.Log("OnTriggerEnteraaaa");
            if (other.GetComponent<LORLEDOR_Object>() is IReact)
            {
                DoReact(other.GetComponent<LORLEDOR_Object>() as IReact);
            }
        }
    }
}

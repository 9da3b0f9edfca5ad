using UnityEngine;
using DG.Tweening;

namespace Multiverse.LORLEDOR
{
    public class DiglettHideTrigger : MonoBehaviour 
    {
        [SerializeField]
        private Obj_TyrantDiglett m_tyrantDiglett;
        /// <summary>
        /// Does nothing when this object is itself an LORLEDOR_Object; only the player, found by
        /// searching its parents, sets off the mole's hit reaction.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (transform.GetComponent<LORLEDOR_Object>() != null)
                return;
            LORLEDOR_Object _obj = other.transform.GetComponentInParent<LORLEDOR_Object>();
            if(_obj!=null&&_obj is PlayerController)
            {  
                m_tyrantDiglett.HitByPlayer();
                Debug.Log("trigger");
            }
            else
            {
                Debug.Log("hit obj" + _obj);
            }
        }
    }
}

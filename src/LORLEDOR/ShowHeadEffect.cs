/*
 * Pooled screen-space effect that follows a world transform. ShowHUDHeadEffect sets the target and
 * enables the animator. LateUpdate eases the effect toward the target's screen position each
 * frame, and Disappeared stops the animator and returns the object to the Pooly pool.
 */
using UnityEngine;
using UnityEngine.UI;
using Ez.Pooly;

namespace Multiverse.LORLEDOR
{
    public class ShowHeadEffect : MonoBehaviour
    {
        private Transform m_parentTr;
        [SerializeField]
        private float m_positionSmoothing;
        [SerializeField]
        private Animator m_animator;

        public void LateUpdate()
        {
            // The lerp factor is m_positionSmoothing times frame time. With 10 at 60 fps, the
            // effect covers about a sixth of the remaining distance each frame.
            if (m_parentTr)
                transform.position = Vector3.Lerp(transform.position, Camera.main.WorldToScreenPoint(m_parentTr.position), m_positionSmoothing * Time.deltaTime);
            transform.SetAsFirstSibling();
        }

        public void ShowHUDHeadEffect(Transform _tr, float _duration = -1)
        {
            m_parentTr = _tr;
            m_animator.enabled = true;
        }

        public void Disappeared()
        {
            m_animator.enabled = false;
            Pooly.Despawn(transform);
        }

        private void OnSpawned()
        {
            
        }

        private void OnDespawned()
        {

        }
    }
}

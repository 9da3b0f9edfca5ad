/*
 * Shows or hides the minimap object together with the camera on this same GameObject; the object
 * parameter is not read. Because the camera sits on this object, closing also deactivates this
 * component's own object. Start must have run before either handler.
 */
using UnityEngine;
using Multiverse.LORLEDOR;
using DG.Tweening;

namespace Multiverse.LORLEDOR.UI
{
    public class MinimapController : MonoBehaviour
    {
        public GameObject m_minimap;
        private Camera m_Camera;
        void Start()
        {
            m_Camera = GetComponent<Camera>();
        }

        public void OnOpenMinimap(object param = null)
        {
            m_minimap.SetActive(true);
            m_Camera.gameObject.SetActive(true);
        }

        public void OnCloseMinimap(object param = null)
        {
            m_minimap.SetActive(false);
            m_Camera.gameObject.SetActive(false);
        }
    }
}

/*
 * Lets a drag on the minimap pan the main camera over the ground plane, and lets a plain tap open
 * the big map panel. Start caches the player, the main camera and this button's rect, and works
 * out the minimap's screen-space center, treating the rect as placed from the top-right corner.
 * OnBeginDrag takes camera control away with OutOfControl(false), OnDrag moves the camera, and
 * OnEndDrag snaps it back above the player and hands control back. isDraged is what lets
 * OnPointerUp tell a tap from the release at the end of a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR
{
    public class MinimapButton : TouchButton, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerUpHandler
    {
        #region Attributes
        public float CameraMoveWeight = 0.1f;
        private Transform m_player;
        private Camera m_mainCamera;
        private RectTransform m_rectTransform;
        private bool isDraged;
        private Vector2 targetPos;
        private Vector2 minimapCenter;
        private bool hasOutDragArea;
        #endregion
        #region Methods
        void Start()
        {
            m_player = MonoSingleton<UI.UIManager>.Instance.m_player;
            m_mainCamera = Camera.main;
            m_rectTransform = this.GetComponent<RectTransform>();
            // Example: on a 1920x1080 screen, a 200x200 rect at anchoredPosition (-10, -10) gives
            // a center of (1920-100-10, 1080-100-10) = (1810, 970). The z of the Vector3 is
            // dropped when it is stored in the Vector2.
            minimapCenter = 
                new Vector3(
                    Screen.width - m_rectTransform.rect.width / 2 + m_rectTransform.anchoredPosition.x,
                    Screen.height - m_rectTransform.rect.height / 2 + m_rectTransform.anchoredPosition.y
                    );
        }
        #region INTERFACE METHODS
        public void OnBeginDrag(PointerEventData eventData)
        {
            isDraged = true;
            hasOutDragArea = false;
            if (null == m_player)
            {
                m_player = MonoSingleton<UI.UIManager>.Instance.m_player;
            }
            MonoSingleton<CameraBehaviour>.Instance.OutOfControl(false);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // This uses the same top-right layout as minimapCenter. The pointer counts as inside
            // only when it lies strictly within the rect's screen area.
            if (eventData.position.x < Screen.width + m_rectTransform.anchoredPosition.x 
                && eventData.position.x > Screen.width - m_rectTransform.rect.width + m_rectTransform.anchoredPosition.x
                && eventData.position.y < Screen.height + m_rectTransform.anchoredPosition.y
                && eventData.position.y > Screen.height - m_rectTransform.rect.height + m_rectTransform.anchoredPosition.y)
            {
                // After the pointer has once left the rect during this drag, the camera is placed
                // at an absolute offset from the player. The offset is the pointer's distance from
                // the minimap center times CameraMoveWeight, rather than an accumulation of
                // deltas.
                if (hasOutDragArea)
                {
                    targetPos = (eventData.position - minimapCenter) * CameraMoveWeight;
                    m_mainCamera.transform.position = new Vector3(targetPos.x + m_player.transform.position.x, m_mainCamera.transform.position.y, targetPos.y + m_player.transform.position.z);
                }
                else
                {
                    // Before the pointer leaves, each event's delta is scaled and added to the
                    // camera. Screen x maps to world x and screen y maps to world z, and the
                    // camera height is never changed.
                    m_mainCamera.transform.position += new Vector3(eventData.delta.x * CameraMoveWeight, 0, eventData.delta.y * CameraMoveWeight);
                }
            }
            else
            {
                // This flag is reset only in OnBeginDrag, so one exit keeps absolute positioning
                // for the rest of the drag.
                hasOutDragArea = true;
            }
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            isDraged = false;
            m_mainCamera.transform.position = new Vector3(m_player.transform.position.x, m_mainCamera.transform.position.y, m_player.transform.position.z);
            MonoSingleton<CameraBehaviour>.Instance.OutOfControl(true);
        }
        #endregion
        public void OnPointerUp(PointerEventData eventData)
        {
            // Unity's input module sends pointer-up before end-drag. So after a drag isDraged is
            // still true here, and only a tap without a drag pushes the big map.
            if (!isDraged)
            {
                MonoSingleton<UIController>.Instance.PushUIPanel("BigmapUI", null);
            }
        }
        #endregion
    }
}

/*
 * Lets the player drag on a screen area to pan the main camera over the ground, then puts the
 * camera back over the player when the drag ends. OnBeginDrag takes the camera from
 * CameraBehaviour with OutOfControl(false). OnDrag moves it by the pointer delta, and OnEndDrag
 * recentres it and gives control back with OutOfControl(true).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    public class DragViewAreaControllor : TouchButton, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerUpHandler
    {
        Transform m_player;
        Camera m_mainCamera;
        bool isDraged = false;
        bool hasOutDragArea = false;
        public float CameraMoveWeight = 0.1f;

        void Start()
        {
            m_player = UIManager.Instance.m_player;
            m_mainCamera = Camera.main;
        }
        //拖动
        public void OnBeginDrag(PointerEventData eventData)
        {
            isDraged = true;
            hasOutDragArea = false;
            if (null == m_player)
            {
                // The player may not exist yet at Start, so it is fetched again here; OnEndDrag
                // reads its position.
                m_player = UIManager.Instance.m_player;
            }

            CameraBehaviour.Instance.OutOfControl(false);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Screen x maps to world x and screen y to world z, scaled by CameraMoveWeight. With
            // 0.1, a 50-pixel drag moves the camera 5 units.
            m_mainCamera.transform.position += new Vector3(eventData.delta.x * CameraMoveWeight, 0, eventData.delta.y * CameraMoveWeight);
        }
        //拖动结束
        public void OnEndDrag(PointerEventData eventData)
        {
            isDraged = false;
            // The camera keeps its height; only x and z jump back to the player.
            m_mainCamera.transform.position = new Vector3(m_player.transform.position.x, m_mainCamera.transform.position.y, m_player.transform.position.z);
            CameraBehaviour.Instance.OutOfControl(true);
        }

        //松开
        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}

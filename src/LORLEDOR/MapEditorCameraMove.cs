/*
 * Middle-mouse dragging pans this object opposite to the cursor, scaled by the main camera's
 * orthographic size so the pan speed follows the zoom. Otherwise, the scroll wheel zooms by 20%
 * per step. The else-if chain means a held middle button ignores scrolling.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 地圖編輯器攝影機移動
    /// </summary>
    public class MapEditorCameraMove : MonoBehaviour
    {
        private float m_moveSpeed;
        private Vector3 m_lastPosition;
        private Vector3 m_currentPosition;
        private Vector3 m_moveDirection;

        private void Awake()
        {
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(2))
            {
                m_currentPosition = Input.mousePosition;
                // Pressing the button resets the last position, so the first drag frame doesn't
                // jump by the distance moved since the previous drag.
                m_lastPosition = m_currentPosition;
            }
            else if (Input.GetMouseButton(2))
            {
                // A size of 10 gives 0.0139 units per pixel, so a 100-pixel drag moves 1.39 units.
                m_moveSpeed = Camera.main.orthographicSize * 0.00139f;
                m_currentPosition = Input.mousePosition;
                m_moveDirection = m_currentPosition - m_lastPosition;
                transform.Translate(-m_moveDirection.x * m_moveSpeed, -m_moveDirection.y * m_moveSpeed, 0);
                m_lastPosition = m_currentPosition;
            }
            else if (Input.GetAxis("Mouse ScrollWheel") < 0 && Camera.main.orthographicSize < 100f)
            {
                Camera.main.orthographicSize += 0.2f * Camera.main.orthographicSize;
            }
            else if (Input.GetAxis("Mouse ScrollWheel") > 0 && Camera.main.orthographicSize > 1f)
            {
                Camera.main.orthographicSize -= 0.2f * Camera.main.orthographicSize;
            }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
#pragma warning disable CS0108

namespace Multiverse.LORLEDOR.UI
{
    public class MoveTouchArea : TouchArea, IEndDragHandler
    {
        #region MonoBehaviour

        /// <summary>
        /// Adds joystick movement reporting to TouchArea. While a drag is active, each frame passes
        /// JoystickAxis to OnJoystickDrag and also to UIManager's Move event. Update also expires
        /// the tap count after 0.4 s, and invokes OnDoubleTapHolding with true on every frame that
        /// a double tap is held. OnEndDrag stops the drag and sends a zero Move so listeners stop.
        /// </summary>
        protected override void Update()
        {
            if (m_startTiming)
            {
                m_clickTimer += Time.deltaTime;
                // Once 0.4 s has passed since timing began, the click count goes back to zero and
                // timing stops, so taps further apart than that never pair up.
                if (m_clickTimer >= 0.4f)
                {
                    m_clickNum = 0;
                    m_clickTimer = 0f;
                    m_startTiming = false;
                }
            }

            // 双击触发迈克步
            if (m_holding && m_isDoubleTap && OnDoubleTapHolding != null)
            {
                OnDoubleTapHolding.Invoke(true);
            }

            if (m_isDragging)
            {
                if (!m_dontCallEvent && OnJoystickDrag != null)
                    OnJoystickDrag.Invoke(JoystickAxis);

                // The Move event fires on every drag frame even when m_dontCallEvent suppresses
                // OnJoystickDrag.
                MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.Move, new object[] { JoystickAxis });
            }
        }

        #endregion

        #region Interface

        public void OnEndDrag(PointerEventData eventData)
        {
            m_isDragging = false;

            MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.Move, new object[] { Vector2.zero });
        }

        #endregion
    }
}

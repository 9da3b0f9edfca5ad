/*
 * Provides a pointer button that reports press, release and hold. Pointer-down fires OnTapDown and
 * starts a timer, and pointer-up fires OnTapUp and stops it. Once the press lasts more than 0.2 s,
 * Holding fires on every frame until release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class TouchButton : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [System.Serializable] public class TapDownEvent : UnityEvent { }
        public TapDownEvent OnTapDown;
        [System.Serializable] public class TapUpEvent : UnityEvent { }
        public TapUpEvent OnTapUp;
        [System.Serializable] public class HoldingEvent : UnityEvent { }
        public HoldingEvent Holding;

        private bool startHold = false;
        private Multiverse.LORLEDOR.UI.AttackButton m_attackButton;
        private float m_holdTriggerTime = 0;
        protected override void Awake()
        {
            m_attackButton = GetComponent<Multiverse.LORLEDOR.UI.AttackButton>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnTapDown.Invoke();
            startHold = true;
            m_holdTriggerTime = 0;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnTapUp.Invoke();
            startHold = false;
            // Resetting on both press and release makes each press time its hold from zero.
            m_holdTriggerTime = 0;
        }

        private void Update()
        {
            if (startHold)
            {
                m_holdTriggerTime += Time.deltaTime;
                // The test is strictly greater than 0.2 s, and scaled delta time is used. At time
                // scale 0.2 a hold therefore needs about 1 s of real time.
                if (m_holdTriggerTime > 0.2f)
                {
                    Holding.Invoke();
                }
            }

        }
    }
}

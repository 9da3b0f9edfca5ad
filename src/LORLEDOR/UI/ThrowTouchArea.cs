/*
 * Touch area for aiming a throw. Dragging turns the pointer position into an axis and draws the
 * throw point on the player controller; releasing hides the point and fires the throw button's
 * attack. Update keeps TouchArea's tap timing and double-tap-hold callback. Enabling and disabling
 * the component toggles hit testing on its image and the joystick graphic.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Multiverse.LORLEDOR.UI
{
    public class ThrowTouchArea : TouchArea,IDragHandler,IEndDragHandler
    {
        [SerializeField]
        private AttackButton m_throwButton;
        [SerializeField]
        private Image m_image;

        protected override void Start()
        {
            base.Start();
        }

        protected override void Update()
        {
            if (m_startTiming)
            {
                m_clickTimer += Time.deltaTime;

                // Taps more than 0.4 s apart are not counted together: the count and timer reset
                // once the window passes.
                if (m_clickTimer >= 0.4f)
                {
                    m_clickNum = 0;
                    m_clickTimer = 0;
                    m_startTiming = false;
                }
            }

            if (m_holding)
            {
                if (m_isDoubleTap && OnDoubleTapHolding != null)
                {
                    OnDoubleTapHolding.Invoke(true);
                }
            }
            // Once OnDrag has set m_dontCallEvent, this branch stops raising OnJoystickDrag during
            // the drag.
            if (m_isDragging)
            {
                if (!m_dontCallEvent)
                {
                    if (OnJoystickDrag != null)
                        OnJoystickDrag.Invoke(JoystickAxis);
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The pointer is converted to the joystick rect's local space, relative to its pivot,
            // and divided by half the rect's size. With a centred pivot, the edges map to ±1; on a
            // 200-wide rect a point 50 units right gives x = 0.5.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_joystickTransform, eventData.position, eventData.pressEventCamera, out m_axis);
            m_axis.x /= (m_joystickTransform.sizeDelta.x * 0.5f);
            m_axis.y /= (m_joystickTransform.sizeDelta.y * 0.5f);

            SetAxis(m_axis);
            m_dontCallEvent = true;
            UIManager.Instance.m_playerController.DrawThrowPoint(m_axis);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // The throw fires on release, not during the drag; clearing m_isDragging first stops
            // Update's drag branch.
            m_isDragging = false;
            UIManager.Instance.m_playerController.HideThrowPoint();
            m_throwButton.DoAttack();
        }

        private void OnDisable()
        {
            // A disabled area neither takes touches nor shows its stick until OnEnable restores
            // both.
            m_image.raycastTarget = false;
            m_joystickTransform.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            m_image.raycastTarget = true;
            m_joystickTransform.gameObject.SetActive(true);
        }
    }
}

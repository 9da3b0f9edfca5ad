/*
 * Turns pointer input on a UI area into a virtual joystick axis plus tap and double-tap-hold
 * events. Pointer-down places the joystick, drag callbacks convert the touch into a clamped axis
 * through SetAxis, and LateUpdate springs the axis back in In mode. Update runs the double-tap
 * timer and sends the axis each frame while dragging. The static TouchObject records the area
 * pressed last, and only that area's SetAxis calls send OnJoystickDrag, so two fingers on two
 * areas do not both drive the listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Multiverse.LORLEDOR.UI
{
    public class TouchArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// In selects the branch in OnPointerDown that centres the joystick on the touch and
        /// enables the spring-back in LateUpdate. Out places the joystick 200 units behind the
        /// touch instead.
        /// </summary>
        [SerializeField] protected JoystickArea_Enum m_inOrOut;
        [SerializeField] protected RectTransform m_joystickTransform;
        [SerializeField] protected RectTransform m_joystickGraphic;
        //一秒内相邻短距离按下松开的次数
        protected int m_clickNum;
        //记时器
        protected float m_clickTimer;
        //是否开始计时
        protected bool m_startTiming = false;
        /// <summary>
        /// Static, so it is shared by every TouchArea. Each pointer-down overwrites it with that
        /// area's object.
        /// </summary>
        public static GameObject TouchObject = null; // used for multiple finger

        [System.Serializable]
        public class TapEvent : UnityEvent { };
        public TapEvent OnTap;

        //双击后按下触摸区域一直持续时开启的事件
        [System.Serializable]
        public class DoubleTapHoldingEvent : UnityEvent<bool>{ };
        public DoubleTapHoldingEvent OnDoubleTapHolding;
        //按下触摸区域仍然持续
        protected bool m_holding = false;
        //双击后按下触摸区域回调
        protected bool m_isDoubleTap = false;

        [System.Serializable]
        public class DragEvent : UnityEvent<Vector2> { };
        public DragEvent OnJoystickDrag;

        /// <summary>
        /// Reshapes the axis length in JoystickAxis. The default curve is linear with Evaluate(m)
        /// equal to m.
        /// </summary>
        [SerializeField] protected AnimationCurve m_outputCurve =
            new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
        protected float m_spring = 25f;
        protected float m_deadZone = 0.1f;
        public bool m_isDragging = false;


        protected Vector2 m_axis;
        public Vector2 JoystickAxis
        {
            get
            {
                // Axes no longer than the 0.1 dead zone become zero. Others are scaled by the
                // curve value at their length, so (0.5, 0) with the default curve gives (0.5, 0) *
                // 0.5 = (0.25, 0).
                Vector2 result = m_axis.magnitude > m_deadZone ? m_axis : Vector2.zero;
                float magnitude = result.magnitude;
                result *= m_outputCurve.Evaluate(magnitude);
                return result;
            }
            set { SetAxis(value); }
        }

        protected bool m_dontCallEvent = false;
        protected Vector3 m_joystickInitPos;

        protected virtual void Start()
        {
            if (m_joystickTransform == null || m_joystickGraphic == null)
            {
                Debug.LogError("Component is incomplete!");
            }
            m_joystickInitPos = m_joystickTransform.localPosition;
        }

        protected virtual void Update()
        {
            //开启计时
            //如果一秒以内松手，则把触发次数重置
            if (m_startTiming == true)
            {
                //计时
                m_clickTimer += Time.deltaTime;
                // The timer is not restarted by a second press, so it measures from the first
                // press. Presses at 0 s and 0.3 s make m_clickNum 2, while a press at 0.5 s comes
                // after the reset at 0.4 s and counts as 1.
                if (m_clickTimer >= 0.4f)
                {
                    m_clickNum = 0;
                    m_clickTimer = 0;
                    m_startTiming = false;
                }
            }

            //双击后得到一直按住的回调
            if (m_holding == true && m_isDoubleTap == true)
            {
                // Sends true on every frame while the second press of a double tap is held.
                // OnPointerUp sends the matching false.
                if (OnDoubleTapHolding != null)
                    OnDoubleTapHolding.Invoke(true);
            }

            if (m_isDragging && !m_dontCallEvent && OnJoystickDrag != null)
            {
                OnJoystickDrag.Invoke(JoystickAxis);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            TouchObject = gameObject; // used for multiple finger
            //可以点击
            m_holding = true;
            // Counts presses inside the current 0.4 s window. The second press sets m_isDoubleTap
            // further down.
            m_clickNum += 1;
            m_startTiming = true;
            OnTap.Invoke();

            if (m_inOrOut == JoystickArea_Enum.Out)
            {
                Vector2 _origin = eventData.position;
                RectTransform _rectTransform =  GetComponent<RectTransform>();
                Vector2 _jsPanelLocalCenter = new Vector2(_rectTransform.sizeDelta.x, _rectTransform.sizeDelta.y) * 0.5f;
         
                // The direction runs from half the panel size to the touch. With a 400x300 panel
                // and a touch at (400, 300), the centre is (200, 150) and the direction is (0.8,
                // 0.6).
                Vector2 _joystickDirVector = _origin - _jsPanelLocalCenter;
                _joystickDirVector.Normalize();
                Vector2 _joyStickOrigin = _origin - _joystickDirVector * 200;
                m_joystickTransform.localPosition = new Vector3(_joyStickOrigin.x, _joyStickOrigin.y,0);
                // The offset is 200 units long and SetAxis clamps it to length 1. In the example
                // the joystick sits at (240, 180) and the axis becomes (0.8, 0.6).
                SetAxis(_origin - _joyStickOrigin);
            }
            else
            {
                m_joystickTransform.position = new Vector3(eventData.position.x, eventData.position.y, 0);
            }
            //相邻短距离完成两次轻触
            if (OnDoubleTapHolding != null && m_clickNum == 2)
            {
                m_isDoubleTap = true;
            }
        }


        public void OnPointerUp(PointerEventData eventData)
        {
            //禁用
            m_holding = false;
            m_isDoubleTap = false;
            OnDoubleTapHolding.Invoke(false);

            // Zeroing the axis also moves the knob graphic back to the centre through
            // UpdateJoystickGraphic.
            SetAxis(Vector2.zero);
            m_joystickTransform.localPosition = m_joystickInitPos;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_isDragging = true;
            Vector2 localTouchPos = m_joystickTransform.InverseTransformPoint(eventData.position);
            // Dividing by half the size maps the joystick's edge to 1 on each axis. A point 50
            // units right of the centre of a 200-wide joystick gives x = 0.5.
            localTouchPos.x /= (m_joystickTransform.sizeDelta.x * 0.5f);
            localTouchPos.y /= (m_joystickTransform.sizeDelta.y * 0.5f);
            SetAxis(localTouchPos);
            // Set after SetAxis, so the callback's own SetAxis can still send the event. Update
            // then skips re-sending the axis until LateUpdate clears the flag.
            m_dontCallEvent = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // PointerEventData maybe delayed because of FPS! So REMEMBER adopt eventData.pressEventCamera, and this will avoid shaking.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_joystickTransform, eventData.position, eventData.pressEventCamera, out m_axis);
            // Same scaling as OnBeginDrag. Here the local point is read with the press camera and
            // written straight into m_axis before SetAxis clamps it.
            m_axis.x /= (m_joystickTransform.sizeDelta.x * 0.5f);
            m_axis.y /= (m_joystickTransform.sizeDelta.y * 0.5f);
            SetAxis(m_axis);
            m_dontCallEvent = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_isDragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (m_inOrOut == JoystickArea_Enum.In)
            {
                if (!m_isDragging && m_axis != Vector2.zero)
                {
                    // Without a drag, the axis loses m_spring * unscaled delta per frame. At 0.02
                    // s that is half per frame, 1 → 0.5 → 0.25. Unscaled time keeps the spring
                    // speed when Time.timeScale is lowered.
                    var substract = m_axis * Time.unscaledDeltaTime * m_spring;
                    Vector2 newAxes = m_axis - substract;
                    // Snaps to zero once the length is 0.01 or less, so the decay ends instead of
                    // shrinking forever.
                    if (newAxes.sqrMagnitude <= 0.0001f)
                    {
                        newAxes = Vector2.zero;
                    }
                    SetAxis(newAxes);
                }
            }
            // Cleared every frame, so the suppression set by a drag callback lasts one frame only.
            m_dontCallEvent = false;
        }

        public void SetAxis(Vector2 axis)
        {
            m_axis = Vector2.ClampMagnitude(axis, 1);
            // Only the area stored in TouchObject sends the event, and never while a drag callback
            // has set m_dontCallEvent.
            if (!m_dontCallEvent && OnJoystickDrag != null && TouchObject == gameObject) // Multifinger
            {
                OnJoystickDrag.Invoke(JoystickAxis);
            }
            UpdateJoystickGraphic();
        }

        public void UpdateJoystickGraphic()
        {
            if (m_joystickGraphic)
            {
                // The knob moves by the axis times half the joystick's larger side. With size
                // (200, 100) and axis (0.5, 0) it sits at (50, 0).
                m_joystickGraphic.localPosition = m_axis * Mathf.Max(m_joystickTransform.sizeDelta.x, m_joystickTransform.sizeDelta.y) * 0.5f;
            }
        }
    }
}

// Stand-in for Unity: UnityEngine.UI Selectable, Button, Toggle, Dropdown, InputField and ScrollRect.
// There are no visuals and no keyboard navigation: a Selectable takes pointer down/up (so, as in
// Unity, those events stop at it), a Button invokes onClick on a click when it is active and
// interactable, a Toggle flips on a click, and the value setters fire the change events as Unity's do.
// A Dropdown opens its option list on a click (a child "Dropdown List" holding a Toggle "Item i: text"
// per option, as Unity names them); a click on an item sets the value and closes the list. An InputField gets its text from code or from
// the Host's `type` command (InputFeed.EndEdit), which also ends the edit. A ScrollRect moves its
// content with a drag, keeping a content larger than the ScrollRect's rect over the whole of it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public virtual bool IsInteractable() { return m_Interactable; }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn = true;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting a different value fires onValueChanged.</summary>
        public bool isOn {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(m_IsOn); }
        }

        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler {
        [Serializable]
        public class OptionData {
            [SerializeField] string m_Text;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get { return m_Text; } set { m_Text = value; } }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>Setting a different value (clamped to the options) fires onValueChanged; with no options nothing changes.</summary>
        public int value {
            get { return m_Value; }
            set {
                if (m_Options.Count == 0) return;
                value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (value == m_Value) return;
                m_Value = value;
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>The caption shows the selected option's text.</summary>
        public void RefreshShownValue() {
            if (m_CaptionText != null) m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? "" : "";
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) {
            foreach (string s in options) m_Options.Add(new OptionData(s));
            RefreshShownValue();
        }

        [NonSerialized] GameObject m_List;

        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            Show();
        }

        /// <summary>Opens the list: one Toggle item per option, on for the selected one.</summary>
        public void Show() {
            if (m_List != null) return;
            m_List = new GameObject("Dropdown List", typeof(RectTransform));
            m_List.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++) {
                int index = i;
                var item = new GameObject("Item " + i + ": " + m_Options[i].text, typeof(RectTransform));
                item.transform.SetParent(m_List.transform, false);
                Toggle toggle = item.AddComponent<Toggle>();
                toggle.isOn = i == m_Value;
                toggle.onValueChanged.AddListener(on => { value = index; Hide(); });
            }
        }

        public void Hide() {
            if (m_List == null) return;
            Object.Destroy(m_List);
            m_List = null;
        }
    }

    public class InputField : Selectable {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>Setting a different text fires onValueChanged.</summary>
        public string text {
            get { return m_Text; }
            set {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IDragHandler {
        [SerializeField] RectTransform m_Content;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public virtual void OnDrag(PointerEventData eventData) {
            if (m_Content == null || !IsActive() || eventData.button != PointerEventData.InputButton.Left) return;
            RectTransform view = (RectTransform)transform;
            // Works in the view's space: the pointer's delta, and the content's rect there.
            Vector3 move = view.InverseTransformVector(new Vector3(eventData.delta.x, eventData.delta.y, 0f));
            Rect c = m_Content.rect, v = view.rect;
            Vector3 cMin = view.InverseTransformPoint(m_Content.TransformPoint(c.min));
            Vector3 cMax = view.InverseTransformPoint(m_Content.TransformPoint(c.max));
            move.x = Keep(move.x, cMin.x, cMax.x, v.xMin, v.xMax);
            move.y = Keep(move.y, cMin.y, cMax.y, v.yMin, v.yMax);
            move.z = 0f;
            m_Content.position += view.TransformVector(move);
        }

        /// <summary>The part of a move that keeps a content larger than the view covering it; none if it is smaller.</summary>
        static float Keep(float d, float cMin, float cMax, float vMin, float vMax) {
            float lo = vMax - cMax, hi = vMin - cMin;
            return lo > hi ? 0f : Mathf.Clamp(d, Mathf.Min(lo, 0f), Mathf.Max(hi, 0f));
        }
    }
}

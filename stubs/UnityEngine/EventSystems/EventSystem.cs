// Stand-in for Unity: UnityEngine.EventSystems. UIBehaviour (the base of the UI components), the
// handler interfaces, the event data, RaycastResult, BaseRaycaster, EventSystem and EventTrigger.
// The events themselves are delivered by PointerInput (the input module), from what the Host feeds in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
    /// <summary>Base of the UI components: the lifecycle messages are protected virtual, so subclasses override them.</summary>
    public abstract class UIBehaviour : MonoBehaviour {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        /// <summary>The camera of the canvas that was pressed (null for a Screen Space Overlay canvas).</summary>
        public Camera pressEventCamera { get { return pointerPressRaycast.module?.eventCamera; } }
    }

    public struct RaycastResult {
        public GameObject gameObject;
        public BaseRaycaster module;
        /// <summary>Draw order within the canvas: higher is on top.</summary>
        public int depth;
        public int index;
        public Vector2 screenPosition;
        public void Clear() { this = default(RaycastResult); }
        public override string ToString() { return "Name: " + (gameObject != null ? gameObject.name : "null") + ", depth: " + depth; }
    }

    public abstract class BaseRaycaster : UIBehaviour {
        public abstract Camera eventCamera { get; }
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        /// <summary>Orders raycasters between canvases: higher first.</summary>
        internal virtual int sortOrder { get { return 0; } }
    }

    public class EventSystem : UIBehaviour {
        static EventSystem s_current;

        /// <summary>The last enabled EventSystem (else any active, enabled one).</summary>
        public static EventSystem current {
            get {
                if (s_current == null || !s_current.isActiveAndEnabled)
                    s_current = Engine.FindAll(typeof(EventSystem), false).Cast<EventSystem>().FirstOrDefault(e => e.enabled);
                return s_current;
            }
            set { s_current = value; }
        }

        protected override void OnEnable() { s_current = this; }

        /// <summary>Raycasts through every active raycaster, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { RaycastAllStatic(eventData, raycastResults); }

        internal static void RaycastAllStatic(PointerEventData eventData, List<RaycastResult> raycastResults) {
            raycastResults.Clear();
            var raycasters = Engine.FindAll(typeof(BaseRaycaster), false).Cast<BaseRaycaster>().Where(r => r.isActiveAndEnabled)
                                   .OrderByDescending(r => r.sortOrder).ToList();
            // Results are ordered per raycaster (by sortOrder) and then by depth within each one,
            // whereas Unity sorts all hits together with one comparer that also weighs sorting
            // layer, sorting order and distance.
            foreach (BaseRaycaster r in raycasters) {
                var hits = new List<RaycastResult>();
                r.Raycast(eventData, hits);
                raycastResults.AddRange(hits.OrderByDescending(h => h.depth));
            }
        }

        /// <summary>Whether the mouse is over a UI element that receives raycasts.</summary>
        public bool IsPointerOverGameObject() {
            // This stub raycasts afresh at the mouse position, whereas Unity asks the current
            // input module whether the last pointer event it processed is over an object.
            var results = new List<RaycastResult>();
            RaycastAllStatic(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }
    }

    public enum EventTriggerType {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    /// <summary>Receives every pointer event on its object and invokes the entries registered for its type.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
                                IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

        /// <summary>
        /// Entries for PointerEnter, PointerExit, Scroll, Select, Deselect, Move, Submit, Cancel
        /// and the other types that have no handler method below never fire in this stub, which
        /// implements only seven handler interfaces, whereas Unity's EventTrigger handles every
        /// listed type.
        /// </summary>
        void Execute(EventTriggerType id, BaseEventData eventData) {
            foreach (Entry e in m_Delegates.ToArray())
                if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
        public virtual void OnDrop(PointerEventData eventData) { Execute(EventTriggerType.Drop, eventData); }
    }
}

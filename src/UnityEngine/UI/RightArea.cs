/*
 * Turns drags on this screen area into a Vector2 delta event, reading raw touch deltas instead of
 * the pointer event. A drag's start and end both send zero so listeners can stop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class RightArea : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
		[Serializable]
		public class DragEvent : UnityEngine.Events.UnityEvent<Vector2> { }
		
		public DragEvent OnRightAreaDrag;
		
		public void OnBeginDrag(PointerEventData eventData) {
			SetDeltaPosition(Vector2.zero);
		}
		
		public void OnDrag(PointerEventData eventData) {
			// With one touch the first touch's delta is sent, and with two touches the second's.
			// Any other count, including mouse drags with no touches, sends nothing.
			if(Input.touchCount == 1)
			{
				SetDeltaPosition(Input.GetTouch(0).deltaPosition);
			}
			else if(Input.touchCount == 2 )
			{
				SetDeltaPosition(Input.GetTouch(1).deltaPosition);
			}
		}
		
		public void OnEndDrag(PointerEventData eventData) {
			SetDeltaPosition(Vector2.zero);
		}
		
		private void SetDeltaPosition(Vector2 position) {
			// Skips sending when no event object has been assigned.
			if(OnRightAreaDrag != null) {
				OnRightAreaDrag.Invoke(position);
			}
		}
	}
}

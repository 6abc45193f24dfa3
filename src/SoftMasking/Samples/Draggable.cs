/*
 * Lets a UI element be dragged by the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking.Samples {
    [RequireComponent(typeof(RectTransform))]
    public class Draggable : UIBehaviour, IDragHandler {
        private RectTransform _rectTransform;

        protected override void Awake() {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
        }

        public void OnDrag(PointerEventData eventData) {
            // delta is the pointer movement since the last drag event, so adding it each time
            // makes the element track the pointer.
            _rectTransform.anchoredPosition += eventData.delta;
        }
    }
}

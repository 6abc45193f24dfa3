/*
 * Shows the tooltip while the pointer is over this object and, each late update, moves it to
 * follow the mouse.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking.Samples {
    public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        public RectTransform tooltip;

        public void LateUpdate() {
            Vector2 pos;
            if (tooltip.gameObject.activeInHierarchy &&
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    tooltip.parent.GetComponent<RectTransform>(),
                    Input.mousePosition, null, out pos)) {
                // The offset of 10 right and 20 down keeps the tooltip beside the cursor.
                tooltip.anchoredPosition = pos + new Vector2(10, -20);
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
            tooltip.gameObject.SetActive(true);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
            tooltip.gameObject.SetActive(false);
        }
    }
}

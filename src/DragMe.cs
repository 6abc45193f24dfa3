/*
 * Drags a card by building a floating copy under the nearest Canvas that follows the pointer,
 * while the card's own front and middle images are hidden. At the end of the drag the copy is
 * destroyed and the images and sorting order come back. Begin, drag and end share the icon, plane
 * and isDrag fields, so they must run in that order. Init returns the card to its resting state
 * without ending a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DragMe : MonoBehaviour,
                      IBeginDragHandler, IDragHandler, IEndDragHandler {
    private GameObject m_DraggingIcon;
    private RectTransform m_DraggingPlane;
    private GameObject m_DraggingBack;

    public Image frontImage;
    public Image middleImage;

    private bool isDrag = false;
    public bool dragOnSurfaces = true;

    public void OnBeginDrag(PointerEventData eventData) {
        var canvas = FindInParents<Canvas>(gameObject);

        canvas.overrideSorting = true;
        // Raises the card's canvas above the sorting order 62 that end-drag and drop restore, so
        // the dragged card draws over its neighbours.
        canvas.sortingOrder = 67;

        if (canvas == null)
            return;

        // isDrag is set by OnDrag and cleared on end or Init, so the images are hidden only when
        // no drag is already under way.
        if (!isDrag) {
            frontImage.enabled = false;
            middleImage.enabled = false;
        }

        // The icon shows the basic card background, and its child m_DraggingBack shows this card's
        // own sprite on top of it.
        m_DraggingIcon = new GameObject("icon");

        m_DraggingBack = new GameObject("icon");

        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        m_DraggingIcon.transform.SetAsLastSibling();

        m_DraggingBack.transform.SetParent(m_DraggingIcon.transform, false);

        var image = m_DraggingIcon.AddComponent<Image>();
        var image2 = m_DraggingBack.AddComponent<Image>();
        var canvasGroup = m_DraggingIcon.AddComponent<CanvasGroup>();

        // Lets pointer raycasts pass through the floating icon, so the DropMe under the pointer
        // gets the enter and drop events rather than the icon.
        canvasGroup.blocksRaycasts = false;

        var cardBG = Resources.Load<Sprite>("Images/InRoom/CardImages/card_bg_basic");
        image.sprite = cardBG;

        image.SetNativeSize();
        image2.sprite = GetComponent<Image>().sprite;
        image2.SetNativeSize();

        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = canvas.transform as RectTransform;

        SetDraggedPosition(eventData);

        if(SceneManager.GetActiveScene().name == "RoomScene") {
            RoomScene.Instance.roomAnimation.arrangeCard.CheckActiveClick();
        }
    }

    public void OnDrag(PointerEventData data) {
        isDrag = true;

        if (m_DraggingIcon != null)
            SetDraggedPosition(data);
    }

    private void SetDraggedPosition(PointerEventData data) { //카드 드래그 시 위치 조절
        // With dragOnSurfaces the plane follows whatever RectTransform is under the pointer, so
        // the icon also takes that surface's rotation.
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        var rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;

        // If the screen point misses the plane, this returns false and the icon stays where it
        // was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position,
                                                                    data.pressEventCamera, out globalMousePos)) {
            rt.position = globalMousePos;
            rt.rotation = m_DraggingPlane.rotation;
        }
    }

    public void OnEndDrag(PointerEventData eventData) { //드래그가 끝나면 실행, 원래 있던 카드 UI로 돌려보냄
        isDrag = false;

        // Destroys both floating objects; the back is a child of the icon, so destroying the icon
        // removes it too.
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
        if(m_DraggingBack != null)
            Destroy(m_DraggingBack);

        frontImage.enabled = true;
        middleImage.enabled = true;

        // Puts the dragged object's canvas back to the resting order 62 used by DropMe.
        eventData.pointerDrag.GetComponentInParent<Canvas>().sortingOrder = 62;

        var canvas = FindInParents<Canvas>(gameObject);

        canvas.overrideSorting = true;
        canvas.sortingOrder = 62;

        if (SceneManager.GetActiveScene().name == "RoomScene") {
            RoomScene.Instance.roomAnimation.arrangeCard.SetCardColorChange();
        }
    }

    public void Init()
    {
        // Clears the drag state for reuse; removing the icon also removes its child back image.
        isDrag = false;

        if(m_DraggingIcon != null)
        {
            Destroy(m_DraggingIcon);
        }
            
        frontImage.enabled = true;
        middleImage.enabled = true;
    }

    /// <summary>
    /// Checks the object itself first, then walks up the parents one at a time, returning the first
    /// T found or null when none is found.
    /// </summary>
    static public T FindInParents<T>(GameObject go) where T : Component {
        if (go == null) return null;

        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        var t = go.transform.parent;
        while (t != null && comp == null) {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }

        return comp;
    }
}

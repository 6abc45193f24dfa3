/*
 * Turns a card slot into a drop target that highlights while the pointer is over it and swaps
 * cards when another card is dropped on it. A drop shows the dragged card's images again and
 * resets both canvases to sorting order 62. Outside RoomScene it swaps the two cards' parents,
 * sibling positions and group indexes and tells the card pack popup. _lastColor keeps the slot's
 * colour from before the highlight, so exit and drop can put it back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DropMe : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {
    public Image containerImage;
    public Image receivingImage;
    private Color _lastColor;
    /// <summary>
    /// Highlight tint; comparing against it tells whether the slot is currently highlighted.
    /// </summary>
    private Color Upcolor = new Color(0.745098066f, 0.745098066f, 0.745098066f);

    [SerializeField]
    private CardObject _myCardObject;

    public void OnEnable() {
        
    }

    public void OnPointerUp(PointerEventData eventData) {
        containerImage.enabled = true;
        receivingImage.enabled = true;
    }

    public void OnDrop(PointerEventData data) {
        SoundManager.instance.Play(SoundManager.Channel.SFX, "Pick Card");
        // Takes the highlight off before the swap, so the slot does not keep the tint.
        if(containerImage.color == Upcolor)
        {
            containerImage.color = _lastColor;
        }
        data.pointerDrag.GetComponent<DragMe>().frontImage.enabled = true;
        data.pointerDrag.GetComponent<DragMe>().middleImage.enabled = true;

        var dragCanvas = FindInParents<Canvas>(data.pointerDrag);

        dragCanvas.overrideSorting = true;
        dragCanvas.sortingOrder = 62;

        var canvas = FindInParents<Canvas>(gameObject);

        canvas.overrideSorting = true;
        canvas.sortingOrder = 62;

        // Dropping a card onto itself restores only the images and sorting order and changes
        // nothing else.
        if (data.pointerDrag.GetComponentInParent<CardObject>() == this.GetComponentInParent<CardObject>())
            return;

        if (receivingImage == null)
            return;

        if (SceneManager.GetActiveScene().name == "RoomScene") {
            RoomScene.Instance.roomAnimation.arrangeCard.OnCardChanged(data.pointerDrag.GetComponentInParent<CardObject>(), _myCardObject);
        } else {
            OnCardChanged(data.pointerDrag.GetComponentInParent<CardObject>(), _myCardObject);
        }
    }

    public void OnCardChanged(CardObject cardFrom, CardObject cardTo) { //드래그 후 드랍했을 때 카드 이미지 바꿔주는 함수
        // Turning each card off and on again reruns its OnDisable and OnEnable handlers.
        cardFrom.gameObject.SetActive(false);
        cardTo.gameObject.SetActive(false);

        cardFrom.gameObject.SetActive(true);
        cardTo.gameObject.SetActive(true);

        EditCardList(cardFrom, cardTo);
        var popup = PopupManager.Instance.GetPopup("CardPackPopup") as CardPackPopup;
        popup.OnDropCard();
    }

    private void EditCardList(CardObject cardFrom, CardObject cardTo) { //카드리스트 변경
        // RowIndex gives sibling positions. For example, if cardFrom has RowIndex 2 under parent A
        // and cardTo has RowIndex 5 under parent B, cardFrom ends at index 5 under B and cardTo
        // ends at index 2 under A.
        int toIndex = cardTo.RowIndex;
        int fromIndex = cardFrom.RowIndex;

        SwitchGameObject(cardFrom, cardTo, toIndex, fromIndex);
        SwitchGroupList(cardFrom, cardTo, toIndex, fromIndex);
    }

    private void SwitchGameObject(CardObject cardFrom, CardObject cardTo, int toIndex, int fromIndex)
    {
        // Keeps cardFrom's old parent, because cardFrom is moved before cardTo takes its place.
        Transform tempTransform = cardFrom.transform.parent;
        cardFrom.transform.SetParent(cardTo.transform.parent);
        cardFrom.transform.SetSiblingIndex(toIndex);

        cardTo.transform.SetParent(tempTransform);
        cardTo.transform.SetSiblingIndex(fromIndex);
    }

    private void SwitchGroupList(CardObject cardFrom, CardObject cardTo, int toIndex, int fromIndex)
    {
        // Swaps the group indexes using a temporary value, so each card takes the other's group.
        int formGroupIndex = cardFrom.GroupIndex;

        cardFrom.GroupIndex = cardTo.GroupIndex;
        cardTo.GroupIndex = formGroupIndex;
    }

    public void OnPointerEnter(PointerEventData data) {
        if (containerImage == null)
            return;

        // A null sprite means no dragged object with an Image is present, so plain hovering does
        // not highlight the slot.
        Sprite dropSprite = GetDropSprite(data);

        if (dropSprite != null) {
            // Saves the colour only when the slot is not already tinted, so entering twice keeps
            // the true colour and not the highlight.
            if (containerImage.color != Upcolor)
            {
                _lastColor = containerImage.color;
            }

            // Unity's object-to-bool conversion is false for null, so the tint and the "upDown"
            // trigger fire only when nothing is pressed.
            if (!data.pointerPress)
            {
                containerImage.color = Upcolor;
                containerImage.GetComponentInParent<Animator>().SetTrigger("upDown");
            }
        }
    }

    public void OnPointerExit(PointerEventData data) {
        if (containerImage == null)
            return;

        if (data.pointerDrag)
        {
            if (containerImage.color == Upcolor)
            {
                containerImage.color = _lastColor;
            }
        }

        // If the saved colour was itself the highlight, the slot falls back to white so it does
        // not stay tinted.
        if (_lastColor == Upcolor)
        {
            containerImage.color = Color.white;
        }
    }

    private Sprite GetDropSprite(PointerEventData data) {
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;

        var srcImage = originalObj.GetComponent<Image>();
        if (srcImage == null)
            return null;

        return srcImage.sprite;
    }

    /// <summary>
    /// Same parent search as DragMe.FindInParents: checks this object first, then each parent in
    /// turn, and returns null if no T is found.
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

/*
 * Lets the user drag a UI element. Every drag event, and the last delta at drag end, moves it by
 * the pointer delta. The new position is clamped so it stays inside _limits when that is set.
 * Afterwards each configured message is sent to its target with SendMessage.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIDragHandle : MonoBehaviour, IDragHandler, IEndDragHandler
{
    [SerializeField] private RectTransform _limits;
    [SerializeField] private UIEventCallback[] _dragEvents;

    private RectTransform _rectTransform;

    public RectTransform limitRect { get { return _limits; } }

    public void OnDrag(PointerEventData eventData)
    {
        Move(eventData.delta);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Move(eventData.delta);
    }

    private void Move(Vector2 delta)
    {
        // Cached here because CheckLimits also reads _rectTransform, so that call must come after
        // this one.
        if (_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        Vector2 position = _rectTransform.localPosition;
        transform.localPosition = CheckLimits(position + delta);

        // Callbacks with no target or an empty message are skipped; DontRequireReceiver means a
        // target without a matching method raises no error.
        for (int i = 0, imax = _dragEvents.Length; i < imax; ++i)
        {
            UIEventCallback callback = _dragEvents[i];
            if (callback.target != null && !string.IsNullOrEmpty(callback.message))
            {
                callback.target.SendMessage(callback.message, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private Vector2 CheckLimits(Vector2 position)
    {
        if (_limits == null)
        {
            return position;
        }

        // The center may move half the size difference either way. Example: limits 500 wide at x 0
        // and a handle 100 wide keep x within -200..200.
        float deltaWidth = (_limits.rect.width - _rectTransform.rect.width) * 0.5f;
        float deltaHeight = (_limits.rect.height - _rectTransform.rect.height) * 0.5f;

        position.x = Mathf.Clamp(position.x, _limits.localPosition.x - deltaWidth, _limits.localPosition.x + deltaWidth);
        position.y = Mathf.Clamp(position.y, _limits.localPosition.y - deltaHeight, _limits.localPosition.y + deltaHeight);

        return position;
    }
}

/*
 * Each frame, also in edit mode, places this RectTransform on a side or corner of the target. It
 * starts from the target's local position and shifts by half the target's width, half its height,
 * or both, as _side selects. Center leaves it on the target's position. With no target assigned
 * nothing moves.
 */
using UnityEngine;
using UnityEngine.UI;
 
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class UIAnchor : MonoBehaviour
{
    public enum Pivot
    {
        Top,
        Bottom,
        Left,
        Right,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
 
    [SerializeField] private RectTransform _target;
    private RectTransform _rectTransform;
    [SerializeField] private Pivot _side = Pivot.Center;
 
    void Update()
    {
        UpdatePosition();
    }
 
    private void UpdatePosition()
    {
        if (_target == null)
        {
            return;
        }
        if(_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
        }
        // Example: a target 200x100 at local (50, 0) with TopLeft gives (-50, 50). The target's
        // local position is used unchanged, and half the size reaches its edge only when the
        // target's pivot is centered.
        float positionDeltaX = _target.rect.width * 0.5f;
        float positionDeltaY = _target.rect.height * 0.5f;
        Vector2 newPosition = _target.localPosition;         
 
        if(_side == Pivot.Top || _side == Pivot.TopLeft || _side == Pivot.TopRight)
            newPosition.y += positionDeltaY;
 
        if(_side == Pivot.Bottom || _side == Pivot.BottomLeft || _side == Pivot.BottomRight)
            newPosition.y -= positionDeltaY;
         
        if(_side == Pivot.Left || _side == Pivot.TopLeft || _side == Pivot.BottomLeft)
            newPosition.x -= positionDeltaX;
 
        if(_side == Pivot.Right || _side == Pivot.TopRight || _side == Pivot.BottomRight)
            newPosition.x += positionDeltaX;
 
        _rectTransform.localPosition = newPosition;
    }
}

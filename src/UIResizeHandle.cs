/*
 * Resizes a target RectTransform when this handle is dragged, from the edge or corner picked by
 * _side, while the opposite edge or corner stays fixed. Every drag step and drag end pass the
 * pointer delta to Resize. Resize changes the size and shifts the center to match, holds the
 * result to minWidth and minHeight, and keeps it inside _limits when that is set. For corners it
 * can also keep the shape square. It then sends each configured message with SendMessage. All math
 * treats a localPosition as the center of a box sized by sizeDelta.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIResizeHandle : MonoBehaviour, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The edge or corner being dragged; the one opposite it keeps its place.
    /// </summary>
    public enum Pivot { Top, Bottom, Left, Right, TopLeft, TopRight, BottomLeft, BottomRight }

    [SerializeField] private RectTransform _target;
    [SerializeField] private Pivot _side;
    /// <summary>
    /// Keeps width equal to height; only the corner cases use it.
    /// </summary>
    [SerializeField] private bool _isSquare;
    /// <summary>
    /// Optional bounding box, read from its localPosition and sizeDelta as a box centered on that
    /// position.
    /// </summary>
    [SerializeField] private RectTransform _limits;
    [SerializeField] private UIEventCallback[] _resizeEvents;

    /// <summary>
    /// Lower bounds in sizeDelta units. Edge drags apply them after the limit check, and corner
    /// drags apply them before it.
    /// </summary>
    public int minWidth = 100;
    public int minHeight = 100;  

    public void OnDrag(PointerEventData eventData)
    {
        Resize(eventData.delta);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Resize(eventData.delta);
    }

    private void Resize(Vector2 delta)
    {
        if (_target == null)
        {
            return;
        }

        // Both values are changed locally and written back together at the end of each case.
        Vector2 position = _target.localPosition;
        Vector2 size = _target.sizeDelta;

        switch (_side)
        {

            case Pivot.Top:
                if (_limits != null)
                {
                    // Top edge after the drag. If it passes the limits' top, delta shrinks so the
                    // edge lands on it. With y 0, height 200 and delta 30 the edge is at 130, and
                    // a limit top at 110 cuts delta to 10.
                    float topLimit = position.y + delta.y * 0.5f + (size.y + delta.y) * 0.5f;
                    float topEnd = _limits.localPosition.y + _limits.sizeDelta.y * 0.5f;
                    if (topLimit > topEnd)
                    {
                        delta.y -= (topLimit - topEnd);
                    }
                }

                // The minimum is checked after the limit, so it wins when both apply. Example:
                // height 120, delta -50 and minHeight 100 give delta -20.
                if (size.y + delta.y < minHeight)
                {
                    delta.y = minHeight - size.y;
                }

                // Moving the center by half the delta while the size changes by the full delta
                // keeps the bottom edge fixed. Example: y 0, height 200, delta 30 gives y 15 and
                // height 230, and the bottom stays at -100.
                position.y += delta.y * 0.5f;
                size.y += delta.y;

                _target.localPosition = position;
                _target.sizeDelta = size;

                break;

            // Dragging down (negative delta.y) grows the rect while the top edge stays fixed.
            case Pivot.Bottom:

                if (_limits != null)
                {
                    // New bottom edge, which is the old bottom plus delta. With y 0, height 200
                    // and delta -30 it is -130, and a limit bottom at -110 raises delta to -10.
                    float bottomLimit = position.y + delta.y * 0.5f - (size.y - delta.y) * 0.5f;
                    float bottomEnd = _limits.localPosition.y - _limits.sizeDelta.y * 0.5f;
                    if (bottomLimit < bottomEnd)
                    {
                        delta.y -= (bottomLimit - bottomEnd);
                    }
                }

                // Here the minimum caps how far the bottom may move up: height 120, delta 50 and
                // minHeight 100 give delta 20.
                if (size.y - delta.y < minHeight)
                {
                    delta.y = size.y - minHeight;
                }

                position.y += delta.y * 0.5f;
                size.y -= delta.y;

                _target.localPosition = position;
                _target.sizeDelta = size;

                break;

            // Same as Bottom on the x axis: dragging left (negative delta.x) widens the rect while
            // the right edge stays fixed.
            case Pivot.Left:

                if (_limits != null)
                {
                    float leftLimit = position.x + delta.x * 0.5f - (size.x - delta.x) * 0.5f;
                    float leftEnd = _limits.localPosition.x - _limits.sizeDelta.x * 0.5f;
                    if (leftLimit < leftEnd)
                    {
                        delta.x -= (leftLimit - leftEnd);
                    }
                }

                if (size.x - delta.x < minWidth)
                {
                    delta.x = size.x - minWidth;
                }

                position.x += delta.x * 0.5f;
                size.x -= delta.x;

                _target.localPosition = position;
                _target.sizeDelta = size;

                break;

            // Mirror of Top on the x axis: dragging right widens the rect while the left edge
            // stays fixed.
            case Pivot.Right:
      
                if (_limits != null)
                {
                    float rightLimit = position.x + delta.x * 0.5f + (size.x + delta.x) * 0.5f;
                    float rightEnd = _limits.localPosition.x + _limits.sizeDelta.x * 0.5f;
                    if (rightLimit > rightEnd)
                    {
                        delta.x -=  (rightLimit - rightEnd);
                    }
                }

                if (size.x + delta.x <  minWidth)
                {
                    delta.x = minWidth - size.x;
                }

                position.x += delta.x * 0.5f;
                size.x += delta.x;

                _target.localPosition = position;
                _target.sizeDelta = size;

                break;

            case Pivot.TopLeft:

                // In the corner cases the opposite corner is the fixed point, here the
                // bottom-right one.
                Vector2 fixedPoint = position;
                fixedPoint.x += size.x * 0.5f;
                fixedPoint.y -= size.y * 0.5f;

                // Dragging left or up grows the rect. Example: center (0,0) and size 200x100 give
                // fixed point (100,-50), and delta (-20,10) makes the size 220x110.
                size.x -= delta.x;
                size.y += delta.y;
                // For corners the minimum comes before the limits, so when both apply the limit
                // clamp is the one that holds.
                size = CheckMinSize(size);

                if (_limits != null)
                {
                    // Top-left corner of the limits, the two sides this corner can run into.
                    Vector2 limitsFixedPoint = _limits.localPosition;
                    limitsFixedPoint.x -= _limits.sizeDelta.x * 0.5f;
                    limitsFixedPoint.y += _limits.sizeDelta.y * 0.5f;
                    // When this test passes the limits' left side, the width becomes the full span
                    // from the fixed point to that side. The next test does the same for the
                    // height against the top.
                    if (fixedPoint.x - size.x + delta.x < limitsFixedPoint.x)
                    {
                        size.x = fixedPoint.x - limitsFixedPoint.x;
                    }

                    if (fixedPoint.y + size.y + delta.y > limitsFixedPoint.y)
                    {
                        size.y = limitsFixedPoint.y - fixedPoint.y;
                    }

                    // With square on, the axis the pointer moved more decides. Mostly vertical:
                    // the width takes the height, unless that would cross the left limit, in which
                    // case the height takes the width. Mostly horizontal: the same with roles
                    // swapped, checked against the top limit. Equal deltas leave the size
                    // unchanged.
                    if (_isSquare)
                    {
                        float deltaX = Mathf.Abs(delta.x);
                        float deltaY = Mathf.Abs(delta.y);

                        if (deltaX < deltaY)
                        {
                            if (fixedPoint.x - size.y < limitsFixedPoint.x)
                            {
                                size.y = size.x;
                            }
                            else
                            {
                                size.x = size.y;
                            }
                        }
                        else if (deltaX > deltaY)
                        {
                            if (fixedPoint.y + size.x > limitsFixedPoint.y)
                            {
                                size.x = size.y;
                            }
                            else
                            {
                                size.y = size.x;
                            }
                        }
                    }
                }
                else
                {
                    size = CheckUnlimitSquare(size, delta);
                }

                // The new center lies half the size back from the fixed corner. Continuing the
                // example: (100-110, -50+55) = (-10, 5).
                Vector2 prefFixedPoint = fixedPoint;
                prefFixedPoint.x -= size.x * 0.5f;
                prefFixedPoint.y += size.y * 0.5f;

                _target.localPosition = prefFixedPoint;
                _target.sizeDelta = size;

                break;

            case Pivot.TopRight:

                // Fixed point is the bottom-left corner; the delta is added directly, so dragging
                // right or up grows the rect.
                Vector2 fixFixedPoint = position;
                fixFixedPoint -= size * 0.5f;

                size = CheckMinSize(size + delta);

                if (_limits != null)
                {
                    // Top-right corner of the limits.
                    Vector2 limitFixedPoint = _limits.localPosition;
                    limitFixedPoint += _limits.sizeDelta * 0.5f;

                    if (fixFixedPoint.x + size.x + delta.x > limitFixedPoint.x)
                    {
                        size.x = limitFixedPoint.x - fixFixedPoint.x;
                    }

                    if (fixFixedPoint.y + size.y + delta.y > limitFixedPoint.y)
                    {
                        size.y = limitFixedPoint.y - fixFixedPoint.y;
                    }

                    // Same square rule as TopLeft, checked against the right and top limits.
                    if (_isSquare)
                    {
                        float deltaX = Mathf.Abs(delta.x);
                        float deltaY = Mathf.Abs(delta.y);

                        if (deltaX < deltaY)
                        {
                            if (fixFixedPoint.x + size.y > limitFixedPoint.x)
                            {
                                size.y = size.x;
                            }
                            else
                            {
                                size.x = size.y;
                            }
                        }
                        else if (deltaX > deltaY)
                        {
                            if (fixFixedPoint.y + size.x > limitFixedPoint.y)
                            {
                                size.x = size.y;
                            }
                            else
                            {
                                size.y = size.x;
                            }
                        }
                    }
                }
                else
                {
                    size = CheckUnlimitSquare(size, delta);
                }

                _target.localPosition = fixFixedPoint + size * 0.5f;
                _target.sizeDelta = size;

                break;

            case Pivot.BottomLeft:

                // Fixed point is the top-right corner; the delta is subtracted, so dragging left
                // or down grows the rect.
                Vector2 fixPoint = position;
                fixPoint += size * 0.5f;

                size = CheckMinSize(size - delta);

                if (_limits != null)
                {
                    // Bottom-left corner of the limits.
                    Vector2 limitPoint = _limits.localPosition;
                    limitPoint -= _limits.sizeDelta * 0.5f;

                    if (fixPoint.x - size.x + delta.x < limitPoint.x)
                    {
                        size.x = fixPoint.x - limitPoint.x;
                    }

                    if (fixPoint.y - size.y + delta.y < limitPoint.y)
                    {
                        size.y = fixPoint.y - limitPoint.y ;
                    }

                    // Same square rule as TopLeft, checked against the left and bottom limits.
                    if (_isSquare)
                    {
                        float deltaX = Mathf.Abs(delta.x);
                        float deltaY = Mathf.Abs(delta.y);

                        if (deltaX < deltaY)
                        {
                            if (fixPoint.x - size.y < limitPoint.x)
                            {
                                size.y = size.x;
                            }
                            else
                            {
                                size.x = size.y;
                            }
                        }
                        else if (deltaX > deltaY)
                        {
                            if (fixPoint.y - size.x < limitPoint.y)
                            {
                                size.x = size.y;
                            }
                            else
                            {
                                size.y = size.x;
                            }
                        }
                    }
                }
                else
                {
                    size = CheckUnlimitSquare(size, delta);
                }

                // The center sits half the size below and to the left of the fixed corner.
                _target.localPosition = fixPoint - size * 0.5f;
                _target.sizeDelta = size;

                break;

            case Pivot.BottomRight:

                // Fixed point is the top-left corner; dragging right or down grows the rect, so x
                // adds the delta and y subtracts it.
                Vector2 fixedPointBR = position;
                fixedPointBR.x -= size.x * 0.5f;
                fixedPointBR.y += size.y * 0.5f;

                size.x += delta.x;
                size.y -= delta.y;
                size = CheckMinSize(size);

                if (_limits != null)
                {
                    // Bottom-right corner of the limits.
                    Vector2 limitsFixedPointBR = _limits.localPosition;
                    limitsFixedPointBR.x += _limits.sizeDelta.x * 0.5f;
                    limitsFixedPointBR.y -= _limits.sizeDelta.y * 0.5f;

                    if (fixedPointBR.x + size.x + delta.x > limitsFixedPointBR.x)
                    {
                        size.x = limitsFixedPointBR.x - fixedPointBR.x;
                    }

                    if (fixedPointBR.y - size.y + delta.y < limitsFixedPointBR.y)
                    {
                        size.y = fixedPointBR.y - limitsFixedPointBR.y;
                    }

                    // Same square rule as TopLeft, checked against the right and bottom limits.
                    if (_isSquare)
                    {
                        float deltaX = Mathf.Abs(delta.x);
                        float deltaY = Mathf.Abs(delta.y);

                        if (deltaX < deltaY)
                        {
                            if (fixedPointBR.x + size.y > limitsFixedPointBR.x)
                            {
                                size.y = size.x;
                            }
                            else
                            {
                                size.x = size.y;
                            }
                        }
                        else if (deltaX > deltaY)
                        {
                            if (fixedPointBR.y - size.x < limitsFixedPointBR.y)
                            {
                                size.x = size.y;
                            }
                            else
                            {
                                size.y = size.x;
                            }
                        }
                    }
                }
                else
                {
                    size = CheckUnlimitSquare(size, delta);
                }

                Vector2 prefFixedPointBR = fixedPointBR;
                prefFixedPointBR.x += size.x * 0.5f;
                prefFixedPointBR.y -= size.y * 0.5f;

                _target.localPosition = prefFixedPointBR;
                _target.sizeDelta = size;

                break;
        }

        // Runs after every resize that got past the null-target check, including the one at drag
        // end. Callbacks without a target or message are skipped.
        for (int i = 0, imax = _resizeEvents.Length; i < imax; ++i)
        {
            UIEventCallback callback = _resizeEvents[i];
            if (callback.target != null && !string.IsNullOrEmpty(callback.message))
            {
                callback.target.SendMessage(callback.message, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Raises each axis on its own to its minimum, so (80, 150) with both minimums at 100 becomes
    /// (100, 150).
    /// </summary>
    private Vector2 CheckMinSize(Vector2 size)
    {
        if (size.x < minWidth)
        {
            size.x = minWidth;
        }

        if (size.y < minHeight)
        {
            size.y = minHeight;
        }

        return size;
    }

    /// <summary>
    /// Square rule used when there are no limits: the axis with the larger pointer movement sets
    /// both sides. Delta (5, 12) copies the height into the width. Equal movements, including zero,
    /// change nothing.
    /// </summary>
    private Vector2 CheckUnlimitSquare(Vector2 size, Vector2 delta)
    {
        if (_isSquare == false)
        {
            return size;
        }

        float deltaX = Mathf.Abs(delta.x);
        float deltaY = Mathf.Abs(delta.y);

        if (deltaX < deltaY)
        {
            size.x = size.y;
        }
        else if (deltaX > deltaY)
        {
            size.y = size.x;
        }
        return size;
    }
}

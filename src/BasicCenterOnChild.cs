/*
 * Scrolls a ScrollRect so that the first listed target whose collider overlaps the center collider
 * lines up with the center of MaskTransform, either at once or through a DOTween tween. Awake
 * caches the scroll rect, its RectTransform and content, defaults CenteredObject to the first
 * target and picks the center collider, so CenterOnItem must only run after Awake. The two helpers
 * turn a widget's rect center into world space and then into the scroll rect's local space, so
 * both points are compared in one frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect), typeof(Collider2D))]
public class BasicCenterOnChild : MonoBehaviour
{
    public bool Snap;

    public RectTransform MaskTransform;

    private ScrollRect _mScrollRect;
    private RectTransform _mScrollTransform;
    private RectTransform _mContent;

    public float AnimTime = 0.5f;

    public RectTransform[] TargetList;
    public RectTransform CenteredObject;

    public Collider2D CenterCollider;

    void Awake()
    {
        _mScrollRect = GetComponent<ScrollRect>();
        _mScrollTransform = GetComponent<RectTransform>();
        _mContent = _mScrollRect.content;
        // TargetList needs at least one element, or this indexing throws.
        CenteredObject = TargetList[0];

        // The first BoxCollider2D on this object replaces any CenterCollider set in the Inspector,
        // and at least one must exist.
        var temp = GetComponents<BoxCollider2D>();
        CenterCollider = temp[0];
    }

    public void CenterOnItem()
    {
        RectTransform closest = null;

        // Takes the first overlapping target in list order, not the nearest one; if none overlaps,
        // nothing moves and CenteredObject keeps its old value.
        for (int i = 0; i < TargetList.Length; i++)
        {
            if (TargetList[i].GetComponent<Collider2D>().bounds.Intersects(CenterCollider.bounds))
            {
                closest = TargetList[i];
                CenteredObject = closest;
                break;
            }
        }

        if (closest != null)
        {
            Vector3 vItemWorldPoint = GetWorldPointInWidget(_mScrollTransform, GetWidgetWorldPoint(closest));
            Vector3 vCenterWorldPoint = GetWorldPointInWidget(_mScrollTransform, GetWidgetWorldPoint(MaskTransform));
            Vector3 vTargetDiff = vCenterWorldPoint - vItemWorldPoint;
            vTargetDiff.z = 0;

            if (!_mScrollRect.horizontal)
                vTargetDiff.x = 0;

            if (!_mScrollRect.vertical)
                vTargetDiff.y = 0;

            // Turns the local offset into normalized units by dividing by the scrollable span,
            // content size minus viewport size. Example: content 1000 wide, viewport 400, offset
            // 60 gives 60 / 600 = 0.1. Equal sizes make the divisor zero.
            var movement = new Vector2(
                vTargetDiff.x / (_mContent.rect.size.x - _mScrollTransform.rect.size.x),
                vTargetDiff.y / (_mContent.rect.size.y - _mScrollTransform.rect.size.y));

            // A positive offset means the item sits left of or below center, so the normalized
            // position drops. Example: 0.5 - 0.1 = 0.4.
            var normalizedPosition = _mScrollRect.normalizedPosition - movement;

            // Clamping to 0..1 runs only for Elastic or Clamped movement; Unrestricted may go past
            // either end.
            if (_mScrollRect.movementType != ScrollRect.MovementType.Unrestricted)
            {
                normalizedPosition.x = Mathf.Clamp01(normalizedPosition.x);
                normalizedPosition.y = Mathf.Clamp01(normalizedPosition.y);
            }
            if (Snap)
            {
                _mScrollRect.normalizedPosition = normalizedPosition;
                return; //**** EARLY RETURN ****
            }
            else
                DOTween.To(() => _mScrollRect.normalizedPosition, x => _mScrollRect.normalizedPosition = x, normalizedPosition, AnimTime);
        }
    }

    Vector3 GetWidgetWorldPoint(RectTransform target)
    {
        if (target != null)
        {                                                                                                           // UI Element Rectangle
            // Shifts from the pivot to the rect's center. Example: pivot (0, 0) and a rect 100
            // wide adds 50 on x; a centered pivot adds nothing.
            var localPosition = target.localPosition + new Vector3(                                                 // Position
                           (0.5f - target.pivot.x) * target.rect.size.x,                                         // Position Offset X
                               (0.5f - target.pivot.y) * target.rect.size.y,                                     // Position Offset Y
                                                                        0f);
            // The local position is in the parent's space, so the target must have a parent; a
            // null target yields the zero vector instead.
            return target.parent.TransformPoint(localPosition);                                        // World Position
        }
        return Vector3.zero;
    }

    Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint)
    {
        return target.InverseTransformPoint(worldPoint);
    }
}

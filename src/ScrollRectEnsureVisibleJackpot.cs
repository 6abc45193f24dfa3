/*
 * Centers a reel of number items so that the item overlapping the center collider lines up with
 * MaskTransform. Awake caches the ScrollRect and its content and takes the first two BoxCollider2D
 * components as the center and transform colliders. Update runs EndScrollDetect, which samples the
 * vertical position about every 0.1 seconds while not dragging or tweening, and calls CenterOnItem
 * once movement falls to 0.0005 or less. OnDrags and EndDrags set isDrag, and OnDrags also kills
 * this reel's tween. StartAnimation separately moves scrollArea with a looping DOTween sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(ScrollRect), typeof(Collider2D))]
public class ScrollRectEnsureVisibleJackpot : MonoBehaviour
{
    public bool Snap;
    public RectTransform MaskTransform;
    public RectTransform[] TargetList;
    public RectTransform CenteredObject;
    public Collider2D CenterCollider, TransformCollider;
    private ScrollRect _mScrollRect;
    private RectTransform _mScrollTransform;
    private RectTransform _mContent;
    float lastScrollPosition;
    float timeDetector;
    float tempPos;
    float tempDistance;

    public float AnimTime = 0.5f;

    Vector2 tempNormalizedPosition;

    bool isTweening;

    bool isDrag;

    public RectTransform scrollArea;

    public Vector2 startAnimationPos;
    public Vector2 endAnimationPos;

    Sequence jackpotSeqInc;
    Sequence jackpotSeqDec;
    public int loops;
    public float loopTime;

    void Awake()
    {
        _mScrollRect = GetComponent<ScrollRect>();
        _mScrollTransform = _mScrollRect.transform as RectTransform;
        _mContent = _mScrollRect.content;
        // TargetList must have at least one item, because the first one becomes the initial
        // CenteredObject.
        CenteredObject = TargetList[0];
        // The components must include two BoxCollider2D. Index 0 is used as the center and index 1
        // as the transform collider.
        Collider2D[] twoCollider = GetComponents<BoxCollider2D>();
        CenterCollider = twoCollider[0];
        TransformCollider = twoCollider[1];
        startAnimationPos = scrollArea.anchoredPosition;
    }

    void Update()
    {
        EndScrollDetect();
    }

    /// <summary>
    /// Adjust the scroll position so that the target widget is centered within the scroll view's visible bounds.
    /// </summary>

    public void CenterOnItem()
    {
        RectTransform target = null;

        // The first target, in list order, whose collider bounds overlap the center collider is
        // chosen. If none overlaps, the method does nothing.
        for (int i = 0; i < TargetList.Length; i++)
        {
            if ((TargetList[i].GetComponent<Collider2D>()).bounds.Intersects(CenterCollider.bounds))
            {
                target = TargetList[i];
                CenteredObject = target;
                break;
            }
        }

        if (target != null)
        {
            // Figure out the difference between the target's position and the clip area's position in the parent
            Vector3 colliderPos = GetWorldPointInWidget(_mScrollTransform, GetWidgetWorldPoint(target));
            Vector3 maskPos = GetWorldPointInWidget(_mScrollTransform, GetWidgetWorldPoint(MaskTransform));
            // The offset is the distance from the target's center to the mask's center, in the
            // scroll view's local space.
            Vector3 offset = maskPos - colliderPos;
            offset.z = 0f;

            if (!_mScrollRect.horizontal) offset.x = 0f;
            if (!_mScrollRect.vertical) offset.y = 0f;

            // Adjust the content position accordingly
            var normalizedOffset = new Vector2(
                (offset.x / (_mContent.rect.size.x - _mScrollTransform.rect.size.x)),
                (offset.y / (_mContent.rect.size.y - _mScrollTransform.rect.size.y))
                );

            Vector2 finalPosition = _mScrollRect.normalizedPosition - normalizedOffset;
            // Restricted scroll rects are kept inside the 0 to 1 range. Unrestricted ones may
            // overshoot.
            if (_mScrollRect.movementType != ScrollRect.MovementType.Unrestricted)
            {
                finalPosition.x = Mathf.Clamp01(finalPosition.x);
                finalPosition.y = Mathf.Clamp01(finalPosition.y);
            }

            if (Snap)
            {
                _mScrollRect.normalizedPosition = finalPosition;
            }
            else
            {
                // The tween is tagged with this component so DOTween.Kill(this) in OnDrags stops
                // it. isTweening stays true until EndDrags, so with Snap off, auto-centering runs
                // at most once between drags.
                DOTween.To(() => _mScrollRect.normalizedPosition, x => _mScrollRect.normalizedPosition = x, finalPosition, AnimTime).SetTarget(this);
                isTweening = true;
            }
        }
    }

    Vector3 GetWidgetWorldPoint(RectTransform target)
    {
        if (target != null)
        {
            // The point is shifted from the pivot to the rect's center. For example, a pivot of
            // (0, 0) and a size of 100x40 give an offset of (50, 20). A null target gives
            // Vector3.zero.
            var pivotOffset = new Vector3(
                (0.5f - target.pivot.x) * target.rect.size.x,
                (0.5f - target.pivot.y) * target.rect.size.y, 0f);

            var localPosition = target.localPosition + pivotOffset;
            return target.parent.TransformPoint(localPosition);
        }

        return Vector3.zero;
    }

    Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint)
    {
        return target.InverseTransformPoint(worldPoint);
    }

    public void EndScrollDetect()
    {
        if (!isDrag)
        {
            // tempPos and tempDistance update only for positions of 0 or more. Below 0 they keep
            // their last values.
            if (_mScrollRect.verticalNormalizedPosition >= 0)
            {
                tempPos = _mScrollRect.verticalNormalizedPosition;
                tempDistance = lastScrollPosition - tempPos;
                if (tempDistance < 0)
                {
                    tempDistance = tempDistance * -1;
                }
            }

            if (!isTweening)
            {
                // About every 0.1 seconds, a move greater than 0.0005 since the last sample counts
                // as still scrolling, and the new position is stored.
                if (timeDetector > 0.1f)
                {
                    if (tempDistance > 0.0005)
                    {
                        lastScrollPosition = tempPos;
                        print("still not stop");
                    }
                    else
                    {
                        // If no target overlaps, target stays null and GetWidgetWorldPoint returns
                        // Vector3.zero for it.
                        RectTransform target = null;

                        for (int i = 0; i < TargetList.Length; i++)
                        {
                            if ((TargetList[i].GetComponent<Collider2D>()).bounds.Intersects(CenterCollider.bounds))
                            {
                                target = TargetList[i];
                                break;
                            }
                        }

                        // Figure out the difference between the target's position and the clip area's position in the parent
                        Vector3 colliderPos = GetWorldPointInWidget(_mScrollTransform, GetWidgetWorldPoint(target));
                        Vector3 maskPos = GetWorldPointInWidget(_mScrollTransform, GetWidgetWorldPoint(MaskTransform));
                        Vector3 offset = maskPos - colliderPos;

                        // Centering runs if the position changed since the last sample or the item
                        // is still vertically off center.
                        if (lastScrollPosition != tempPos || offset.y != 0)
                        {
                            print("centering");
                            CenterOnItem();
                            lastScrollPosition = tempPos;
                        }
                    }
                    timeDetector = 0;
                }
                // The timer collects frame times after each reset, so checks happen roughly every
                // 0.1 seconds.
                timeDetector += Time.deltaTime;
            }
        }
        else
        {
            // While dragging, the timer is held at zero, so no check runs until at least 0.1
            // seconds after the drag ends.
            timeDetector = 0;
        }
    }

    public void OnDrags()
    {
        isDrag = true;
        // Kills only this reel's centering tween.
        DOTween.Kill(this);
    }

    public void EndDrags()
    {
        isDrag = false;
        isTweening = false;
    }

    public void StartAnimation(int numberPos)
    {
        jackpotSeqInc = DOTween.Sequence();

        // Each pass tweens scrollArea to endAnimationPos over loopTime, then adds a zero-length
        // tween to the same position. The sequence repeats the number of times in loops, and in
        // DOTween -1 means endlessly.
        jackpotSeqInc.Append(scrollArea.DOAnchorPos(endAnimationPos, loopTime, false));
        jackpotSeqInc.Append(scrollArea.DOAnchorPos(endAnimationPos, 0f, false));
        jackpotSeqInc.SetLoops(loops);
        jackpotSeqInc.Play();
    }

    public void EndAnimation(int numberPos)
    {
    }
}

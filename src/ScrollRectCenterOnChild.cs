/*
 * Keeps a scrolling list centred on one of its items and scales items by their distance from a
 * marker collider. Each frame, Update rescales items that overlap TransformCollider and watches
 * the horizontal scroll position. Once the list has stayed still for about a tenth of a second and
 * no drag is in progress, CenterOnItem picks the item touching CenterCollider. It then slides or
 * snaps the ScrollRect so that item's centre lines up with MaskTransform's centre. OnDrags and
 * EndDrags set the drag flag, and Start must run before the font and end-drag scale methods, since
 * it fills the text cache and minimum scale they use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
[RequireComponent(typeof(Collider2D))]
public class ScrollRectCenterOnChild : MonoBehaviour {

    public bool Snap = false;
    public RectTransform MaskTransform;
    /// <summary>
    /// Items that can be centred; each is expected to carry a Collider2D, and Start also reads a
    /// Text from each.
    /// </summary>
    public RectTransform[] TargetList;
    /// <summary>
    /// Item last chosen by CenterOnItem; Awake defaults it to the first entry so the end-drag
    /// methods have an item before any centring happens.
    /// </summary>
    public RectTransform CenteredObject;
    public Collider2D CenterCollider;
    public Collider2D TransformCollider;
    Vector2 tempNormalizedPosition;
    public float AnimTime = .5f;

    ScrollRect _mScrollRect;
    RectTransform _mScrollTransform;
    RectTransform _mContent;
    Text[] allTargetText;

    /// <summary>
    /// Lower bound of item scale, copied into minScale by Start; maxScale fixes the upper bound at
    /// 1.
    /// </summary>
    public float scaleMinimal = 1;
    public float distances;
    Vector3 maxScale = new Vector3(1, 1, 1);
    Vector3 minScale;
    Vector3 tempScale;
    /// <summary>
    /// Screen width is divided by this to get the distance within which items stay at full scale.
    /// </summary>
    public float screenDivider;
    private float lastScrollPosition;

    /// <summary>
    /// Seconds since the last settle check in EndScrollDetect; reset to zero while dragging.
    /// </summary>
    private float timeDetector;
    private float tempPos;
    private float tempDistance;

    private void Awake() {
        _mScrollRect = GetComponent<ScrollRect>();
        _mScrollTransform = _mScrollRect.transform as RectTransform;
        _mContent = _mScrollRect.content;
        if (TargetList.Length > 0)
            CenteredObject = TargetList[0];
    }

    public void CenterOnItem() {
        RectTransform target = null;
        
        // The first item in list order whose collider overlaps CenterCollider wins; if none does,
        // nothing moves.
        for (int i = 0; i < TargetList.Length; i++) {
            if (TargetList[i].GetComponent<Collider2D> ().bounds.Intersects (CenterCollider.bounds) || CenterCollider.bounds.Intersects (TargetList[i].GetComponent<Collider2D> ().bounds)) {
                target = TargetList[i];
                CenteredObject = target;
                break;
            }
        }

        if (target != null) {
            // step 1: calculate the target's world point inside the inner widget
            Vector3 worldPointInTarget = GetWorldPointInWidget(_mScrollTransform, GetWidgetWorldPoint(target));
            Vector3 worldPointInMask = GetWorldPointInWidget(_mScrollTransform, GetWidgetWorldPoint(MaskTransform));

            // step2: calculate the offset between the target and the target we want as center
            Vector3 offsetDir = worldPointInMask - worldPointInTarget;
            offsetDir.z = 0.0f;

            // suppress unwanted axis
            if (!_mScrollRect.horizontal) {
                offsetDir.x = 0;
            }
            if (!_mScrollRect.vertical) {
                offsetDir.y = 0;
            }

            // step3: convert the offset to a percent
            Vector2 normalizedOffset = new Vector2(offsetDir.x / (_mContent.rect.size.x - _mScrollTransform.rect.size.x), offsetDir.y / (_mContent.rect.size.y - _mScrollTransform.rect.size.y));

            // step4: final position calculation, subtract if you want to offset the target
            Vector2 finalNormalizedPos = _mScrollRect.normalizedPosition - normalizedOffset;
            // Clamped to 0..1 unless movement is unrestricted, so the list is never asked to
            // scroll past its ends.
            if (_mScrollRect.movementType != ScrollRect.MovementType.Unrestricted) {
                finalNormalizedPos.x = Mathf.Clamp01(finalNormalizedPos.x);
                finalNormalizedPos.y = Mathf.Clamp01(finalNormalizedPos.y);
            }

            if (!Snap) {
                // The tween targets this component so that DOTween.Kill(this) in OnDrags can stop
                // it.
                DOTween.To(() => _mScrollRect.normalizedPosition, x => _mScrollRect.normalizedPosition = x, finalNormalizedPos, AnimTime).SetTarget(this);
            } else {
                _mScrollRect.normalizedPosition = finalNormalizedPos;
            }
        }
    }

    Vector3 GetWidgetWorldPoint(RectTransform target) {
        if (target != null) {
            // pivot position + item size has to be included
            var pivotOffset = new Vector3(
                (0.5f - target.pivot.x) * target.rect.size.x,
                (0.5f - target.pivot.y) * target.rect.size.y,
                0f);
            // localPosition is the pivot in the parent's space; adding the offset moves it to the
            // rect centre, e.g. pivot (0,1) on a 100x40 rect gives an offset of (50,-20).
            var localPosition = target.localPosition + pivotOffset;
            return target.parent.TransformPoint(localPosition);
        } else {
            // With no target, the world origin is used.
            return Vector3.zero;
        }
    }

    Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint) {
        return target.InverseTransformPoint(worldPoint);
    }

    void Start () {
        // Needs at least two BoxCollider2D on this object: the first in component order becomes
        // CenterCollider and the second TransformCollider, replacing any values set in the
        // inspector.
        Collider2D[] temp = GetComponents<BoxCollider2D>();
        CenterCollider = temp[0];
        TransformCollider = temp[1];
        minScale.Set(scaleMinimal,scaleMinimal,scaleMinimal);
        allTargetText = new Text[TargetList.Length];

        for (int i = 0; i < TargetList.Length; i++){
            allTargetText[i] = TargetList[i].GetComponent<Text>();
        }
    }
    
    public void IncreaseFontSizeOnDrag() {
        // Later overlapping items overwrite earlier ones, so the last match in list order gets the
        // larger font; with no overlap, item 0 does.
        int target = 0;
        for (int i = 0; i < TargetList.Length; i++) {
            if (TargetList [i].GetComponent<Collider2D> ().bounds.Intersects (TransformCollider.bounds)) {
                target = i;
            }
        }
        allTargetText[target].fontSize = 25;
    }

    public void IncreaseFontSizeEndDrag(){
        for (int i = 0; i < allTargetText.Length; i++){
            allTargetText[i].fontSize = 20;
        }
        CenteredObject.GetComponent<Text>().fontSize = 25;
    }

    public void IncreaseScaleSizeOnDrag() {
        for (int i = 0; i < TargetList.Length; i++) {
            if (TargetList [i] != null) {
                if (TargetList [i].GetComponent<Collider2D> ().bounds.Intersects (TransformCollider.bounds)) {
                    // Only horizontal world distance counts, compared against a threshold derived
                    // from the screen resolution.
                    float dis = TargetList[i].position.x - TransformCollider.transform.position.x;
                    if(dis < 0) {
                        dis = dis * -1;
                    }

                    // Worked example: width 1920 and screenDivider 4 give a threshold of 480; dis
                    // 720 gives 1 - (240 / 480) * 5 / 20 = 0.875, which is then kept between
                    // minScale and maxScale with z fixed at 1.
                    if (dis > Screen.currentResolution.width / screenDivider) {
                        float setScale = 1 - ((dis - Screen.currentResolution.width / screenDivider) / (Screen.currentResolution.width / screenDivider) * 5/20);
                        Vector3 test = new Vector3(setScale, setScale, 1);

                        if (test.x > maxScale.x) {
                            TargetList[i].localScale = maxScale;
                        }
                        else if (test.x > minScale.x) {
                            TargetList[i].localScale = test;
                        }
                        else {
                            TargetList[i].localScale = minScale;
                        }
                    }else {
                        TargetList[i].localScale = maxScale;
                    }
                }
            }
        }
    }

    public void IncreaseScaleSizeEndDrag() {
        // The loop bound is the cached text length, which Start sets equal to the TargetList
        // length.
        for (int i = 0; i < allTargetText.Length; i++) {
            TargetList [i].localScale = minScale;
        }
        CenteredObject.localScale = maxScale;
    }

    public void EndScrollDetect() {
        if (!isDrag) {
            // Negative values, as from overscroll past the start, leave the previous sample in
            // place.
            if (_mScrollRect.horizontalNormalizedPosition >= 0) {
                tempPos = _mScrollRect.horizontalNormalizedPosition;
                tempDistance = lastScrollPosition - tempPos;
                if (tempDistance < 0)
                    tempDistance = tempDistance * -1;
            }
            if (!DOTween.IsTweening(_mScrollRect)) {
                // Samples roughly every 0.1 s: movement over 0.005 since the last sample means the
                // list is still scrolling, so only the sample is stored, while smaller movement
                // counts as settled.
                if (timeDetector > 0.1f) {
                    if (tempDistance > 0.005) {
                        lastScrollPosition = tempPos;
                    }
                    else {
                        RectTransform target = null;
                        for (int i = 0; i < TargetList.Length; i++) {
                            if (TargetList [i] != null) {
                                if (TargetList [i].GetComponent<Collider2D> ().bounds.Intersects (CenterCollider.bounds)) {
                                    target = TargetList [i];
                                    break;
                                }
                            }
                        }

                        // If no item touches CenterCollider, target is null and its point falls
                        // back to the origin.
                        Vector3 worldPointInTarget = GetWorldPointInWidget (_mScrollTransform, GetWidgetWorldPoint (target));
                        Vector3 worldPointInMask = GetWorldPointInWidget (_mScrollTransform, GetWidgetWorldPoint (MaskTransform));
                        Vector3 offsetDir = worldPointInMask - worldPointInTarget;
                        // Centres only when the position changed since the last sample or the
                        // found item sits horizontally off the mask centre, so a list already
                        // centred is not moved again.
                        if(lastScrollPosition != tempPos || offsetDir.x != 0) {
                            CenterOnItem();
                            lastScrollPosition = tempPos;
                        }
                    }
                    timeDetector = 0.0f;
                }
                // The timer advances only while DOTween reports no tween on the ScrollRect and no
                // drag is active.
                timeDetector += Time.deltaTime;
            }
        } 
        else {
            timeDetector = 0;
        }
    }

    bool isDrag;
    public void OnDrags() {
        isDrag = true;
        // Stops this list's centring slide without completing it, so it does not fight the drag.
        DOTween.Kill(this);
    }

    public void EndDrags() {
        isDrag = false;
    }

    /// <summary>
    /// Scaling runs before settle detection on each frame.
    /// </summary>
    void Update () {
        IncreaseScaleSizeOnDrag();
        EndScrollDetect();
    }
}

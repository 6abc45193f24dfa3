/*
 * Pulses a swipe hint and turns a fast leftward drag into a wheel spin. Update sweeps the
 * CanvasGroup alpha along a sine wave, and OnBeginDrag records the start time. OnEndDrag measures
 * the horizontal speed, starts WheelRotator and hides this object once a spin begins.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SpinSwipeController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] WheelRotator wheelRotator;

    public float swipeImageFadeSpeed = 5f;

    [HideInInspector]
    private AnimationSpeedState speedState;
    public enum AnimationSpeedState
    {
        STOP,
        SLOW,
        FAST
    }

    private float elpasedTime;
    private float beginDragTime;

    void Update()
    {
        SetSwipeImageAlpha();
    }

    private void SetSwipeImageAlpha()
    {
        elpasedTime += Time.deltaTime;
        // Maps the sine from -1..1 to 0..1; at speed 5, one full pulse takes about 1.26 seconds.
        float alpha = Mathf.Sin(elpasedTime * swipeImageFadeSpeed) * 0.5f + 0.5f;
        SetImageAlpha(alpha);
    }

    public void SetImageAlpha(float alpha)
    {
        canvasGroup.alpha = alpha;
    }
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        beginDragTime = Time.time;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float diffTime = Time.time - beginDragTime;
        Vector2 dragVector = (eventData.position - eventData.pressPosition);
        // Needs over 50 px leftward within one second. Example: 600 px in 0.15 s is 4000 px/s,
        // which is FAST, and 300 px in 0.3 s is 1000 px/s, which is SLOW.
        if (dragVector.x < -50 && diffTime < 1)
        {
            float speed = (dragVector.x / diffTime) * -1;
            if (speed > 3000)
            {
                speedState = AnimationSpeedState.FAST;
            }
            else if (speed > 700)
            {
                speedState = AnimationSpeedState.SLOW;
            }
            // At 700 or below, speedState keeps its last value, STOP at first, and StartRotate
            // then ignores the swipe. The area then stays shown.
            wheelRotator.StartRotate(speedState);
            if (speedState != AnimationSpeedState.STOP)
                gameObject.SetActive(false);
        }
    }
}

/*
 * Turns the wheel each frame by a negative angle around z, at a speed that falls in stages.
 * StartRotate sets 600 or 200 degrees per second, and after the server result
 * StartReduceSpinSpeedProcess ramps the speed down over firstReduceSpeedSec. Below
 * firstLimitSpeed, isGoingtoStop lets SpinIndicator watch for the winning handle while a second
 * ramp keeps the speed at secondLimitSpeed or more. StartStopSpinProcess then fades it to zero
 * over stopSec, and StopImmediately halts it.
 */
using UnityEngine;

public class WheelRotator : MonoBehaviour
{
    [SerializeField] SpinPopup spinPopUp;
    [SerializeField] SpinIndicator indicator;

    public float spinSpeed;
    public float moveDelta;

    public float defualtFirstReduceSpeedSec = 4f;
    public float defualtSecondReduceSpeedSec = 3f;
    public float stopSec = 0.5f;

    public float firstLimitSpeed = 50f;
    public float secondLimitSpeed = 20f;

    [HideInInspector] public float firstReduceSpeedSec = 4f;
    [HideInInspector] public float secondReduceSpeedSec = 3f;

    public bool isWhileReduceSpeed;
    public bool isWhileGoingStop = false;

    public float elpasedTimeAfterReduceSpeedSign;
    public float elpasedTimeAfterStopSign;

    public float firstReduceRatio = 1;
    public float secondReduceRatio = 1;
    public float stopRatio = 1;

    [HideInInspector] public bool isGoingtoStop;

    public SpinSwipeController.AnimationSpeedState spinSpeedType;

    private float remainTime = 0;
    

    void Start()
    {
    }

    void Update()
    {
        if (spinSpeedType == SpinSwipeController.AnimationSpeedState.STOP)
        {
            return;
        }

        if (isWhileReduceSpeed)
        {
            elpasedTimeAfterReduceSpeedSign += Time.deltaTime;
            // Example: with the 4-second default, 2 seconds in gives ratio 0.5, so 600 drops to
            // 300. The ratio never goes below 0.
            firstReduceRatio = 1.0f - elpasedTimeAfterReduceSpeedSign / firstReduceSpeedSec;
            if (firstReduceRatio < 0f)
            {
                firstReduceRatio = 0f;
            }
        }

        moveDelta = spinSpeed * firstReduceRatio;
        remainTime += Time.deltaTime;
        if (moveDelta < firstLimitSpeed)
        {
            // On the crossing frame the speed snaps up to firstLimitSpeed and the first ramp ends;
            // later frames reuse the frozen firstReduceRatio.
            if(isWhileReduceSpeed)
            {
                isWhileReduceSpeed = false;
                moveDelta = firstLimitSpeed;
            }

            if (!isGoingtoStop)
            {
                isGoingtoStop = true;
                // The same timer served the first ramp, so it restarts at zero for the second.
                elpasedTimeAfterReduceSpeedSign = 0f;
            }
            elpasedTimeAfterReduceSpeedSign += Time.deltaTime;
            secondReduceRatio = 1.0f - elpasedTimeAfterReduceSpeedSign / secondReduceSpeedSec;
            moveDelta = moveDelta * secondReduceRatio;
            // secondReduceRatio keeps falling below zero, so this floor keeps the wheel turning
            // until the stop phase. With 48 and the 3-second default, it reaches 20 after about
            // 1.75 s.
            if (moveDelta < secondLimitSpeed)
            {
                moveDelta = secondLimitSpeed;
            }

            if (isWhileGoingStop)
            {
                elpasedTimeAfterStopSign += Time.deltaTime;
                stopRatio = 1.0f - elpasedTimeAfterStopSign / stopSec;
                moveDelta = moveDelta * stopRatio;
                // With stopSec 0.5, stopRatio turns negative half a second after
                // StartStopSpinProcess, which ends the spin.
                if (moveDelta < 0)
                {
                    StopImmediately();
                    return;
                }
            }
        }
        
        transform.Rotate(new Vector3(0, 0, 1), (Time.deltaTime * moveDelta) * -1);        
    }

    public void StartRotate()
    {
        StartRotate(SpinSwipeController.AnimationSpeedState.FAST);
    }
    public void StartRotate(SpinSwipeController.AnimationSpeedState speed)
    {
        switch (speed)
        {
            case SpinSwipeController.AnimationSpeedState.FAST:
                {
                    spinSpeed = 600f;
                    break;
                }
            case SpinSwipeController.AnimationSpeedState.SLOW:
                {
                    spinSpeed = 200f;
                    break;
                }
            // STOP, from a slow swipe, returns without touching any state, so the wheel keeps its
            // current motion.
            default:
                return;
        }
        spinSpeedType = speed;
        isGoingtoStop = false;
        isWhileGoingStop = false;
        isWhileReduceSpeed = false;

        firstReduceRatio = 1f;
        secondReduceRatio = 1f;
        firstReduceSpeedSec = defualtFirstReduceSpeedSec;
        secondReduceSpeedSec = defualtSecondReduceSpeedSec;

        stopRatio = 1f;
    }

    public void StopImmediately()
    {
        isGoingtoStop = false;
        isWhileReduceSpeed = false;
        isWhileGoingStop = false;
        spinSpeed = 0f;
        spinSpeedType = SpinSwipeController.AnimationSpeedState.STOP;
        elpasedTimeAfterStopSign = 0;
        elpasedTimeAfterReduceSpeedSign = 0;
    }

    public void StartReduceSpinSpeedProcess()
    {
        isWhileReduceSpeed = true;
        elpasedTimeAfterReduceSpeedSign = 0;
    }

    public void StartStopSpinProcess()
    {
        isWhileGoingStop = true;
        elpasedTimeAfterStopSign = 0;

        spinPopUp.PlayResultAnimation();
    }

}

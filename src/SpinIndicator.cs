/*
 * Plays a tick sound on every handle contact. Once WheelRotator sets isGoingtoStop, it begins the
 * final stop when the handle whose prize index matches stopPrizeIndex leaves it.
 */
using UnityEngine;

public class SpinIndicator : MonoBehaviour
{
    [HideInInspector]public int stopPrizeIndex;
    [SerializeField] WheelRotator rotator;

    void OnCollisionEnter2D(Collision2D collision)
    {
        SoundManager.instance.Play(SoundManager.Channel.SFX, "single spin");
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (!rotator.isGoingtoStop) return;
        SpinHandleObject handle = collision.gameObject.GetComponent<SpinHandleObject>();
        if (handle.prizeObject.index == stopPrizeIndex)
        {
            rotator.StartStopSpinProcess();
        }
    }
}

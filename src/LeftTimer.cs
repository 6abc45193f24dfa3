/*
 * Counts down once per second in a Text, with each coroutine starting the next one with a second
 * less. When the count reaches zero it calls timeOutAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeftTimer : MonoBehaviour
{
	public Text timeText;
    public UnityEngine.Events.UnityAction timeOutAction;

    public void SetTime(long leftTime)
    {
        this.StartCoroutine(UpdateTime(leftTime));
    }

    IEnumerator UpdateTime(long leftTime)
    {
        timeText.text = CapsaUtilities.TimeLeftToString(leftTime);
        yield return new WaitForSeconds(1.0f);
        leftTime--;

        // For example, SetTime(3) shows 3, 2 and 1, then fires timeOutAction after the third
        // second.
        if (leftTime > 0)
        {
            this.StartCoroutine(UpdateTime(leftTime));
        }
        else
        {
            if (timeOutAction != null)
            {
                timeOutAction();
            }
        }
    }
}

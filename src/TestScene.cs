/*
 * Shows how a multicast delegate grows. Start subscribes TestCallback, and each click invokes
 * action, whose TestCallback logs the list and appends TestCallback2.
 */
using System;
using UnityEngine;

public class TestScene : MonoBehaviour
{
    public Action action;

    // Start is called before the first frame update
    void Start()
    {
        action += TestCallback;
    }
    public void OnButtonClick()
    {
        Debug.Log(action == null);
        if (action != null)
            action();
    }

    public void TestCallback()
    {
        foreach (var item in action.GetInvocationList())
        {
            Debug.Log(item.Method);
        }
        // Delegates are immutable, so this addition only takes effect on the next click. Example:
        // the first click logs one method; the second logs two, then three.
        action += TestCallback2;
    }

    public void TestCallback2()
    {
        foreach (var item in action.GetInvocationList())
        {
            Debug.Log(item.Method);
        }
    }
}

/*
 * Stores the last referrer string passed to OnReceived, on an instance that survives scene loads.
 */
using UnityEngine;

public class ReferrerReceiver : MonoBehaviour
{
    public static ReferrerReceiver Instance;
    public string referrer = string.Empty;
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public void OnReceived(string str)
    {
        referrer = str;
        Debug.Log("OnReceived: " + referrer);
    }

}

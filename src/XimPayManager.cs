/*
 * Bridges to an Android Java payment library. Start keeps this object across scenes, sets the
 * static Instance and caches the current activity and the Payment class, so PaymentXimpay must
 * only run after Start. PaymentXimpay stores its four arguments in fields and asks the activity to
 * run runOnUiThread on the Android UI thread, which passes them to the Java static PaymentXimpay.
 */
using UnityEngine;

public class XimPayManager : MonoBehaviour
{
    // Instance to our XimPayManager
    public static XimPayManager Instance;
    private AndroidJavaClass UnityPlayer;
    private AndroidJavaObject currentActivity;
    private AndroidJavaClass Payment;

    private string itemid;
    private string partnerid;
    private string cbparam;
    private string secretkey;

    void Start()
    {
        DontDestroyOnLoad(this);
        Instance = this;

        UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        Payment = new AndroidJavaClass("com.b.paymentlib.payment.Payment");
    }

    public void PaymentXimpay(string ITEMID, string PARTNERID, string CBPARAM, string SECRETKEY)
    {
        // The runnable takes no arguments, so the values wait in fields until it runs.
        itemid = ITEMID;
        partnerid = PARTNERID;
        cbparam = CBPARAM;
        secretkey = SECRETKEY;

        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(runOnUiThread));
    }

    private void runOnUiThread()
    {
        Payment.CallStatic("PaymentXimpay", currentActivity, itemid, partnerid, cbparam, secretkey);
    }
}

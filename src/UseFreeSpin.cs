/*
 * The public constructor fixes the action to "UseFreeSpin". The protected one takes any action
 * name, so a subclass can send a different spin request with the same token, reply type and
 * callbacks. A successful reply is deserialized and given once to callBack.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The free daily spin (UsePremiumSpin sends the paid one the same way). The reply has the same
/// shape as GetSpinResult's.
/// </summary>
public class UseFreeSpin : ProtocolBase
{
    UnityAction<GetSpinResultData> callBack;
    UnityAction<string> errorCallBack;

    public UseFreeSpin(UnityAction<GetSpinResultData> cb, UnityAction<string> errorCb) : this("UseFreeSpin", cb, errorCb)
    {
    }

    /// <summary>
    /// Both callbacks may be null, and each one is then skipped.
    /// </summary>
    protected UseFreeSpin(string action, UnityAction<GetSpinResultData> cb, UnityAction<string> errorCb)
    {
        SendObject = new JObject(
           new JProperty("Action", action),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );

        callBack = cb;
        errorCallBack = errorCb;
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<GetSpinResultData>(json);
        if (callBack != null)
        {
            callBack(data);
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
        // Unlike callBack, errorCallBack is never cleared, so every error reaches it as the raw
        // error JSON.
        if (errorCallBack != null)
        {
            errorCallBack(json);
        }
    }
}

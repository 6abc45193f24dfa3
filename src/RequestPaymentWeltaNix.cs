/*
 * Serializes the plugin's whole result object with JObject.FromObject into "Result", beside the
 * action name and saved token. The server's reply reaches the callback as the raw JSON string,
 * once. Errors are logged and no callback runs.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Hands the WeltaNix plugin's payment result to the server, which credits the purchase.
/// </summary>
public class RequestPaymentWeltaNix : ProtocolBase
{
    UnityAction<string> callBack;

    public RequestPaymentWeltaNix(UnityAction<string> cb, WeltanixManager.ResultWeltanix result) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "RequestPaymentWeltaNix"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("Result", JObject.FromObject(result))
         );

        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        if (callBack != null)
        {
            callBack(json);
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

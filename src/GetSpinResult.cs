/*
 * Requests a spin result and hands the parsed GetSpinResultData once to the callback. The callback
 * is then cleared, so a repeat response notifies no one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GetSpinResult : ProtocolBase
{
    UnityAction<GetSpinResultData> callBack;

    public GetSpinResult(UnityAction<GetSpinResultData> cb)
    {
        SendObject = new JObject(
           new JProperty("Action", "GetSpinResult"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );

        callBack = cb;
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
    }
}

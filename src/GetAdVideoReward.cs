/*
 * Sends "GetAdVideoReward" with the saved token. The reply is read into GetAdVideoRewardData,
 * which has a single reward amount, and forwarded to the callback.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetAdVideoRewardData
{
    public long reward;

    
}
public class GetAdVideoReward : ProtocolBase
{
    public UnityAction<GetAdVideoRewardData> callBack;

    public GetAdVideoReward(UnityAction<GetAdVideoRewardData> cb) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetAdVideoReward"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        // The raw reply is logged before parsing, so it appears in the log even if deserialization
        // throws.
        Debug.Log(json);
        GetAdVideoRewardData data = JsonConvert.DeserializeObject<GetAdVideoRewardData>(json);

        if (callBack != null)
        {
            callBack(data);
        }
    }

    public override void OnError(string json)
    {
        // Errors are only logged.
        Debug.Log(json);
    }

}

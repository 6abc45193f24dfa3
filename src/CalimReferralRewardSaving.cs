/*
 * Sends "CalimReferralRewardSaving" with the saved token. The reply is read as CalimReferralData,
 * a reward value plus message lines, and passed to the callback given at construction.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class CalimReferralData
{
    public long RewardValue;
    public string[] Message;
}
public class CalimReferralRewardSaving : ProtocolBase
{
    private UnityAction<CalimReferralData> callBack;
    private UnityAction<string> errorCallBack;

    public CalimReferralRewardSaving(UnityAction<CalimReferralData> cb) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "CalimReferralRewardSaving"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );

        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        // The reply is only deserialized when a callback exists, so with a null callback the json
        // is dropped unparsed.
        if (callBack != null)
        {
            CalimReferralData data = JsonConvert.DeserializeObject<CalimReferralData>(json);

            callBack(data);
        }
    }

    public override void OnError(string json)
    {
        // Errors are only logged, and no callback runs.
        Debug.Log(json);
    }
}

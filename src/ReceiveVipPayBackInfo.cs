/*
 * Builds a request holding the action name and the token saved under the "CapsaSaveData"
 * preference, for ProtocolBase to send. OnResponse turns the reply into ReceiveVipPayBackInfoData
 * and hands it to the callback once. Errors are only logged, so the callback never runs when the
 * request fails.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// payBackBalance is the amount just received; canTake and max are the pay-back state afterwards.
/// </summary>
public class ReceiveVipPayBackInfoData
{
    public PayBack payBack;
    public class PayBack
    {
        public int canTake;
        public int max;
        public int payBackBalance;
    }
}

public class ReceiveVipPayBackInfo : ProtocolBase
{
    UnityAction<ReceiveVipPayBackInfoData> callBack;

    public ReceiveVipPayBackInfo(UnityAction<ReceiveVipPayBackInfoData> cb)
    {
        SendObject = new JObject(
           new JProperty("Action", "ReceiveVipPayBackInfo"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );

        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<ReceiveVipPayBackInfoData>(json);
        if (callBack != null)
        {
            callBack(data);
            // Cleared after the call, so a repeated response does not reach the caller again.
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

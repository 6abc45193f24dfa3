using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The reset carries no data the client reads; the status is asked for again afterwards.
/// </summary>
public class ResetAyamBankData
{
}

public class ResetAyamBank : ProtocolBase
{
    UnityAction<ResetAyamBankData> callBack;

    public ResetAyamBank(UnityAction<ResetAyamBankData> cb)
    {
        SendObject = new JObject(
           new JProperty("Action", "ResetAyamBank"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );

        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<ResetAyamBankData>(json);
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

/*
 * Requests the player's daily spin status and hands the parsed GetSpinInfoData once to the
 * callback given at construction.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GetSpinInfoData
{
    public int PlayerID;
    public int FreeStatus;
    public int DiaUsage;
    public int DailyStreak;
    /// <summary>
    /// Time until the next spin, as a long count of seconds.
    /// </summary>
    public long NextSpinSeconds;
}

public class GetSpinInfo : ProtocolBase
{
    UnityAction<GetSpinInfoData> callBack;

    public GetSpinInfo(UnityAction<GetSpinInfoData> cb)
    {
        SendObject = new JObject(
           new JProperty("Action", "GetSpinInfo"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );

        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<GetSpinInfoData>(json);
        if (callBack != null)
        {
            callBack(data);
            // Clearing the callback makes it one-shot; later responses on this instance are parsed
            // but notify no one.
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

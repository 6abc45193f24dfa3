/*
 * Sends the welcome-back bonus request with the saved token and returns the deserialized reply to
 * the callback once, then drops the callback. A failure is only logged and the callback is not
 * called.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// inHandMoney gives the coin balance before (from) and after (to) the bonus.
/// </summary>
public class ReceiveWelcombackData
{
    public Money inHandMoney;
    public class Money
    {
        /// <summary>
        /// The bonus is to minus from: a balance going from 1000 to 1500 means 500 coins were
        /// given.
        /// </summary>
        public long from;
        public long to;
    }
}

public class ReceiveWelcombackBonus : ProtocolBase
{
    UnityAction<ReceiveWelcombackData> callBack;

    public ReceiveWelcombackBonus(UnityAction<ReceiveWelcombackData> cb)
    {
        SendObject = new JObject(
           new JProperty("Action", "ReceiveWelcombackBonus"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );

        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<ReceiveWelcombackData>(json);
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

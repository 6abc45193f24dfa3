/*
 * Sends an "ExchangeDia2Coin" action carrying DiaAmount, the saved token and the active language.
 * The reply is read as ExchangeDia2CoinData, with diamond total, in-hand money and a message, and
 * passed to the callback.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ExchangeDia2CoinData
{
    public long TotalDiamond;
    public long InHandMoney;

    public string Message;

}
public class ExchangeDia2Coin : ProtocolBase
{
    /// <summary>
    /// This is a public field, so callers may swap or clear it after construction. OnResponse reads
    /// it only when the reply arrives.
    /// </summary>
    public UnityAction<ExchangeDia2CoinData> callBack;

    public ExchangeDia2Coin(UnityAction<ExchangeDia2CoinData> cb, long DiaAmount) : base()
    {
        // The language enum is sent as its integer value.
        SendObject = new JObject(
             new JProperty("Action", "ExchangeDia2Coin"),
             new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
             new JProperty("Lang", (int)StringDataManager.ActiveLanguages),
             new JProperty("DiaAmount", DiaAmount)
         );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        ExchangeDia2CoinData data = JsonConvert.DeserializeObject<ExchangeDia2CoinData>(json);

        if (callBack != null)
        {
            callBack(data);
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

/*
 * Fetches the player's card packs and passes them to the callback, together with their total.
 * CardPackData holds one pack: its name and description in plain, ID and CH variants, its price,
 * coin and VIP point rewards, its expiry and its IsUsed state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CardPackData
{
    public int productKey;
    public string specialOffer;
    public string productName;
    public string productNameID;
    public string productNameCH;
    public string productCode;
    public string description;
    public string descriptionID;
    public string descriptionCH;
    public string priceCurrency;
    public int priceSale;
    public int rewardCoinValue;
    public int rewardCoinBonus;
    public int rewardVipPoint;
    public string ExpiredDate;
    public long SecondsLeft;
    public int IsUsed;
}

public class GetUserCardPackData
{
    public int Total;
    public List<CardPackData> Data;
}

public class GetUserCardPack : ProtocolBase
{
    UnityAction<GetUserCardPackData> callback;

    public GetUserCardPack(UnityAction<GetUserCardPackData> cb)
    {
        SendObject = new JObject(
            new JProperty("Action", "GetUserCardPack"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("LoginOs", ServerManager.Instance.loginOS),
            new JProperty("CountryCode", GlobalVariables.countryCode)
        );

        callback = cb;
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<GetUserCardPackData>(json);

        // The callback is not cleared, so each response on this instance reaches it.
        if(callback != null)
        {
            callback(data);
        }
    }

    /// <summary>
    /// Errors are ignored without being logged.
    /// </summary>
    public override void OnError(string json)
    {

    }
}

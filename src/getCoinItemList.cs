/*
 * Requests the coin item list with the action "getCoinItemList", with a lower-case g unlike the
 * class name. It sends the token, the language as an integer and the login OS, and gives the
 * parsed items array to the callback.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetCoinItemListData
{
    public Item[] items;
    /// <summary>
    /// Each item pairs a reward (org and value) with a price whose org and sale are longs, unlike
    /// the float fields in PriceData. Tag, tier, special-offer text and leftSec are copied straight
    /// from the reply.
    /// </summary>
    public class Item
    {
        public Reward reward;
        public Price price;
        public string tagCode;
        public string tagRefText;
        public string productName;
        public string productCode;
        public int productKey;
        public int vipPoint;
        public string displayTier;
        public string specialOffer;
        public long leftSec;
        public class Reward
        {
            public long org;
            public long value;
        }
        public class Price
        {
            public string currency;
            public long org;
            public long sale;
        }
    }
    
}

public class GetCoinItemList : ProtocolBase
{
    public UnityAction<GetCoinItemListData> callBack;

    public GetCoinItemList(UnityAction<GetCoinItemListData> cb) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "getCoinItemList"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("Lang", (int)StringDataManager.ActiveLanguages),
            new JProperty("LoginOs", ServerManager.Instance.loginOS)
         );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);
        // The reply is logged and parsed whether or not a callback is set.
        GetCoinItemListData data = JsonConvert.DeserializeObject<GetCoinItemListData>(json);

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

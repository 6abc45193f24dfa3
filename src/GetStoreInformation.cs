/*
 * Fetches the store's product items, VIP progress, in-hand coins, coin shop state and ayam values.
 * The response is parsed into GetStoreInfoData and given once to the callback set at construction.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class GetStoreInfoData
{
    public Item[] items;
    public class Item
    {
        public Reward reward;
        public class Reward
        {
            public long org;
            public long value;
        }
        /// <summary>
        /// Price keeps the currency with an org and a sale amount, both as long.
        /// </summary>
        public Price price;
        public class Price
        {
            public string currency;
            public long org;
            public long sale;
        }
        public string tagCode;
        public string tagRefText;
        public string productName;
        public string productCode;
        public int productKey;
        public int vipPoint;
        public string displayTier;
        public string specialOffer;
        /// <summary>
        /// Remaining time of the item, as a long like the other leftSec fields.
        /// </summary>
        public long leftSec;
    }
    public Vip vip;
    public class Vip
    {
        public int grade;
        public string title;
        /// <summary>
        /// max and point are float here, while the matching VIP values in SpecialEventData.Vip.Info
        /// are long.
        /// </summary>
        public float max;
        public float point;
        public string message;
    }
    public long InHandMoney;
    public CoinShop coinShop;
    public Ayam ayam;
    public class Ayam
    {
        public string aevent;
        public string canReset;
        public string isFull;
        public long max;
        public long balance;
    }
    public class CoinShop
    {
        /// <summary>
        /// openYN is a text flag, not a bool, and openMessage goes with it.
        /// </summary>
        public string openYN;
        public string openMessage;
    }
}

public class GetStoreInformation : ProtocolBase
{
    public UnityAction<GetStoreInfoData> callBack;

    public GetStoreInformation(UnityAction<GetStoreInfoData> cb)
    {
        // Sends the language as the enum's number, together with the OS and the country.
        SendObject = new JObject(
            new JProperty("Action", "getStoreInformation"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("Lang", (int)StringDataManager.ActiveLanguages),
            new JProperty("LoginOs", ServerManager.Instance.loginOS),
            new JProperty("CountryCode", ServerManager.Instance.countryCode)
            );

        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);

        var data = JsonConvert.DeserializeObject<GetStoreInfoData>(json);

        if(callBack != null)
        {
            callBack(data);
            // The callback is cleared after one call, so any later response on this instance
            // notifies no one.
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

/*
 * Sends "getDiaItem" with the token, the language as an integer, the login OS and the country
 * code. The parsed GetDiaItemData, which holds a single item, is passed to the callback.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetDiaItemData
{
    /// <summary>
    /// Despite the plural name this holds one Item, so the reply's items value must be a JSON
    /// object; an array there makes JsonConvert throw.
    /// </summary>
    public Item items;
    public class Item
    {
        public string productName;
        public string productCode;
        public int productKey;
        public Reward reward;
        public Price price;
        /// <summary>
        /// This Reward has org and sale, whereas the coin item Reward has org and value.
        /// </summary>
        public class Reward
        {
            public long org;
            public long sale;
        }
        public class Price
        {
            public string currency;
            public long org;
            public long sale;
        }
    }
}

public class GetDiaItem : ProtocolBase
{
    public UnityAction<GetDiaItemData> callBack;

    public GetDiaItem(UnityAction<GetDiaItemData> cb) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "getDiaItem"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("Lang", (int)StringDataManager.ActiveLanguages),
            new JProperty("LoginOs", ServerManager.Instance.loginOS),
            new JProperty("CountryCode", ServerManager.Instance.countryCode)
         );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        // The reply is logged and parsed even when no callback is set.
        Debug.Log(json);
        GetDiaItemData data = JsonConvert.DeserializeObject<GetDiaItemData>(json);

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

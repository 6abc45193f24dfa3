/*
 * Requests "GetAyamBankStatus" with the token plus the country code and login OS held by
 * ServerManager. The parsed GetAyamBankStatusData goes to the callback once. The reply carries
 * grade, minimum and maximum, price and currency, store code, balance, product and event fields.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetAyamBankStatusData
{
    public int PlayerID;
    public int AyamGrade;
    public long Minimum;
    public long Maximum;
    public string PriceCurrency;
    public double Price;
    public string StoreCode;
    public long AyamBalance;
    public int EventStatus;
    public int EventBonusMultiplier;
    public int EventTimeleft;
    public int ProductKey;
    public string productName;
    public int CanReset;
    public int AfterBalance;
    public int AfterPrice;
}

public class GetAyamBankStatus : ProtocolBase
{
    /// <summary>
    /// This is public, so it can be set or cleared from outside before the reply arrives.
    /// </summary>
    public UnityAction<GetAyamBankStatusData> callBack;
    public GetAyamBankStatus(UnityAction<GetAyamBankStatusData> cb) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetAyamBankStatus"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("CountryCode", ServerManager.Instance.countryCode),
            new JProperty("LoginOs", ServerManager.Instance.loginOS)
        );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);

        GetAyamBankStatusData data = JsonConvert.DeserializeObject<GetAyamBankStatusData>(json);

        if(callBack != null)
        {
            callBack(data);
            // The callback is cleared after its first call. A second reply on the same instance is
            // still logged and parsed, but it reaches no one.
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

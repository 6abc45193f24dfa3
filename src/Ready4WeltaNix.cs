using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The plugin method to call and its five arguments for the prepared WeltaNix order.
/// </summary>
public class Ready4WeltaNixData
{
    public string methodName;
    public string paramValue;
    public string appParam;
    public string cpSEQ;
    public string appSEQ;
    public string country;
}

/// <summary>
/// Asks the server to prepare a WeltaNix payment of the product; the reply starts the payment
/// through WeltanixManager, whose plugin result then goes to RequestPaymentWeltaNix.
/// </summary>
public class Ready4WeltaNix : ProtocolBase
{
    public Ready4WeltaNix(string pg, string itemCode, PurchaseData purchase) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "Ready4WeltaNix"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("pg", pg),
            new JProperty("itemCode", itemCode),
            new JProperty("productKey", purchase.productKey.ToString()),
            new JProperty("promotionKey", purchase.promotionKey.ToString()),
            new JProperty("productCode", purchase.productCode)
         );
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<Ready4WeltaNixData>(json);
        WeltanixManager.Instance.PaymentWeltanix(data.methodName, data.paramValue, data.appParam, data.cpSEQ, data.appSEQ, data.country);
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

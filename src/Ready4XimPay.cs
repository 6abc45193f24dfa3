using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// What the payment library needs to start the XimPay payment of the prepared order.
/// </summary>
public class Ready4XimPayData
{
    public string itemId;
    public string partnerId;
    public string cbParam;
    public string secretKey;
}

/// <summary>
/// Asks the server to prepare an XimPay carrier payment of the product; the reply starts the
/// payment through XimPayManager.
/// </summary>
public class Ready4XimPay : ProtocolBase
{
    public Ready4XimPay(string opCode, string itemCode, PurchaseData purchase) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "Ready4XimPay"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("opCode", opCode),
            new JProperty("itemCode", itemCode),
            new JProperty("productKey", purchase.productKey.ToString()),
            new JProperty("promotionKey", purchase.promotionKey.ToString()),
            new JProperty("productCode", purchase.productCode)
         );
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<Ready4XimPayData>(json);
        XimPayManager.Instance.PaymentXimpay(data.itemId, data.partnerId, data.cbParam, data.secretKey);
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

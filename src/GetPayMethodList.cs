/*
 * Asks the server which payment methods exist for a product and promotion, then either starts the
 * normal store purchase or hands the options to a third-party list view. Ximpay, Weltanix and
 * Organic each describe one provider option with its price, item code and Sale info.
 * GetPayMethodListData groups these options, and PurchaseData carries the product through both
 * routes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Ximpay
{
    public string opCode;
    public string priceCurrency;
    public int priceSale;
    public string itemCode;

    public Sale sale;

    public string pgURL;
}

public class Weltanix
{
    public string pg;
    public string priceCurrency;
    public int priceSale;
    public string itemCode;

    public Sale sale;

    public string pgURL;
}

public class Organic
{
    public string store;
    public string priceCurrency;
    public int priceSale;
    public string itemCode;

    public Sale sale;
}

public class Sale
{
    public string status;
  
    public Reward reward;

    public class Reward
    {
        public string type;
        public int value;
    }
}

public class GetPayMethodListData
{
    public Organic organic;

    /// <summary>
    /// Both provider lists start empty, so the Count checks in OnResponse work when the response
    /// omits them.
    /// </summary>
    public List<Ximpay> ximpay = new List<Ximpay>();

    public List<Weltanix> weltanix = new List<Weltanix>();
}

public class PurchaseData
{
    public int promotionKey;
    public int productKey;
    public string productCode;
    public string productName;
}

public class GetPayMethodList : ProtocolBase
{
    /// <summary>
    /// Kept from the constructor for whichever branch OnResponse takes.
    /// </summary>
    PurchaseData purchase;
    ThirdPartyListView thirdPartyListView;

    public GetPayMethodList(PurchaseData purchase, ThirdPartyListView thirdPartyView)
    {
        this.purchase = purchase;

        // The product and promotion keys are sent as strings here, while GetPromotionInfo sends
        // its key as a number.
        SendObject = new JObject(
            new JProperty("Action", "getPayMethodList"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("productKey", purchase.productKey.ToString()),
            new JProperty("promotionKey", purchase.promotionKey.ToString()),
            new JProperty("countryCode", ServerManager.Instance.countryCode),
            new JProperty("loginOS", ServerManager.Instance.loginOS)
         );

        this.thirdPartyListView = thirdPartyView;
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<GetPayMethodListData>(json);
        // With no Weltanix and no Ximpay entries the organic route is taken, whatever organic
        // holds. For example, ximpay [] and weltanix [] pass the original PurchaseData to
        // BuyPurchase.
        if (data.weltanix.Count == 0 && data.ximpay.Count == 0)//in case of organic data
        {
			PurchaseManager.Instance.BuyPurchase(purchase);
        }
        else//in case of thired party data
        {
            // If either list has an entry, the view receives the full data together with the
            // purchase.
            thirdPartyListView.SetData(data,purchase);
        }

    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

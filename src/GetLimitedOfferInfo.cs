/*
 * Requests the current limited-time offer and either shows a short fade message when there is
 * none, or opens the offer popup with the details. GetLimitedOfferInfoData is the shape the whole
 * response JSON is read into. Its helper methods search the reward array, either for a value by
 * type or for the first entry that has a positive bonus.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GetLimitedOfferInfoData
{
    public int productKey;
    public string productCode;
    public string productTypeCode;
    public string tagCode;
    public string tagCodeText;
    public string tagRefText;
    public string title;
    public string productName;
    public string desc;
    public string imagePath;
    public string assetPath;
    public PriceData price;
    public long leftSec;
    public PromoReward[] reward;
    public Sale sale;

    public class Sale
    {
        public string status;
        public string store;

        public Reward reward;

        public class Reward
        {
            public string type;
            public long value;
        }
    }

    /// <summary>
    /// Returns the value of the first reward whose type equals the given text, or 0 when none
    /// matches. For example, with rewards [{type:"A",value:500},{type:"B",value:9}], "B" gives 9
    /// and "C" gives 0.
    /// </summary>
    public long GetRewardValue(string type)
    {
        long value = 0;
        foreach (var one in reward)
        {
            if (one.type == type)
            {
                value = one.value;
                break;
            }
        }

        return value;
    }
    /// <summary>
    /// Scans the rewards in order and returns the bonus of the first entry whose bonus is above
    /// zero, skipping entries with zero or a negative bonus; returns 0 if no entry has one.
    /// </summary>
    public int GetBonus()
    {
        int value = 0;
        foreach (var one in reward)
        {
            if (one.bonus>0)
            {
                value = one.bonus;
                break;
            }
        }

        return value;
    }
    /// <summary>
    /// Uses the same first-positive-bonus rule as GetBonus, so both methods describe the same
    /// reward entry; returns an empty string when no entry has a bonus.
    /// </summary>
    public string GetBonusType()
    {
        string value = string.Empty;
        foreach (var one in reward)
        {
            if (one.bonus > 0)
            {
                value = one.type;
                break;
            }
        }

        return value;
    }
}


public class GetLimitedOfferInfo : ProtocolBase
{
    public GetLimitedOfferInfo()
    {
        // The request carries the country and OS from ServerManager, plus the token saved in
        // PlayerPrefs under CapsaSaveData.
        SendObject = new JObject(
            new JProperty("Action", "getLimitedOfferInfo"),
            new JProperty("CountryCode", ServerManager.Instance.countryCode),
            new JProperty("LoginOs", ServerManager.Instance.loginOS),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );      
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);

        var root = JObject.Parse(json);

        // A productKey of -1 in the response means no offer is available, and the popup is not
        // opened.
        if ((int)root["productKey"] == -1)
        {

            // The message is picked by the active language: English for Languages.EN, and the
            // Indonesian text for every other language.
            string activeLimitedOffer = string.Empty;
            if (StringDataManager.ActiveLanguages == Languages.EN)
            { activeLimitedOffer = "There is no available limited offer now."; }
            else {
                activeLimitedOffer = "Saat ini tidak ada limited offer yang tersedia.";
            }
            PopupManager.Instance.ShowFadeMessagePopup(activeLimitedOffer, new Color(124f / 255f, 239f / 255f, 1f), 2f);
        }
        else
        {
            // Only when an offer exists is the same JSON read in full into GetLimitedOfferInfoData
            // and handed to the opened LimitedOfferPopup.
            var data = JsonConvert.DeserializeObject<GetLimitedOfferInfoData>(json);

            var popup = PopupManager.Instance.ShowPopup("LimitedOfferPopup") as LimitedOfferPopup;
            popup.SetData(data);
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

/*
 * Sends a promotion info request with language, OS, country and the promotion key. A successful
 * response is ignored, while an error makes SpecialEventController fetch the special event data
 * again.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GetPromotionInfo : ProtocolBase
{
	public GetPromotionInfo(int promotionKey, bool forPopup)
    {

        SendObject = new JObject(
            new JProperty("Action", "getPromotionInfo"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("Lang", (int)StringDataManager.ActiveLanguages),
            new JProperty("LoginOs", ServerManager.Instance.loginOS),
            new JProperty("CountryCode", ServerManager.Instance.countryCode),
            new JProperty("PromotionKey", promotionKey)
        );

    }

    public override void OnResponse(string json)
    {
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
        SpecialEventController.Instance.GetSpecialEventData();
    }
}

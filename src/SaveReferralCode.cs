/*
 * Sends the entered referral code with the saved token and passes the reply's resultMsg to the
 * callback once. Other reply fields are dropped by deserialization, and an error is only logged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class SaveReferralData
{
    public string resultMsg;
}

public class SaveReferralCode : ProtocolBase
{
    UnityAction<SaveReferralData> callBack;

    /// <summary>
    /// The code is sent as given, without any check here.
    /// </summary>
    public SaveReferralCode(UnityAction<SaveReferralData> cb, string code)
    {
        SendObject = new JObject(
           new JProperty("Action", "SaveReferralCode"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
           new JProperty("ReferralCode", code)
        );

        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<SaveReferralData>(json);
        if (callBack != null)
        {
            callBack(data);
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

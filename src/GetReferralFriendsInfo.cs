/*
 * Fetches referral details for the player and passes them to the callback: signup count, reward
 * coin, referral code, reward table and referral code reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class RewardTable
{
    public int cnt;
    public string title;
    public string rewardText;
}

public class GetReferralData
{
    public int signup;
    public long rewardCoin;
    public string referralCode;
    public List<RewardTable> rewardTable;
    public long referralCodeReward;
}

public class GetReferralFriendsInfo : ProtocolBase
{
    /// <summary>
    /// Set from the constructor; used only if it is not null when the response arrives.
    /// </summary>
    UnityAction<GetReferralData> callBack;
    UnityAction<string> errorCallBack;

    public GetReferralFriendsInfo(UnityAction<GetReferralData> cb)
    {
        SendObject = new JObject(
            new JProperty("Action", "GetReferralFriendsInfo"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("Lang", (int)StringDataManager.ActiveLanguages)
         );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        // The JSON is parsed only when a callback exists, so with a null callback the response is
        // dropped without being read.
        if (callBack != null)
        {
            var data = JsonConvert.DeserializeObject<GetReferralData>(json);
            callBack(data);
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }

}

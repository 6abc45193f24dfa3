/*
 * Requests "GetFreeCoinInfo" with the token and login OS, and gives the callback one
 * GetFreeCoinInfoData. That object groups ad video, daily mission, bankrupt helper and referral
 * reward data as nested classes that mirror the reply JSON.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Each nested class must keep the reply's field names, which Json.NET matches ignoring case. A
/// section missing from the reply leaves its field null, so unityAd, fbDailyMission and
/// bankruptHelper may each be null.
/// </summary>
public class GetFreeCoinInfoData
{
    public UnityAdData unityAd;
    public FBDailyMission fbDailyMission;
    public BankruptHelper bankruptHelper;
    public long referralCodeReward;
    public class UnityAdData
    {
        public int viewCount;
        public long maxReward;
        public bool display;
        public long leftSec;
    }
    public class FBDailyMission
    {
        public int max;
        public int invite;
        public long leftSec;
        public RewardInfo rewardInfo;
        public class RewardInfo
        {
            public int total;
            public int each;
        }
    }
    public class BankruptHelper
    {
        public bool status;
        public long leftSec;
        public RecoveryCoinData recoveryCoin;

        public class RecoveryCoinData
        {
            public int leftHelpCount;
            public long amount;
            public string vipBonusRate;
            public long vipBonus;
            public string vipGradeTitle;
            public long leagueBonus;
            public string leagueBonusRate;
        }
    }
}

public class GetFreeCoinInfo : ProtocolBase
{
    public UnityAction<GetFreeCoinInfoData> callBack;

    public GetFreeCoinInfo(UnityAction<GetFreeCoinInfoData> cb) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetFreeCoinInfo"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("LoginOs", ServerManager.Instance.loginOS)
        );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        // Parsing happens only while a callback is set. The callback is cleared after its call, so
        // later replies on this instance do nothing and are not even parsed.
        if (callBack != null)
        {
            GetFreeCoinInfoData data = JsonConvert.DeserializeObject<GetFreeCoinInfoData>(json);
            callBack(data);
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

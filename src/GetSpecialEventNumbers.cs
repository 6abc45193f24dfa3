/*
 * Fetches in one request many counters and states the client needs, and delivers them once to a
 * callback. SpecialEventData mirrors that response, mostly as nested classes: season, daily spin,
 * mission claims, free coin, counts of gifts, friend requests and messages, store flags,
 * bankruptcy, popup states, VIP, ayam and special event. Many yes/no values arrive as strings such
 * as has, status or available, while others are bool.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using static SpecialEventData;

public class SpecialEventData
{
	public Season season;
	public class Season
	{
		public string week;
        public string status;
        public string store;
        public long leftSec;
        public int userGrade;
    }
	public DailySpinData DailySpin;
	public class DailySpinData
	{
		public bool hasFreeSpin;
		public bool hasEvent;

    }
    /// <summary>
    /// mission is created up front, so IsMission can be read even when the response has no mission
    /// object.
    /// </summary>
    public MissionData mission = new MissionData();
    public class MissionData
    {
        public bool CanClaim1;
        public bool CanClaim2;
        public bool CanClaim3;

        /// <summary>
        /// True when any one of the three claim flags is set. For example, false, true, false gives
        /// true; only all three false gives false.
        /// </summary>
        public bool IsMission
        {
            get
            {
                if (CanClaim1||CanClaim2||CanClaim3)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
    public FreeCoinData Freecoin;
    public class FreeCoinData
    {
        /// <summary>
        /// isAvailable is text here, not a bool like the flags below.
        /// </summary>
        public string isAvailable;
        public long leftSec;
    }
    public int TotalGift;
	public int TotalFriendRequest;
	public int TotalNewMessage;
	public int ActiveCardPack;
	public bool DisplayCoupon;
    public bool StoreAllOpen;
    public bool ThirdPartyStoreOpen;
    public int TournamentEventStatus;
    public bool Bankrupt;
    /// <summary>
    /// An int, while the other remaining times in this class are long leftSec values.
    /// </summary>
    public int BankruptOfferTimeleft;
    public PopupData popup;
    /// <summary>
    /// Groups the popup-related states; most sections signal presence with a has, status or
    /// available string rather than a bool.
    /// </summary>
    public class PopupData
    {
        public Welcomeback welcomeback;
        public class Welcomeback
        {
            public string available;
            public long reward;
        }
        public string vip;
        public LevelUPInfo levelup;
        public class LevelUPInfo
        {
            public string status;
            public Info info;
            public class Info
            {
                public int level;
                public Reward reward;
                public class Reward
                {
                    public long value;
                    /// <summary>
                    /// vipBonus sits beside value as a separate amount, both long.
                    /// </summary>
                    public long vipBonus;
                }
            }
        }
        public Suggest suggest;
        public class Suggest
        {
            public string has;
            public string code;
            public string url;
        }
        public League league;
        public class League
        {
            public Promote promote;
            public class Promote
            {
                public string has;
                public int bonusRatio;
                public int grade;
                public int bonus;
                public int vipBous;
            }
            public SeasonResult seasonResult;
            public class SeasonResult
            {
                public string has;
                public string status;
                public int grade;
                public int changedGrade;
                public int rank;
                public long point;
            }
        }
    }
    public Vip vip;
    public class Vip
    {
        public Info info;
        public class Info
        {
            public int grade;
            public string title;
            public long max;
            public long point;
        }
        public PayBack payBack;
        public class PayBack
        {
            /// <summary>
            /// canTake is an int, while max and balance arrive as strings.
            /// </summary>
            public int canTake;
            public string max;
            public string balance;
            public long leftSec;
        }
    }
    public Ayam ayam;
    public class Ayam
    {
        public string aevent;
        public string canReset;
        public string isFull;
        public long max;
        public long balance;
    }
    public string inviteFriendEnable;
    /// <summary>
    /// special_event is created up front with leftSec set to -1, so a response without this section
    /// leaves a null has and a leftSec of -1.
    /// </summary>
    public SpecialEvent special_event = new SpecialEvent();
    public class SpecialEvent {
        public string has;
        public string name;
        public string icon;
        public string path;
        public long leftSec = -1;
    }
}
public class GetSpecialEventNumbers : ProtocolBase
{
    public UnityAction<SpecialEventData> callBack;
    public GetSpecialEventNumbers(UnityAction<SpecialEventData> cb)
	{
		SendObject = new JObject(
		new JProperty("Action", "GetSpecialEventNumbers"),
		new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
        new JProperty("LoginOs", ServerManager.Instance.loginOS)
        );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        // The data is parsed before the callback check, so parsing happens even when no callback
        // is set.
        var data = JsonConvert.DeserializeObject<SpecialEventData>(json);
        if(callBack != null)
        {
            callBack(data);
            // The callback is cleared after its first call, so a second response on this instance
            // is parsed but notifies no one.
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

/*
 * Sends "GetLeagueLounge" with only the token and delivers the parsed lounge to the callback. It
 * holds the current season, the player's own rank with its grade details, and a list of grades
 * with their titles and reward ratios.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetLeagueLoungeData
{
    public Season season;
    public MyRank myRank;
    /// <summary>
    /// This is null if the reply omits leagueInfos.
    /// </summary>
    public List<LeagueInfo> leagueInfos;

    public class Season
    {
        public string title;
        public string week;
        public string status;
        public long leftSec;
    }

    public class MyRank
    {
        public int rank;
        public int division;
        public long point;
        public Grade grade;
        public int playerID;

        /// <summary>
        /// Grade nests three division ranges (_1div to _3div, each with from and to) and a zone.
        /// These field names, underscores included, must match the reply keys for Json.NET to fill
        /// them.
        /// </summary>
        public class Grade
        {
            public int code;
            public string title;
            public int rewardRatio;
            public int totalPlayer;
            public Divsion _1div;
            public Divsion _2div;
            public Divsion _3div;
            public Zone zone;
            public class Divsion
            {
                public int from;
                public int to;
            }

            public class Zone
            {
                public string promoted;
                public long rp;
                public long gp;
                public long ep;
                public string displayType;
                public string mypos;
            }
        }
    }

    public class LeagueInfo
    {
        public int grade;
        public string gradeTitle;
        public int rewardRatio;
    }
}

public class GetLeagueLounge : ProtocolBase
{
    public UnityAction<GetLeagueLoungeData> callBack;
    public GetLeagueLounge(UnityAction<GetLeagueLoungeData> cb) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetLeagueLounge"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        // The reply is logged and parsed before the callback check. The callback is kept
        // afterwards, so a repeat reply on this instance would call it again.
        Debug.Log(json);
        GetLeagueLoungeData data = JsonConvert.DeserializeObject<GetLeagueLoungeData>(json);

        if (callBack != null)
        {
            callBack(data);
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

/*
 * Fetches the player's own league rank together with the ranking rows of their league, reads both
 * into GetMyLeagueRankListData and passes the result to the callback given at construction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;

public class GetMyLeagueRankListData
{
    /// <summary>
    /// The player's own rank, division, points and grade.
    /// </summary>
    public MyRank myRank;
    /// <summary>
    /// Ranking rows of the league, one MyLeague entry per player, each with its rank, id, nickname
    /// and points.
    /// </summary>
    public List<MyLeague> myLeague;

    public class MyRank
    {
        public int rank;
        public int division;
        public long point;

        public Grade grade;

        public class Grade {
            public int code;
            public string title;
        }

    }

    public class MyLeague
    {
        public int rank;
        public int playerID;
        public string nickName;
        public long point;
    }
}

public class GetMyLeagueRankList : ProtocolBase
{
    public UnityAction<GetMyLeagueRankListData> callBack;

    public GetMyLeagueRankList(UnityAction<GetMyLeagueRankListData> cb)
    {
        SendObject = new JObject(
           new JProperty("Action", "GetMyLeagueRankList"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);
        GetMyLeagueRankListData data = JsonConvert.DeserializeObject<GetMyLeagueRankListData>(json);
        // The response is logged and then parsed; it reaches the callback only when one was given.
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

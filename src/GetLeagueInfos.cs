/*
 * Sends "GetLeagueInfos" with the token and a list of player IDs. The parsed per-player info list
 * and the season are passed to the callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetLeagueInfosData
{
    public List<Info> info;
    public Season season;
    public class Info
    {
        public int rank;
        public int division;
        public long point;
        public Grade grade;
        public int playerID;
        public class Grade
        {
            public int code;
            public string title;
        }
    }
    public class Season
    {
        public string week;
        public string status;
        public long leftSec;
    }
}

public class GetLeagueInfos : ProtocolBase
{
    public UnityAction<GetLeagueInfosData> callBack;
    public GetLeagueInfos(UnityAction<GetLeagueInfosData> cb, List<int> ids) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetLeagueInfos"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("PlayerIDS", ids)
        );
        callBack = cb;
        // This sets the inherited skipError flag, which no other request in these files does.
        skipError = true;
    }

    public override void OnResponse(string json)
    {
        // The reply is parsed even when no callback is set.
        GetLeagueInfosData data = JsonConvert.DeserializeObject<GetLeagueInfosData>(json);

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

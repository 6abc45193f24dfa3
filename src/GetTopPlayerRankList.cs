/*
 * Fetches the top-player ranking for a given league grade and a number of weeks back. The callback
 * receives a list of rows, or null when the server returns an empty array.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;

public class GetTopPlayerRankListData
{
    public int rank;
    public int playerID;
    public string nickName;
    public long point;
}

public class GetTopPlayerRankList : ProtocolBase
{
    public UnityAction<List<GetTopPlayerRankListData>> callBack;
    
    public GetTopPlayerRankList(UnityAction<List<GetTopPlayerRankListData>> cb, int league, int week)
    {
        // The league argument is sent as Grade and the week argument as WeekAgo.
        SendObject = new JObject(
           new JProperty("Action", "GetTopPlayerRankList"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
           new JProperty("Grade", league),
           new JProperty("WeekAgo", week)
        );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);
        // Only the exact text [] counts as empty and gives null. A body such as "[ ]" with a space
        // still goes through parsing and yields an empty list.
        if (json != "[]")
        {
            List<GetTopPlayerRankListData> data = JsonConvert.DeserializeObject<List<GetTopPlayerRankListData>>(json);

            if (callBack != null)
            {
                callBack(data);
            }
        }
        else
        {
            if (callBack != null)
            {
                callBack(null);
            }
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}

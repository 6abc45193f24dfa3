/*
 * Fetches the player's league history and passes it to the callback given at construction. The
 * response is read into GetMyLeagueHistoryData, which holds the highest result and one Week entry
 * for each of the last four weeks.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class GetMyLeagueHistoryData
{
    public Week highest;
    public Week lastWeek;
    public Week twoWeeksAgo;
    public Week treeWeeksAgo;
    public Week fourWeeksAgo;

    public class Week {
        public int rank;
        public int grade;
        public int seq;
        public string status;
        public string seqText;
    }
}

public class GetMyLeagueHistory : ProtocolBase
{
    public UnityAction<GetMyLeagueHistoryData> callBack;
    
    public GetMyLeagueHistory(UnityAction<GetMyLeagueHistoryData> cb)
    {
        SendObject = new JObject(
           new JProperty("Action", "GetMyLeagueHistory"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );
        // The callback is kept and not cleared after use, so every response on this instance
        // reaches it.
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);

        GetMyLeagueHistoryData data = JsonConvert.DeserializeObject<GetMyLeagueHistoryData>(json);

        // With a null callback the parsed data is dropped after logging.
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

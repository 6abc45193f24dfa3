/*
 * Fetches the player's own league standing and passes it to a callback as GetMyLeagueInfoData. The
 * same type can also be built from a GetLeagueInfosData info and season pair, so other code can
 * use this shape without making this request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class GetMyLeagueInfoData
{
    public int rank;
    public int division;
    public long point;
    public Season season;
    /// <summary>
    /// grade is created up front so that it is not null when the response leaves the field out.
    /// </summary>
    public Grade grade = new Grade();

    public class Grade
    {
        public int code;
        public string title;
    }

    public class Season
    {
        public string week;
        public string status;
        public long leftSec;
    }

    /// <summary>
    /// Parameterless constructor, which Json.NET uses when deserializing the response.
    /// </summary>
    public GetMyLeagueInfoData() { }

    /// <summary>
    /// Copies each value into new Grade and Season objects, so later changes to this object's grade
    /// or season do not reach the source objects.
    /// </summary>
    public GetMyLeagueInfoData(GetLeagueInfosData.Info myInfo, GetLeagueInfosData.Season seasonData)
    {
        rank = myInfo.rank;
        division = myInfo.division;
        point = myInfo.point;
        grade = new Grade();
        grade.code = myInfo.grade.code;
        grade.title = myInfo.grade.title;

        season = new Season();
        season.leftSec = seasonData.leftSec;
        season.status = seasonData.status;
        season.week = seasonData.week;
    }
}

public class GetMyLeagueInfo : ProtocolBase
{
    public UnityAction<GetMyLeagueInfoData> callBack;

    public GetMyLeagueInfo(UnityAction<GetMyLeagueInfoData> cb)
    {
        SendObject = new JObject(
           new JProperty("Action", "GetMyLeagueInfo"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
        );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        // Unlike most sibling requests, the response is parsed without being logged first.
        GetMyLeagueInfoData data = JsonConvert.DeserializeObject<GetMyLeagueInfoData>(json);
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

/*
 * Requests "GetCSInfo" with the token. The parsed GetCSInfoData is handed to the callback; it is a
 * single csInfo block of website, email and Facebook entries.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetCSInfoData
{
    public CSInfo csInfo;
    public class CSInfo
    {
        public string Website;
        public string Website_ST;
        public string Email;
        public string Facebook;
        public string Facebook_ST;

    }
}
public class GetCSInfo : ProtocolBase
{
    public UnityAction<GetCSInfoData> callBack;

    public GetCSInfo(UnityAction<GetCSInfoData> cb) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetCSInfo"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
         );
        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);
        // The reply is logged and parsed even when no callback is set. A reply without csInfo
        // leaves that field null.
        GetCSInfoData data = JsonConvert.DeserializeObject<GetCSInfoData>(json);

        if (callBack != null)
        {
            callBack(data);
        }
    }

    public override void OnError(string json)
    {
        // Errors are only logged.
        Debug.Log(json);
    }

}

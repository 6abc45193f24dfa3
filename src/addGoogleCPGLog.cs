/*
 * Sends "addGoogleCPGLog" with the device ID and the referrer held by ReferrerReceiver, with no
 * token and using lower-case keys. Reply and errors are ignored, and constructing it writes
 * "addGoogleCPGLog" to the log.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;

public class addGoogleCPGLog : ProtocolBase
{    
    public addGoogleCPGLog() : base()
    {
        SendObject = new Newtonsoft.Json.Linq.JObject(
            new Newtonsoft.Json.Linq.JProperty("Action", "addGoogleCPGLog"),
            new Newtonsoft.Json.Linq.JProperty("deviceID", SystemInfo.deviceUniqueIdentifier),
            new Newtonsoft.Json.Linq.JProperty("referer", ReferrerReceiver.Instance.referrer)
        );

        Debug.Log("addGoogleCPGLog");
    }

    public override void OnResponse(string json)
    {
    }

    public override void OnError(string json)
    {
    }
}

/*
 * Sends "GetFacebookInvite" with the token. Replies and errors are only written to the log, so
 * nothing here acts on the result.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetFacebookInvite : ProtocolBase
{
    public GetFacebookInvite() : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetFacebookInvite"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
         );
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }

}

/*
 * Sends "GetVersion" to the URL it sets from ServerManager.versionCheckUrl. It carries the app
 * version, platform and internal code but no token. The raw reply goes to
 * ServerEvents.GetVersionAction when that has a subscriber.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetVersion : ProtocolBase
{
    public GetVersion() : base()
    {
        url = ServerManager.Instance.versionCheckUrl;

        Debug.Log(url);

        SendObject = new JObject(
            new JProperty("Action", "GetVersion"),
            new JProperty("ClientVersion", Application.version),
            new JProperty("Platform", ServerManager.Instance.loginOS),
            new JProperty("InternalCode", ServerManager.Instance.gameInternalCode)
        );
    }

    public override void OnResponse(string json)
    {
        if (ServerEvents.GetVersionAction != null)
        {
            ServerEvents.GetVersionAction(json);
        }

    }

    public override void OnError(string message)
    {
        // Errors are only logged.
        Debug.Log("OnError: " + message);
    }
}

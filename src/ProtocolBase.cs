using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// Base of every web-API request. ServerManager.SendProtocol posts SendObject to url (the game
/// data URL when url is empty) and hands the decrypted reply to OnResponse, or to OnError when
/// the reply carries an ErrorCode; unless skipError is set, the error then also goes to
/// ServerManager's error handling.
/// </summary>
public class ProtocolBase
{
    public string url;
    public JObject SendObject;
    public bool skipError;

    public ProtocolBase()
    {
    }

    public virtual void OnResponse(string json)
    {
        Debug.Log(json);
    }

    public virtual void OnError(string json)
    {
        Debug.Log(json);
    }
}

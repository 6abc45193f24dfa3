/*
 * Sends an "ActivateCardPack" action with the saved token and the given product key. The JSON
 * reply is read into ActivateCardPackData and handed to the callback given at construction.
 * OnError is empty, so on a failure the callback is never called and nothing is logged.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ActivateCardPack : ProtocolBase
{
    UnityAction<ActivateCardPackData> callback;

    public ActivateCardPack(UnityAction<ActivateCardPackData> cb, int ProductKey) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "ActivateCardPack"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("ProductKey", ProductKey)
            );

        callback = cb;
    }

    public override void OnResponse(string json)
    {
        ActivateCardPackData data = JsonConvert.DeserializeObject<ActivateCardPackData>(json);

        if (callback != null)
        {
            callback(data);
        }
    }

    public override void OnError(string json)
    {
    }
}

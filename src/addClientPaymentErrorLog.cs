/*
 * Sends a payment error text as "addClientPaymentErrorLog" together with the token, and ignores
 * both the reply and any error. The JObject types are fully qualified because Newtonsoft.Json.Linq
 * is not imported here.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;

public class addClientPaymentErrorLog : ProtocolBase
{    
    public addClientPaymentErrorLog(string errorLog) : base()
    {
        SendObject = new Newtonsoft.Json.Linq.JObject(
            new Newtonsoft.Json.Linq.JProperty("Action", "addClientPaymentErrorLog"),
            new Newtonsoft.Json.Linq.JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new Newtonsoft.Json.Linq.JProperty("errorLog", errorLog)
        );
    }

    public override void OnResponse(string json)
    {
    }

    public override void OnError(string json)
    {
    }
}

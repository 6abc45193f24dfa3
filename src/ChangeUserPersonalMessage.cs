/*
 * Works like the nickname change: it sends "ChangeUserPersonalMessage" with the saved token, the
 * device ID and the new message text. Reply and error handling are left to ProtocolBase.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ChangeUserPersonalMessage : ProtocolBase
{
    public ChangeUserPersonalMessage(string newPersonalMessage) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "ChangeUserPersonalMessage"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("DeviceID", SystemInfo.deviceUniqueIdentifier),
            new JProperty("NewPersonalMessage", newPersonalMessage)
        );
    }
}

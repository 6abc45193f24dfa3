/*
 * Sends "ChangeUserNickname" with the saved token, the device ID and the new nickname. It
 * overrides nothing, so ProtocolBase's own handlers deal with replies and errors.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ChangeUserNickname : ProtocolBase
{
    public ChangeUserNickname(string newNickname) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "ChangeUserNickname"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("DeviceID", SystemInfo.deviceUniqueIdentifier),
            new JProperty("NewNickname", newNickname)
        );
    }
}

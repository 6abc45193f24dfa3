/*
 * Sends "RegisterUser" to the auth server with LoginType "Guest", the login OS, push keys, device
 * ID, internal code and a fixed Male gender. The reply is recorded as the login info.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class RegisterUser : ProtocolBase
{
    public RegisterUser() : base()
    {
        url = ServerManager.Instance.authServerUrl;
        
        SendObject = new JObject(
            new JProperty("Action", "RegisterUser"),
            new JProperty("LoginType", "Guest"),
            new JProperty("LoginOs", ServerManager.Instance.loginOS),
            new JProperty("GcmKey", ServerManager.Instance.gcmKey),
            new JProperty("ApnsKey", ServerManager.Instance.apnsKey), 
            new JProperty("UserGender", GenderType.Male),
            new JProperty("DeviceID", SystemInfo.deviceUniqueIdentifier),
            new JProperty("InternalCode", ServerManager.Instance.gameInternalCode),
            new JProperty("FcmKey", ServerManager.Instance._FCMKey)
        );
    }

    public override void OnResponse(string json)
    {
        // The account type is marked 0 before the scene check. Only in "LoadingScene" does
        // SetLoginInfo run and RegisterUserAction fire, and unlike the two login requests this one
        // never calls ServerLoginAction.
        PlayerPrefs.SetInt("AccountType",0);
        PlayerPrefs.Save();

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoadingScene")
        {
            ServerManager.Instance.SetLoginInfo(json);
            if (ServerEvents.RegisterUserAction != null)
            {
                ServerEvents.RegisterUserAction(json);
            }
        }
    }

    public override void OnError(string json)
    {
    }
}

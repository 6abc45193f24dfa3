/*
 * Sends "LoginUserWithAuthToken" to the auth server URL with the saved token, device ID, internal
 * code and FCM key. The reply is fed to the login listeners.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class LoginUserWithAuthToken : ProtocolBase
{
    public LoginUserWithAuthToken() : base()
    {
        url = ServerManager.Instance.authServerUrl;

        SendObject = new JObject(
            new JProperty("Action", "LoginUserWithAuthToken"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("DeviceID", SystemInfo.deviceUniqueIdentifier),
            new JProperty("InternalCode", ServerManager.Instance.gameInternalCode),
            new JProperty("FcmKey", ServerManager.Instance._FCMKey)
        );
    }

    public override void OnResponse(string json)
    {
        // The reply is used only while the active Unity scene is named "LoadingScene" and is
        // dropped elsewhere. In that scene SetLoginInfo runs before either listener, then the
        // auth-token event and the shared ServerLoginAction each receive the raw json.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoadingScene")
        {
            ServerManager.Instance.SetLoginInfo(json);
            if (ServerEvents.LoginUserWithAuthTokenAction != null)
            {
                ServerEvents.LoginUserWithAuthTokenAction(json);
            }
            if (ServerManager.Instance.ServerLoginAction != null)
            {
                ServerManager.Instance.ServerLoginAction(json);
            }
        }
    }

    public override void OnError(string json)
    {
    }
}

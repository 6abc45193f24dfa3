/*
 * Sends "LoginUserWithFacebook" to the auth server, built from the Facebook profile, both Facebook
 * tokens, device and push keys, and the saved guest token. On a reply it records the account type
 * and, while in the loading scene, stores the login info and notifies the login listeners.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class LoginUserWithFacebook : ProtocolBase
{
    public LoginUserWithFacebook(FacebookUserInfo info) : base()
    {
        url = ServerManager.Instance.authServerUrl;

        // FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
        // ignored) always finds a GenderType name.
        GenderType userGender = (GenderType)Enum.Parse(typeof(GenderType), info.gender, true);
        // Other is replaced by Male before sending.
        if(userGender == GenderType.Other)
        {
            userGender = GenderType.Male;
        }

        // This needs a current Facebook session, because CurrentAccessToken is read directly. The
        // business token is read the same way from FacebookManager's cached profile.
        string clientToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        string businessToken = FacebookManager.instance.myFacebookInfo.token_for_business;

        // GuestToken reuses the value stored under CapsaSaveData, which other requests send as
        // Token. The explicit empty default covers a device with nothing saved.
        SendObject = new JObject(
            new JProperty("Action", "LoginUserWithFacebook"),
            new JProperty("FacebookID", info.id),
            new JProperty("FacebookClientToken", clientToken),
            new JProperty("FacebookBusinessToken", businessToken),
            new JProperty("UserGender", userGender),
            new JProperty("FirstName", info.first_name),
            new JProperty("LastName", info.last_name),
            new JProperty("DeviceID", SystemInfo.deviceUniqueIdentifier),
            new JProperty("LoginOs", ServerManager.Instance.loginOS),
            new JProperty("GcmKey", ServerManager.Instance.gcmKey),
            new JProperty("ApnsKey", ServerManager.Instance.apnsKey),
            new JProperty("GuestToken", PlayerPrefs.GetString("CapsaSaveData", string.Empty)),
            new JProperty("AccountEmail", info.email),
            new JProperty("InternalCode", ServerManager.Instance.gameInternalCode),
            new JProperty("FcmKey", ServerManager.Instance._FCMKey)
        );

        Debug.Log("LoginUserWithFacebook : " + info.id);
    }

    public override void OnResponse(string json)
    {
        // AccountType is set to 1 and saved before the scene check, so it is recorded even when
        // the rest of the reply is ignored. RegisterUser writes 0 the same way.
        PlayerPrefs.SetInt("AccountType", 1);
        PlayerPrefs.Save();

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoadingScene")
        {
            ServerManager.Instance.SetLoginInfo(json);
            if (ServerEvents.LoginUserWithFacebookAction != null)
            {
                ServerEvents.LoginUserWithFacebookAction(json);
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

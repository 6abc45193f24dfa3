/*
 * Requests "GetFacebookFriendsInfo" with the token, the active language and NeedInviteList set to
 * "Y". The raw reply json is passed on unparsed to whichever screen shows the friend data.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetFacebookFriendsInfo : ProtocolBase
{
    public GetFacebookFriendsInfo() : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetFacebookFriendsInfo"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("Lang", (int)StringDataManager.ActiveLanguages),
            new JProperty("NeedInviteList", "Y")
         );
    }

    public override void OnResponse(string json)
    {
        Debug.Log(SceneManager.CurrentScene is FriendsScene);

        // The friends scene takes priority. Only when it is not current does the invite popup get
        // the reply, and only if that popup is showing; otherwise the reply is dropped.
        if (SceneManager.CurrentScene is FriendsScene)
        {
            FriendsScene.Instance.OnGetInviteInfo(json);
        }
        else
        {
            Debug.Log(PopupManager.Instance.IsShowPopups("FaceBookInvitePopup"));
            if (PopupManager.Instance.IsShowPopups("FaceBookInvitePopup"))
            {
                FacebookInvitePopup popup = PopupManager.Instance.GetPopup("FaceBookInvitePopup") as FacebookInvitePopup;
                popup.OnGetFacebookFriendsInfo(json);
            }
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }

}

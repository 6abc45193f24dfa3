/*
 * Sends the request ID and recipient IDs with the saved token. Success and failure are both routed
 * to whichever screen is showing. FriendsScene is checked first, so the popup is not told while
 * that scene is current. When neither the scene nor the popup is showing, the reply is dropped
 * after logging.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Reports a Facebook app request that sent mysterious boxes. The reply goes to the friends
/// window while FriendsScene is current, otherwise to the SendMysteriousBoxPopup if it is shown.
/// </summary>
public class SendMysteriousBox : ProtocolBase
{
    public SendMysteriousBox(string requestId, string[] ids) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "SendMysteriousBox"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("RequestID", requestId),
            new JProperty("ToIDs", new JArray(ids))
         );
    }

    public override void OnResponse(string json)
    {
        if (SceneManager.CurrentScene is FriendsScene)
        {
            FriendsScene.Instance.friendsWindow.OnSendNowSuccess(json);
        }
        else if (PopupManager.Instance.IsShowPopups("SendMysteriousBoxPopup"))
        {
            SendMysteriousBoxPopup popup = PopupManager.Instance.GetPopup("SendMysteriousBoxPopup") as SendMysteriousBoxPopup;
            popup.OnSendNowSuccess(json);
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
        ErrorReport report = JsonConvert.DeserializeObject<ErrorReport>(json);
        // ErrorMessage is indexed by the active language's enum value, so the error report carries
        // one message per language in that enum's order.
        string message = report.ErrorMessage[(int)StringDataManager.ActiveLanguages];
        if (SceneManager.CurrentScene is FriendsScene)
        {
            FriendsScene.Instance.friendsWindow.OnSendNowFail(message);
        }
        else if (PopupManager.Instance.IsShowPopups("SendMysteriousBoxPopup"))
        {
            SendMysteriousBoxPopup popup = PopupManager.Instance.GetPopup("SendMysteriousBoxPopup") as SendMysteriousBoxPopup;
            popup.OnSendNowFail(message);
        }
    }
}

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Message holds one text per language in the order of Languages; InvitedCnt is today's invite
/// count after this request.
/// </summary>
public class InviteFacebookFriendsData
{
    public string[] Message;
    public int InvitedCnt;
}

/// <summary>
/// Reports the friends invited through a Facebook app request. The reply goes to the
/// NewFaceBookInvitePopup if it is shown.
/// </summary>
public class InviteFacebookFriends_v15 : ProtocolBase
{
    public InviteFacebookFriends_v15(string requestId, string[] ids) : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "InviteFacebookFriends_v15"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("RequestID", requestId),
            new JProperty("ToIDs", new JArray(ids))
         );
    }

    public override void OnResponse(string json)
    {
        NewFaceBookInvitePopup popup = PopupManager.Instance.GetPopup("NewFaceBookInvitePopup", false) as NewFaceBookInvitePopup;
        if (popup != null)
        {
            popup.OnInviteSeccess(JsonConvert.DeserializeObject<InviteFacebookFriendsData>(json));
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
        NewFaceBookInvitePopup popup = PopupManager.Instance.GetPopup("NewFaceBookInvitePopup", false) as NewFaceBookInvitePopup;
        if (popup != null)
        {
            ErrorReport report = JsonConvert.DeserializeObject<ErrorReport>(json);
            InviteFacebookFriendsData data = new InviteFacebookFriendsData();
            data.Message = report.ErrorMessage.ToArray();
            popup.OnInviteFail(data);
        }
    }
}

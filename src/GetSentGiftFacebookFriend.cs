/*
 * Requests the Facebook ids the player has already sent gifts to, and routes the raw response to
 * SendMysteriousBoxPopup when that popup is showing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GetSentGiftData
{
    /// <summary>
    /// fbids starts as an empty list, so it is not null when the response omits it.
    /// </summary>
    public List<string> fbids = new List<string>();
}

public class GetSentGiftFacebookFriend : ProtocolBase
{
    public GetSentGiftFacebookFriend()
    {
        SendObject = new JObject(
          new JProperty("Action", "GetSentGiftFacebookFriend"),
          new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
          );
    }

    public override void OnResponse(string json)
    {
		Debug.Log(json);
		// On the friends scene nothing is done; the popup check runs only on other scenes.
		if(SceneManager.CurrentScene as FriendsScene)
        {
			
        }
        else if (PopupManager.Instance.IsShowPopups("SendMysteriousBoxPopup"))
        {
            var view = PopupManager.Instance.GetPopup("SendMysteriousBoxPopup") as SendMysteriousBoxPopup;

            // The popup receives the raw JSON string, not a GetSentGiftData object.
            view.OnGetSentGiftFacebookFriend(json);
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
       
    }
}

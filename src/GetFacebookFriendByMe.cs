/*
 * Sends "GetFacebookFriendByMe" with the token. When the friends scene is current, the returned
 * fbids list is passed to that scene's friends window.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class FacebookIdList
{
    /// <summary>
    /// This starts empty, so a reply without fbids still yields a list.
    /// </summary>
    public List<string> fbids = new List<string>();
}

public class GetFacebookFriendByMe : ProtocolBase
{
    public GetFacebookFriendByMe() : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetFacebookFriendByMe"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
         );
    }

    public override void OnResponse(string json)
    {
        Debug.Log("GetFacebookFriendByMe: " + json);
        // SceneManager here is the game's own class. The as-cast gives null in any other scene,
        // and then the reply is only logged.
        if (SceneManager.CurrentScene as FriendsScene)
        {
            FacebookIdList data = JsonConvert.DeserializeObject<FacebookIdList>(json);
            FriendsScene.Instance.friendsWindow.OnGetFacebookFriendByMe(data.fbids);
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }

}

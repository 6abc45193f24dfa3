/*
 * Sends "GetFacebookFriendSavingReward" with the token. When the friends scene is current, it
 * parses RewardValue from the reply and passes it to the invite window.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GetSavingRewardData
{
    /// <summary>
    /// This is read as an int here, while CalimReferralData holds its RewardValue as a long.
    /// </summary>
    public int RewardValue;
}
public class GetFacebookFriendSavingReward : ProtocolBase
{
    public GetFacebookFriendSavingReward() : base()
    {
        SendObject = new JObject(
            new JProperty("Action", "GetFacebookFriendSavingReward"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
         );
    }

    public override void OnResponse(string json)
    {
        // In any other scene the reply is dropped without parsing, and errors are only logged.
        if (SceneManager.CurrentScene as FriendsScene)
        {
            GetSavingRewardData data = JsonConvert.DeserializeObject<GetSavingRewardData>(json);
            FriendsScene.Instance.inviteWindow.OnGetFacebookFriendSavingReward(data.RewardValue);
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }

}

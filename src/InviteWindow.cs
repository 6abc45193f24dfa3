using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// FriendsScene's Facebook-invite tab: today's invite mission (invited / max, the reward for each
/// invite and in total) and the coins saved from friends who joined.
/// </summary>
public class InviteWindow : MonoBehaviour
{
	public Text titleText;
	public Text contentText;
	public Text progressText;
	public Text savingRewardText;

	/// <summary>
	/// json is the GetFacebookFriendsInfo reply, which carries the invite mission (total, each,
	/// max, invite).
	/// </summary>
	public void Show(string json)
	{
		gameObject.SetActive(true);
		SetDailyMissionInfo(JsonConvert.DeserializeObject<NewFaceBookInviteData>(json));
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetDailyMissionInfo(NewFaceBookInviteData data)
	{
		titleText.text = string.Format(StringDataManager.GetString("POPUPS", "NEW_INVITE_FB_FRIENDS_TITLE"), CapsaUtilities.ConvertDisplayNumber(data.total));
		contentText.text = string.Format(StringDataManager.GetString("POPUPS", "NEW_INVITE_FB_FRIENDS_CONTENT"), CapsaUtilities.ConvertDisplayNumber(data.each), CapsaUtilities.ConvertDisplayNumber(data.max));
		progressText.text = data.invite + "/" + data.max;
	}

	public void OnGetFacebookFriendSavingReward(int reward)
	{
		savingRewardText.text = CapsaUtilities.ConvertDisplayNumberForComma(reward);
	}
}

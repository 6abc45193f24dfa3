using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-room hot time banner: shown while the lobby server reports a hot time event, with the
/// player's games counted toward the event's reward.
/// </summary>
public class HotTimeEventView : MonoBehaviour
{
	public GameObject banner;
	public Text playCountText;

	/// <summary>
	/// Asks the lobby server whether a hot time event is on; the answer shows or hides the banner.
	/// </summary>
	public void CheckHotTime()
	{
		ServerManager.Instance.OnHotTimeEventData = OnGetHotTimeEvent;
		ServerManager.Instance.MasterServer.Send(new Sfs2X.Requests.ExtensionRequest("getHotTime", new Sfs2X.Entities.Data.SFSObject()));
	}

	void OnGetHotTimeEvent(HotTimeEventData data)
	{
		banner.SetActive(data.isHotTime);
		if (data.isHotTime)
		{
			SetPlayCount(data.current, data.rewardTime);
		}
	}

	public void SetPlayCount(int current, int target)
	{
		playCountText.text = current + "/" + target;
	}
}

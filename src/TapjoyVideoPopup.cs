/*
 * Plays a rewarded Unity Ads video and credits coins for it. Show resets the popup, asks the
 * server for the reward amount and starts StartUnityAds, and the two run side by side.
 * OnGetAdVideoReward stores the amount and its label, and HandleShowResult calls SetVideoEnd to
 * add it to the local balance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class TapjoyVideoPopup : Popup 
{
	public Text _contentText;
	public Text _receiveText;
	public Text _coinText;

	public GameObject _LoadingImage;

	//free coin img
	public long _money;
	public Image _freecoinImage;
	public Sprite _sprVideoCoinImg;
	public Sprite _sprVideoCoinImg_cn;

	public string gameId = "YOUR_UNITY_ADS_GAME_ID";
	public bool enableTestMode = true;

	public override void Show() {
		base.Show();

		RectTransform rectTransform = GetComponent<RectTransform>();
		// Zero offsets make the popup's edges match its anchors.
		rectTransform.offsetMin = new Vector2(0,0);
		rectTransform.offsetMax = new Vector2(0,0);

		_LoadingImage.SetActive(true);
		_contentText.enabled = true;
		_receiveText.gameObject.SetActive(false);
		_contentText.text = StringDataManager.GetString(StringDataManager.Category.STORE, "STORE_VIDEO_START");
		if(StringDataManager.ActiveLanguages == Languages.CN) {
			_freecoinImage.sprite = _sprVideoCoinImg_cn;
		}
		else {
			_freecoinImage.sprite = _sprVideoCoinImg;
		}

		// The reward request and the ad start together; SetVideoEnd credits whatever _money holds,
		// so the server reply has to arrive before the video ends.
		ServerManager.Instance.SendProtocol(new GetAdVideoReward(OnGetAdVideoReward));
		StartCoroutine (StartUnityAds());
	}

	public void OnGetAdVideoReward(GetAdVideoRewardData data) {
		_coinText.text = string.Format(StringDataManager.GetString(StringDataManager.Category.STORE, "STORE_VIDEO_END_COIN"), CapsaUtilities.ConvertDisplayNumberForComma(data.reward));
		_money = data.reward;
	}

	public void SetVideoEnd() {
		_LoadingImage.SetActive(false);
		_receiveText.gameObject.SetActive(true);
		_contentText.enabled = false;
		_receiveText.text = StringDataManager.GetString(StringDataManager.Category.STORE, "STORE_VIDEO_END");


		Debug.Log("InHandMoney : " + ServerManager.Instance.PlayerData.InHandMoney);
		Debug.Log("_money : " + _money);
		// Only the local balance is raised here; OnCloseClick asks the server for user data later.
		ServerManager.Instance.PlayerData.InHandMoney += _money;
		Debug.Log("InHandMoney : " + ServerManager.Instance.PlayerData.InHandMoney);

		// An open free-coins popup is told to refresh its info.
		if(PopupManager.Instance.IsShowPopups("FreeCoinsPopup")) {
			FreeCoinsPopup popup = PopupManager.Instance.GetPopup("FreeCoinsPopup") as FreeCoinsPopup;
			popup.GetFreeCoinInfo ();
		}
		// Sends a custom analytics event with the coin amount and "video" as the source.
		string[] str = { _money.ToString(), "video", "video" };
		com.vitiglobal.cashtree.sdk.Cashtree.TrackEventCustom("GotFreeCoin", str);
	}

	public void OnCloseClick() {
		// In the main menu the coin label is set at once from the local balance, which SetVideoEnd
		// already raised.
		if (SceneManager.CurrentScene as MainMenuScene) {
			//update BalanceCoin
			ServerManager.Instance.GetUserData ();
			MainMenuScene mainScene = SceneManager.CurrentScene as MainMenuScene;
			mainScene.PlayerProfile.InHandMoney.text = CapsaUtilities.ConvertDisplayNumberForComma (ServerManager.Instance.PlayerData.InHandMoney);
		}
		StopCoroutine (StartUnityAds());
		Hide();
	}

	public IEnumerator StartUnityAds() {
		Debug.Log ("StartUnityAds");
		Debug.Log("Advertisement.isInitialized : " + Advertisement.isInitialized);
		Debug.Log("rewardedVideo : " + Advertisement.IsReady("rewardedVideo"));
		// Polls every 0.5 seconds until the ad system is ready and the "rewardedVideo" placement
		// has an ad.
		while (!Advertisement.isInitialized || !Advertisement.IsReady("rewardedVideo")) {
			Debug.Log ("Loading...");
			yield return new WaitForSeconds (0.5f);
		}
		Debug.Log ("Loading finished");
		if (Advertisement.IsReady("rewardedVideo")) {
			Debug.Log ("rewardedVideo ready");
			// The player ID is passed as the gamer ID, and the result goes to HandleShowResult.
			var options = new ShowOptions { gamerSid = ServerManager.Instance.PlayerData.PlayerID.ToString(), resultCallback = HandleShowResult };
			Advertisement.Show ("rewardedVideo", options);
		}
		Debug.Log ("show finished");
	}
	void HandleShowResult (ShowResult result){
		Debug.Log ("HandleShowResult : " + result);
		// Both a finished and a skipped video reach SetVideoEnd; only a failed one shows "try
		// later".
		if(result != ShowResult.Failed)
		{
			SetVideoEnd ();
		}
		else
			PopupManager.Instance.ShowNotificationPopup (StringDataManager.GetString(StringDataManager.Category.STORE, "STORE_TRY_LATER"));
	}

}

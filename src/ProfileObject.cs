/*
 * Shows the player's money, photo, level badge and league frame on a profile widget, reading the
 * data from ServerManager.Instance. Start shows the default male picture first, then fills in the
 * data if it has already arrived. OnGetUserData refreshes on later updates and unsubscribes itself
 * once the widget is gone. SetLeagueData is called separately with league info.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileObject : MonoBehaviour {
	public Text InHandMoney;
	public RawImage Photo;
	public Text PlayerLevel;
	public Image PlayerLevelImage;
	public Image frame;
	public Image rankBG;
	public Text rankText;

	// Use this for initialization
	void Start () {
		Photo.texture = SpriteResourceManager.Instance.profileManImage;
		// set data
		if (ServerManager.Instance.PlayerData != null) {
			UpdateUserProfile ();
		} else {
			InHandMoney.text = string.Empty;
		}
	}

	public void OnGetUserData() {
		// Unity's overloaded == makes a destroyed component compare equal to null, which is how
		// this handler detects a dead widget.
		if (this != null && gameObject != null) {
			UpdateUserProfile ();
		} else {
			ServerManager.Instance.OnGetUserData -= OnGetUserData;
		}
	}

	public void UpdateUserProfile() {
		UserProfileData data = ServerManager.Instance.PlayerData;
		// money
		if (InHandMoney != null) InHandMoney.text = CapsaUtilities.ConvertDisplayNumberForComma (data.InHandMoney);
		// photo
		if (ServerManager.Instance.PlayerPhoto != null) {
			Texture2D playerPhoto = ServerManager.Instance.PlayerPhoto;
			Photo.texture = playerPhoto;
		} else {
			Texture2D playerPhoto = null;
			if (data.Gender == GenderType.Male) {
				playerPhoto = SpriteResourceManager.Instance.profileManImage;
			} else {
				playerPhoto = SpriteResourceManager.Instance.profileWomanImage;
			}
			Photo.texture = playerPhoto;
		}
		// Level and Level Image
		int level = CapsaUtilities.GetLevel(data.PlayerEXP);
		// At level 100 and above the level text is blanked, and only the badge image shows.
		if (level >= 100) {
			PlayerLevel.text = "";
		} else {
			PlayerLevel.text = string.Format("Lv.{0}", level);
		}
		PlayerLevelImage.sprite = SpriteResourceManager.Instance.LevelBGResList[CapsaUtilities.GetLevelTextureID(level)];
		if (SceneManager.CurrentScene != null && SceneManager.CurrentScene.GetType() == typeof(MainMenuScene)) {
			(SceneManager.CurrentScene as MainMenuScene).CheckGuestStatus ();
		}
	}

	public void SetLeagueData(GetMyLeagueInfoData data) {
		// Grade code 0 hides the frame and leaves the rank badge as it was.
		if (data.grade.code == 0) {
			frame.gameObject.SetActive (false);
		} else {
			frame.gameObject.SetActive (true);
			int frameIndex = CapsaUtilities.GetLeagueFrameIndex (data.grade.code, data.division);
			frame.sprite = SpriteResourceManager.Instance.leagueFrameList [frameIndex];
			// The rank badge shows only for ranks 1 through 999. Its background index is the grade
			// code divided by ten, minus one, so code 20 uses entry 1.
			if (data.rank > 0 && data.rank < 1000) {
				rankBG.gameObject.SetActive (true);
				rankText.text = data.rank.ToString ();
				rankBG.sprite = SpriteResourceManager.Instance.leagueRankBGList [data.grade.code / 10 - 1];
			} else {
				rankBG.gameObject.SetActive (false);
			}
		}
	}

	public void OnClick() {
		SoundManager.instance.PlayButtonSound ();
		SceneManager.LoadScene ("ProfileScene");
	}
}

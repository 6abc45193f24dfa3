/*
 * Represents one invitable player card: Initialize fills its name, level badge, gender placeholder
 * photo and league frame, then starts downloading the real photo.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class ProfileInviteObject : MonoBehaviour {

	public Text Nickname;
	public Text Level;
	public RawImage Photo;

	public CanvasGroup Group;

	public Image LevelBG;
	public Image frame;

	public int PlayerID;
	public int Gender;

	/// <summary>
	/// The placeholder photo is set before the download starts, so the card shows something while
	/// the request is pending or if it fails.
	/// </summary>
	public void Initialize(int playerID, int gender, string nickname, int level, int grade, int division)
	{
		PlayerID = playerID;
		Gender = gender;
		Nickname.text = nickname;

		SetLevel(level);

		// Gender 0 uses the man image; any other value uses the woman image.
		if (Gender == 0) {
			Photo.texture = SpriteResourceManager.Instance.profileManImage;
		} else {
			Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
		}

		// A grade of 0 or below hides the frame; otherwise grade and division pick one sprite from
		// leagueFrameList.
		if (grade > 0) {
			frame.gameObject.SetActive(true);

			int frameId = CapsaUtilities.GetLeagueFrameIndex(grade, division);
			frame.sprite = SpriteResourceManager.Instance.leagueFrameList[frameId]; 

		} else {
			frame.gameObject.SetActive(false);
		}

		// Coroutines cannot start on an inactive object, so an inactive card keeps its
		// placeholder.
		if (gameObject.activeInHierarchy)
			StartCoroutine(GetProfilePicture());
	}

	public void SetLevel(int level)
	{
		Level.text = "Lv." + level;
		// SetNativeSize resizes the badge to the chosen sprite, since the sprites may differ in
		// size.
		LevelBG.sprite = SpriteResourceManager.Instance.LevelBGResList[CapsaUtilities.GetLevelTextureID(level)];
		LevelBG.SetNativeSize();
	}

	/// <summary>
	/// Returns a coroutine that loads the player's photo from the content server and falls back to
	/// the gender placeholder when the request reports an error or yields no texture.
	/// </summary>
	public IEnumerator GetProfilePicture()
	{
		// The random t value changes the URL between calls; e.g. player 42 gives contentServerUrl
		// + "42.jpg?t=517".
		string photoURL = ServerManager.Instance.contentServerUrl + PlayerID.ToString() + ".jpg?t=" + Random.Range(0, 1000);
		WWW WebServer = new WWW(photoURL);
		yield return WebServer;
		
		if (string.IsNullOrEmpty(WebServer.error))
		{
			if (WebServer.texture != null)
			{
				// Encoding to JPG and loading into a new 1x1 texture produces a separate copy;
				// LoadImage resizes it to the image's real size.
				Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				tex.LoadImage(WebServer.texture.EncodeToJPG(100));
				Photo.texture = tex;
			}
			else
			{
				if (Gender == 0)
				{
					Photo.texture = SpriteResourceManager.Instance.profileManImage;
				}
				else
				{
					Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
				}
			}
		}
		else
		{
			if (Gender == 0)
			{
				Photo.texture = SpriteResourceManager.Instance.profileManImage;
			}
			else
			{
				Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
			}
		}
	}

	public void Invite_Click()
	{
		SoundManager.instance.PlayButtonSound();

		// The payload carries the target user and the current room's key, server address, bet and
		// room flags, plus tournament settings.
		SFSObject data = new SFSObject();
		data.PutInt("user_id", PlayerID);
		data.PutInt("RoomKey", ServerManager.Instance.CurrentRoomKey);
		data.PutUtfString("GameServerAddress", ServerManager.Instance.gameServerIP);
		data.PutLong("BaseBet", RoomScene.Instance.baseBet);
		data.PutBool("FastRoom", RoomScene.Instance.isFastRoom);
		data.PutBool("HasMission", RoomScene.Instance.hasMission);
		data.PutBool("IsVip", RoomScene.Instance.isVipRoom);
		data.PutBool("IsTournament",GlobalVariables.isTournament);
		data.PutInt("TournamentGrade", GlobalVariables.tournamentGrade);
		Debug.Log(data.ToJson());
		ServerManager.Instance.MasterServer.Send(new ExtensionRequest("InviteToGame", data));

		InvitePopup popup = PopupManager.Instance.GetPopup("InvitePopup", false) as InvitePopup;
		popup.ShowNotification(string.Format(StringDataManager.GetString("NOTIFICATION", "SENT_INVITE_MESSAGE"), Nickname.text));

		// Once the request is sent, the card is dimmed to half alpha and made non-interactive, and
		// the player ID is added to the server manager's RestrictedInviteID list.
		Group.alpha = 0.5f;
		Group.interactable = false;
		ServerManager.Instance.RestrictedInviteID.Add(this.PlayerID);
	}
}

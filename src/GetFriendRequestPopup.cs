/*
 * Compact friend request popup that shows only the requester's nickname, league frame and picture,
 * with accept and reject buttons. Show(int, bool) subscribes to ServerManager.OnGetPlayerData and
 * requests the profile. The popup's object is activated at once when no positive ID is given, or
 * else when the matching profile arrives. Answering sends the result to the server and lowers
 * ServerManager's pending request count. On the friends scene it also closes that scene's request
 * window before the popup hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
public class GetFriendRequestPopup : Popup
{
	private UserProfileData data;
	public RawImage Photo;
	public Image frame;
	public Text Nickname;
	public Text CountdownText;
	int _playerID;
	bool _reqiureCountdown;
	const int COUNTDOWN = 15;
	public Text TitleText;
	public Text AcceptText;
	public Text RejectText;
	void SetupString()
	{
		TitleText.text = StringDataManager.GetString ("POPUPS", "FRIENDREQUEST_TITLE");
		AcceptText.text = StringDataManager.GetString ("OTHER", "ACCEPT");
		RejectText.text = StringDataManager.GetString ("OTHER", "REJECT");
	}

	public override void Show()
	{
		// Only this overload calls base.Show; the others make the popup visible through SetActive
		// instead.
		base.Show ();
		SoundManager.instance.Play (SoundManager.Channel.SFX, "request_friend_popup");
		// Each overload plays the request sound itself before it delegates to the next one.
		Show (0, false);
	}

	public void Show(int playerID)
	{
		SoundManager.instance.Play (SoundManager.Channel.SFX, "request_friend_popup");
		Show (playerID, false);
	}

	public void Show(int playerID, bool countdown)
	{
		SoundManager.instance.Play (SoundManager.Channel.SFX, "request_friend_popup");
		SetupString ();
		ServerManager.Instance.OnGetPlayerData += OnGetPlayerData;

		_playerID = playerID;
		_reqiureCountdown = countdown;

		if(_playerID > 0)
		{
			ServerManager.Instance.GetPlayerData(_playerID);
		}
		else
		{
			// Without a positive ID no profile is requested, so the popup is shown at once without
			// profile data.
			this.gameObject.SetActive (true);
			if (_reqiureCountdown)
				StartCoroutine(CountdownClose());
			else
				CountdownText.text = string.Empty;
		}
	}

	public void SetRequestDate(string RequestDate)
	{
		CountdownText.text = StringDataManager.GetString ("OTHER", "REQUEST_DATE")+RequestDate.Substring(0,10) + " "+RequestDate.Substring(11,5);
	}
	//-------------------------------------------------------------------------
	void OnGetPlayerData(string JsonData)
	{
		var _data = JsonConvert.DeserializeObject<UserProfileData>(JsonData);
		// Replies for other players on the shared event are ignored, and the popup stays inactive
		// until the awaited player's profile arrives.
		if(_data.PlayerID == _playerID)
		{
			//reset
			data = _data;
			Nickname.text = data.Nickname;
			this.gameObject.SetActive (true);

			if(data.League.grade.code > 0)
			{
				frame.gameObject.SetActive(true);
				int index = CapsaUtilities.GetLeagueFrameIndex(data.League.grade.code, data.League.division);
				frame.sprite = SpriteResourceManager.Instance.leagueFrameList [index];
			}
			else
			{
				frame.gameObject.SetActive(false);
			}


			//countdown
			if (_reqiureCountdown)
				StartCoroutine(CountdownClose());
			else
				CountdownText.text = string.Empty;

			StartCoroutine (GetProfilePicture ());
		}
	}

	public IEnumerator GetProfilePicture()
	{
		// The URL is the content server address, the player ID and ".jpg", plus a random t value
		// from 0 to 999 so repeated requests differ.
		string photoURL = ServerManager.Instance.contentServerUrl + data.PlayerID.ToString() + ".jpg?t=" + Random.Range(0,1000);
		WWW WebServer = new WWW(photoURL);
		yield return WebServer;
		//finish
		if (string.IsNullOrEmpty (WebServer.error)) 
		{
			if (WebServer.texture != null) 
			{
				Texture2D profileTexture = new Texture2D (1, 1, TextureFormat.RGB24, false);
				profileTexture.LoadImage (WebServer.texture.EncodeToJPG (100));
				Photo.texture = profileTexture;
			}
			else
			{
				if(data.Gender == GenderType.Male)
					Photo.texture = SpriteResourceManager.Instance.profileManImage;
				else
					Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
			}
		}
		else
		{
			if(data.Gender == GenderType.Male)
				Photo.texture = SpriteResourceManager.Instance.profileManImage;
			else
				Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
		}

		// Deactivating and then reactivating the photo object runs its components' disable and
		// enable handlers after the new texture is set.
		Photo.gameObject.SetActive(false);
		Photo.gameObject.SetActive(true);
	}

	//-------------------------------------------------------------------------
	IEnumerator CountdownClose()
	{
		// Shows 15 down to 0 one second apart, then hides the popup.
		int timeLeft = COUNTDOWN;
		while (timeLeft >= 0)
		{
			CountdownText.text = string.Format (StringDataManager.GetString ("NOTIFICATION", "TIME_LEFT"), timeLeft);
			yield return new WaitForSeconds(1f);
			timeLeft--;
		}
		Hide();
	}

	//-------------------------------------------------------------------------
	public override void Hide()
	{
		ServerManager.Instance.OnGetPlayerData -= OnGetPlayerData;
		base.Hide();
	}

	public void CloseButton_Click()
	{
		Hide();
	}

	public void Accept_Click()
	{
		SoundManager.instance.PlayButtonSound();
		SFSObject sfsObject = new SFSObject();
		sfsObject.PutInt("user_id", _playerID);
		sfsObject.PutBool("IsApproved", true);
		ServerManager.Instance.MasterServer.Send(new ExtensionRequest("ResultFriendRequest", sfsObject));
		// Each answered request lowers the pending request count by one.
		ServerManager.Instance.FriendRequest -= 1;

		// This is an exact type check, so the request window is closed only when the current scene
		// is a FriendsScene and not a subclass of it.
		if ( SceneManager.CurrentScene.GetType() == typeof(FriendsScene))
		{
			FriendsScene scene = SceneManager.CurrentScene as FriendsScene;
			scene.ShowFriendRequestWindow (false);
		}

		Hide();
	}

	public void Reject_Click()
	{
		SoundManager.instance.PlayButtonSound();
		SFSObject sfsObject = new SFSObject();
		sfsObject.PutInt("user_id", _playerID);
		sfsObject.PutBool("IsApproved", false);
		ServerManager.Instance.MasterServer.Send(new ExtensionRequest("ResultFriendRequest", sfsObject));

		ServerManager.Instance.FriendRequest -= 1;

		if ( SceneManager.CurrentScene.GetType() == typeof(FriendsScene))
		{
			FriendsScene scene = SceneManager.CurrentScene as FriendsScene;
			scene.ShowFriendRequestWindow (false);
		}

		Hide();
	}
}

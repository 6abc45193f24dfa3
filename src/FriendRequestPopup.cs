/*
 * Shows another player's profile as a friend request and sends the answer to the server. Show
 * hides the buttons behind a loading circle, subscribes to ServerManager.OnGetPlayerData and
 * requests the profile. OnGetPlayerData fills in the stats only for the awaited player ID, then
 * starts the picture download and the optional countdown and reveals the buttons. Hide removes the
 * subscription, and the countdown, close, accept and reject paths all end in Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
public class FriendRequestPopup : Popup
{
	private UserProfileData data;
	public RawImage Photo;
	public Image frame;
	public Text Nickname;
	public Text JoinDate;
	public Text WinCount;
	public Text TournamentWinCount;
	public Text HighestJackpot;
	public Text PlayerLevel;
	public Text FriendCnt;
	public Image PlayerLevelImage;
	public Text InHandMoney;
	public Text MaxInviteInfo;

	public Text CountdownText;
	/// <summary>
	/// Player whose profile is awaited and whose ID goes into the accept or reject request; an ID
	/// of zero or less means no profile is requested.
	/// </summary>
	int _playerID;
	bool _reqiureCountdown;
	/// <summary>
	/// Starting value of the auto-close countdown, in seconds.
	/// </summary>
	const int COUNTDOWN = 15;

	public GameObject _LoadingCircle;
	public GameObject _DarkerPanel;
	public GameObject _AcceptButton;
	public GameObject _RejectButton;
	public GameObject _CloseButton;

	public Text TitleText;
	public Text DescriptionText;
	public Text PlayerSinceText ;
	public Text FriendsText;
	public Text WinText;
	public Text JackpotText;
	public Text TournamentWonText;
	public Text AcceptText;
	public Text RejectText;

	void SetupString()
	{
		TitleText.text = StringDataManager.GetString ("POPUPS", "FRIENDREQUEST_TITLE"); 
		DescriptionText.text = StringDataManager.GetString ("POPUPS", "FRIENDREQUEST_DESCRIPTION");	
		PlayerSinceText.text = StringDataManager.GetString ("OTHER", "PLAYER_SINCE");
		FriendsText.text = StringDataManager.GetString ("OTHER", "FRIENDS");
		WinText.text = StringDataManager.GetString ("OTHER", "WINNING");
		JackpotText.text = StringDataManager.GetString ("OTHER", "HIGHEST_JACKPOT");
		TournamentWonText.text = StringDataManager.GetString ("OTHER", "TOURNAMENT_WON");
		AcceptText.text = StringDataManager.GetString ("OTHER", "ACCEPT");
		RejectText.text = StringDataManager.GetString ("OTHER", "REJECT");
		MaxInviteInfo.text = string.Empty;
	}

	public override void Show()
	{
		Show (0, false);
	}

	public void Show(int playerID)
	{
		Show (playerID, false);
	}

	public void Show(int playerID, bool countdown)
	{
		base.Show ();

		// The darker panel and all three buttons stay hidden until the matching profile arrives,
		// so no answer can be sent before then.
		_LoadingCircle.SetActive (true);
		_DarkerPanel.SetActive (false);
		_AcceptButton.SetActive (false);
		_RejectButton.SetActive (false);
		_CloseButton.SetActive (false);

		SetupString ();
		ServerManager.Instance.OnGetPlayerData += OnGetPlayerData;

		_playerID = playerID;
		_reqiureCountdown = countdown;

		// Without a positive ID no request is made, so the popup stays on the loading circle and
		// only the countdown text is set up.
		if(_playerID > 0)
		{
			ServerManager.Instance.GetPlayerData(_playerID);
		}
		else
		{
			if (_reqiureCountdown)
				StartCoroutine(CountdownClose());
			else
				CountdownText.text = string.Empty;
		}
	}

	public void SetRequestDate(string RequestDate)
	{
		// Takes characters 0 to 9 and 11 to 15 of the server string, skipping the character at
		// index 10. A string shorter than 16 characters throws. The result replaces the countdown
		// text.
		CountdownText.text = StringDataManager.GetString ("OTHER", "REQUEST_DATE")+RequestDate.Substring(0,10) + " "+RequestDate.Substring(11,5);
	}
	//-------------------------------------------------------------------------
	void OnGetPlayerData(string JsonData)
	{
		var _data = JsonConvert.DeserializeObject<UserProfileData>(JsonData);
		// The event is shared, so replies for other players are ignored.
		if(_data.PlayerID == _playerID)
		{
			//profile reset
			data = _data;
			Nickname.text = data.Nickname;
			InHandMoney.text = CapsaUtilities.ConvertDisplayNumber(data.InHandMoney);
			if (string.IsNullOrEmpty (data.RegistrationTime))
				JoinDate.text = string.Empty;
			else
				JoinDate.text = data.RegistrationTime.Length > 10 ? data.RegistrationTime.Substring (0, 10) : data.RegistrationTime;

			if(data.TotalMatchPlayed > 0)
				WinCount.text = string.Format("{0:N0} ({1:N2}%)", data.WinCount, ((float)data.WinCount / (float)data.TotalMatchPlayed) * 100f);
			else
				WinCount.text = string.Format("0 (0%)");

			FriendCnt.text = data.TotalFriend.ToString();
			// At 100 or more friends a friend-limit notice is shown. Otherwise the text stays
			// empty as SetupString left it.
			if (data.TotalFriend >= 100) {
				MaxInviteInfo.text = StringDataManager.GetString ("POPUPS", "INVITE_FRIEND_MAX_OVER");
			}

			TournamentWinCount.text = string.Format("{0:N0}", data.TournamentWinCount);

			HighestJackpot.text = string.Format("{0:N0}", data.HighestJackpot);

			// A grade code of zero hides the league frame. Otherwise the grade and the division
			// pick the frame sprite.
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

			int level = CapsaUtilities.GetLevel(data.PlayerEXP);
			// At level 100 or above the level label is left empty, while the background image
			// still follows the level.
			if(level >= 100)
				PlayerLevel.text = string.Empty;
			else
				PlayerLevel.text = string.Format("Lv.{0}", level);
			PlayerLevelImage.sprite = SpriteResourceManager.Instance.LevelBGResList[CapsaUtilities.GetLevelTextureID(level)];

			if (_reqiureCountdown)
				StartCoroutine(CountdownClose());
			else
				CountdownText.text = string.Empty;
			
			StartCoroutine (GetProfilePicture ());

			// then enable their contents here
			_DarkerPanel.SetActive (true);
			_AcceptButton.SetActive (true);
			_RejectButton.SetActive (true);
			_CloseButton.SetActive (true);
			_LoadingCircle.SetActive (false);

		}
	}

	public IEnumerator GetProfilePicture()
	{
		// The t value from 0 to 999 changes the URL on each call, so a cached copy of an older
		// picture is less likely to be returned.
		string photoURL = ServerManager.Instance.contentServerUrl + data.PlayerID.ToString() + ".jpg?t=" + Random.Range(0,1000);
		WWW WebServer = new WWW(photoURL);
		yield return WebServer;

		if (string.IsNullOrEmpty (WebServer.error)) 
		{
			if (WebServer.texture != null) 
			{
				Texture2D profileTexture = new Texture2D (1, 1, TextureFormat.RGB24, false);
				// Copies the downloaded image into a new RGB24 texture by encoding it as a
				// full-quality JPEG and loading it back.
				profileTexture.LoadImage (WebServer.texture.EncodeToJPG (100));
				Photo.texture = profileTexture;
			}
			else
			{
				// A download with no texture, like a failed download, falls back to the default
				// picture for the player's gender.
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
		int timeLeft = COUNTDOWN;
		// Counts from 15 down to 0 inclusive, so 16 values are shown one second apart before the
		// popup hides itself.
		while (timeLeft >= 0)
		{
			CountdownText.text = string.Format(StringDataManager.GetString("NOTIFICATION", "TIME_LEFT"), timeLeft);
			yield return new WaitForSeconds(1f);
			timeLeft--;
		}
		Hide();
	}

	//-------------------------------------------------------------------------
	public override void Hide()
	{
		// Removes the handler that Show added.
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
		// Both answers send the same request name; only IsApproved differs.
		sfsObject.PutInt("user_id", _playerID);
		sfsObject.PutBool("IsApproved", true);
		ServerManager.Instance.MasterServer.Send(new ExtensionRequest("ResultFriendRequest", sfsObject));

		Hide();
	}

	public void Reject_Click()
	{
		SoundManager.instance.PlayButtonSound();
		SFSObject sfsObject = new SFSObject();
		sfsObject.PutInt("user_id", _playerID);
		sfsObject.PutBool("IsApproved", false);
		ServerManager.Instance.MasterServer.Send(new ExtensionRequest("ResultFriendRequest", sfsObject));
		
		Hide();
	}
}

/*
 * Drives the player profile screen: it fills a player card and statistics from the player data
 * held by ServerManager, and it loads the property and achievement tabs on demand through server
 * callbacks. Start paints whatever data is already cached, subscribes to ServerManager events and
 * calls GetUserData; the OnGetUserData callback then repaints the card with the fresh data. The
 * property tab pages its items nine to a container, and the achievement tab keeps its list in a
 * cache field so it is fetched only while that cache is empty. The fields data, CheckProperty and
 * cachedAchievementData are shared between the tab handlers and the data callbacks. Every event
 * subscription made here is removed again in OnLeaveScene.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Scene component whose public fields are scene references: text labels, images and containers
/// that Start and the server callbacks write into.
/// </summary>
public class ProfileScene : Scene {
	//Title
	public Sprite titleRes;
	/// <summary>
	/// Used instead of titleRes when the active language is CN, as chosen in SetupString.
	/// </summary>
	public Sprite titleResCN;
	public Image titleImage;

	//PlayerCard
	public Text LoginIndicator;
	public Text FBLoginIndicator;
	public Button SignInButton;
	public Button SignOutButton;
	public Text Nickname;
	public Text PersonalMessage;
	public Text InHandMoney;
	public Text TotalFriend;
	public Text CurrentCoins;
	public Text HistoryLevelText;
	public Text ExpPercentText;
	public Slider ExpBar;
	public GameObject LevelupRewardBox;
	public Text LevelupReward;
	public Text PlayerLevel;
	public Image PlayerLevelImage;
	public Image VipMedal;
	public RawImage Photo;
	public Image Frame;
	public Image rankBG;
	public Text rankText;

	//StatusBox
	public Text WinCount;
	public Text TotalMatchPlayed;
	public Text HighestJackpot;
	public Text TournamentWinCount;
	public Text TotalTournamentPlay;
	public Text JoinDate;
	public Text PlayerID;

	//Property
	public RectTransform PropertyPanel;
	/// <summary>
	/// Number of property pages built by the last InitializeProperty, at nine items per page.
	/// </summary>
	public int PropertyGridCount;
	/// <summary>
	/// Index 0 always holds FirstPropertyGrid; later entries are containers instantiated from a
	/// prefab. The list is rebuilt on each property response.
	/// </summary>
	public List<ProfilePropertyContainer> PropertyGrid;
	/// <summary>
	/// This container is reused across reloads: ClearPropertyPanel empties it with Clear instead of
	/// destroying it.
	/// </summary>
	public ProfilePropertyContainer FirstPropertyGrid;
	public ProfilePropertyContainer CurrentPropertyGrid;
	/// <summary>
	/// One dot per page. InitializeProperty only turns on as many dots as this array holds, so
	/// pages past its length get no dot.
	/// </summary>
	public Image[] PageIndicator;
	public ProfilePropertyItem CurrentItem;
	public Text notification;

    public AchievementPageNavigation AchievementPages;

    //TabContent
    public GameObject HistoryContent;
	public GameObject PropertyContent;
	public GameObject ArchiveContent;

	public Image HistoryButtonImage;
	public Image PropertyButtonImage;
	public Image ArchiveButtonImage;

	public Text HistoryButtonText;
	public Text PropertyButtonText;
	public Text ArchiveButtonText;

    public Text signupBsFcText;
    public Text signupBsNrText;
    public Text deviceIdText;

	//Loading
	public GameObject LoadingCircle;

	//Var
	public UserProfileData data;
	/// <summary>
	/// Becomes true once a property request has been sent, which stops repeat requests.
	/// OnGetUserData sets it back to false, so the next visit to the property tab fetches the list
	/// again.
	/// </summary>
	public bool CheckProperty;

	#region FriendPart
	public DiamondDisplay DiamondAmount;

    public Text MostWinCoinCount;
	public Text InstantWinCount;
	public Text DragonWinCount;
	public Text HighestLeaguePlayed;
    #endregion

    /// <summary>
    /// Holds unlocked achievements first, then locked ones. It stays null until the archive tab or
    /// an achievement response creates it, and while it is empty each archive tab click asks the
    /// server again.
    /// </summary>
    private List<UserAchievementData> cachedAchievementData;

	[SerializeField]
    private GameObject _imageChangeButtonImage;

	public Image _backButtonImage;
	public Button _backButtonButton;

	public Sprite _sprBack_00;
	public Sprite _sprBack_01;

	public Sprite _sprBack_00_cn;
	public Sprite _sprBack_01_cn;

	public Text LoginWithText;
	public Text LoginIDText;
	public Text CurrentCoinsText;
	public Text DiamondAmountText;
	public Text PlayerSinceText;
	public Text FriendsText;
	public Text WinText;
	public Text TournamentWonText;
	public Text HistoryTabText;
	public Text PropertyTabText;
	public Text ArchiveTabText;
	public Text MostWinCoinText;
	public Text InstantWinText;
	public Text DragonWinText;
	public Text HighestText;

	public Text _connectedText;
	public Text _signInText;
	public Text _signOutText;
	public Text _levelText;

	/// <summary>
	/// Writes every localized label from StringDataManager and picks the title and back-button
	/// sprites for the active language. Start calls it before any data is shown.
	/// </summary>
	public void SetupString()
	{
		LoginWithText.text = StringDataManager.GetString("OTHER", "LOGIN");
		LoginIDText.text = StringDataManager.GetString("OTHER", "LOGIN_ID");
		CurrentCoinsText.text = StringDataManager.GetString("OTHER", "CURRENT_COINS");
		DiamondAmountText.text = StringDataManager.GetString("OTHER", "DIAMOND_AMOUNT");
		PlayerSinceText.text = StringDataManager.GetString("OTHER", "PLAYER_SINCE");
		FriendsText.text = StringDataManager.GetString("OTHER", "FRIENDS");
		WinText.text = StringDataManager.GetString("OTHER", "WINNING");
		TournamentWonText.text = StringDataManager.GetString("OTHER", "TOURNAMENT_WON");
		HistoryTabText.text = StringDataManager.GetString("OTHER", "HISTORY");
		PropertyTabText.text = StringDataManager.GetString("OTHER", "PROPERTY");
		ArchiveTabText.text = StringDataManager.GetString("OTHER", "ACHIEVE");
		MostWinCoinText.text = StringDataManager.GetString("OTHER", "MOSTWINCOIN");
		InstantWinText.text = StringDataManager.GetString("OTHER", "INSTANTWIN");
		DragonWinText.text = StringDataManager.GetString("OTHER", "DRAGONWIN");
		HighestText.text = StringDataManager.GetString("OTHER", "HIGHEST");

		this._connectedText.text = StringDataManager.GetString("OTHER", "CONNECTED");
		this._signInText.text = StringDataManager.GetString("POPUPS", "SIGNIN_TITLE");
		this._signOutText.text = StringDataManager.GetString("POPUPS", "SIGN_OUT");
		this._levelText.text = StringDataManager.GetString("POPUPS", "LEVEL");
		this.notification.text = StringDataManager.GetString("NOTIFICATION", "DONT_HAVE_PROPERTY");

		if (StringDataManager.ActiveLanguages == Languages.CN)
		{
			titleImage.sprite = titleResCN;
			_backButtonImage.sprite = _sprBack_01_cn;
			// Only the pressed sprite is set in the SpriteState; the normal look comes from the
			// Image sprite set on the line above.
			this._backButtonButton.spriteState = new SpriteState() { pressedSprite = _sprBack_00_cn };
		}
		else
		{
			titleImage.sprite = titleRes;
			_backButtonImage.sprite = _sprBack_01;
			this._backButtonButton.spriteState = new SpriteState() { pressedSprite = _sprBack_00 };
		}

		// The sprites for each language may differ in size, so both images are resized to their
		// new sprite after the swap.
		titleImage.SetNativeSize();
		this._backButtonImage.SetNativeSize();
	}

	public void Start()
	{
		this.SetupString();

		// Every tab panel except History starts hidden, so History is the tab shown when the scene
		// opens.
		GlobalVariables.isMoving = false;
		this.HistoryContent.SetActive(true);
		this.PropertyContent.SetActive(false);
		this.ArchiveContent.SetActive(false);

		// Paints the card at once from data already cached on ServerManager. If nothing is cached
		// yet, the labels are blanked and the GetUserData call at the end of Start fills them
		// later.
		if (ServerManager.Instance.PlayerData != null)
		{
			this.data = ServerManager.Instance.PlayerData;

			this.Nickname.text = data.Nickname;
			this.PlayerID.text = this.data.LoginID;
			// An empty message shows the localized prompt that asks the player to write an
			// introduction.
			if (data.PersonalMessage == string.Empty)
			{
				this.PersonalMessage.text = StringDataManager.GetString("NOTIFICATION", "INPUT_INTRODUCTION");
			}
			else
			{
				this.PersonalMessage.text = data.PersonalMessage;
			}
			// InHandMoney gets the short display form, while CurrentCoins shows the full amount
			// with the current culture's group separators, for example 1234567 as "1,234,567".
			this.InHandMoney.text = CapsaUtilities.ConvertDisplayNumber(data.InHandMoney);
			this.CurrentCoins.text = string.Format("{0:N0}", data.InHandMoney);

			// The first ten characters of the registration time are shown as the join date. A
			// shorter or empty value is shown as it is.
			string regTime = data.RegistrationTime ?? string.Empty;
			this.JoinDate.text = regTime.Length > 10 ? regTime.Substring(0, 10) : regTime;

			// The win rate is the number of wins divided by the matches played, as a percentage
			// with two decimals; 45 wins out of 120 matches gives "45 (37.50%)". When no match has
			// been played, a fixed "0 (0%)" avoids dividing by zero.
			if (data.TotalMatchPlayed > 0)
			{
				this.WinCount.text = string.Format("{0:N0} ({1:N2}%)", data.WinCount, ((float)data.WinCount / (float)data.TotalMatchPlayed * 100f));
			}
			else
			{
				this.WinCount.text = string.Format("0 (0%)");
			}

            this.TournamentWinCount.text = string.Format("{0:N0}", data.TournamentWinCount);

            this.HighestJackpot.text = string.Format("{0:N0}", data.HighestJackpot);

			this.MostWinCoinCount.text = CapsaUtilities.ConvertDisplayNumber(data.MostWinCoin);
			this.InstantWinCount.text = string.Format("{0:N0}", data.TotalInstantWin);
			this.DragonWinCount.text = string.Format("{0:N0}", data.TotalDragonWin);

			if (ServerManager.Instance.PlayerPhoto != null)
			{
				Texture2D profilePic = ServerManager.Instance.PlayerPhoto;
				Photo.texture = profilePic;
			}

			this.TotalFriend.text = string.Format("{0:N0}", data.TotalFriend);
			// The login type decides which sign-in controls are shown. Guests see the sign-in
			// button and a not-signed-in label. Email users see a signed-in label, and Facebook
			// users see the Facebook indicator instead. Any other non-guest type shows neither
			// label.
			if (data.LoginType == "Guest")
			{
				//login indicator
				this.LoginIndicator.text = StringDataManager.GetString("OTHER", "NOT_SIGNED_IN");
				//login button
				this.SignInButton.gameObject.SetActive(true);
				this.SignOutButton.gameObject.SetActive(false);
				//change information indicator
				this.LoginIndicator.gameObject.SetActive(true);
				this.FBLoginIndicator.gameObject.SetActive(false);

                // The sign-up bonus texts put the Facebook and normal sign-up gold amounts into
                // the localized format strings. They are written only for guests, because only
                // guests can still sign up.
                this.signupBsFcText.text = string.Format(StringDataManager.GetString("SCENES", "SIGN_UP_FACEBOOK_LOGIN"), CapsaUtilities.ConvertDisplayNumber(SignupEvtData.facebookGold));

                this.signupBsNrText.text = string.Format(StringDataManager.GetString("SCENES", "SIGN_UP_NORMAL_LOGIN"), CapsaUtilities.ConvertDisplayNumber(SignupEvtData.normalGold));
            }
			else
			{
				this.LoginIndicator.gameObject.SetActive(false);
				this.FBLoginIndicator.gameObject.SetActive(false);

				this.SignInButton.gameObject.SetActive(false);
				this.SignOutButton.gameObject.SetActive(true);

				if (data.LoginType == "Email")
				{
					this.LoginIndicator.text = StringDataManager.GetString("OTHER", "SIGNED_IN");
					this.LoginIndicator.gameObject.SetActive(true);
				}
				else if (data.LoginType == "Facebook")
				{
					this.FBLoginIndicator.gameObject.SetActive(true);
				}
			}

			// At level 100 or above, the level-up reward box is hidden and the card's level text
			// is cleared. The history tab still shows the level number.
			int PlayerLevelInt = CapsaUtilities.GetLevel(data.PlayerEXP);
			if (PlayerLevelInt >= 100)
			{
				this.LevelupRewardBox.SetActive(false);
				this.PlayerLevel.text = string.Empty;
			}
			else
			{
				this.PlayerLevel.text = string.Format("Lv.{0}", PlayerLevelInt);
			}

			this.HistoryLevelText.text = string.Format("Lv.{0}", PlayerLevelInt);
			//slider
			float divide = (float)(data.PlayerEXP - data.MinExp) / (float)(data.MaxExp - data.MinExp);
			float exptext = divide * 100;
			Debug.Log(exptext.ToString("0.00"));
			ExpPercentText.text = exptext.ToString("0.00") + "%";
			ExpBar.value = divide;
			LevelupReward.text = CapsaUtilities.ConvertDisplayNumber(data.NextLevelReward);

			PlayerLevelImage.sprite = SpriteResourceManager.Instance.LevelBGResList[CapsaUtilities.GetLevelTextureID(PlayerLevelInt)];

			if (SpecialEventController.Instance.specialEventData.vip.info.grade > 0)
			{
				// The VIP grade is scaled down by ten and then shifted to a zero-based index, so
				// grade 20 gives 2 - 1 = 1, the second medal sprite.
				int index = (int)(SpecialEventController.Instance.specialEventData.vip.info.grade * 0.1f) - 1;
				VipMedal.sprite = SpriteResourceManager.Instance.vipMedalList[index];
				VipMedal.enabled = true;
			}
			else
			{
				VipMedal.enabled = false;
			}

			// A league frame is shown only when league data exists and its grade code is positive;
			// otherwise the frame is hidden.
			if (ServerManager.Instance.myLeaguerData != null)
			{
				if (ServerManager.Instance.myLeaguerData.grade.code > 0)
				{
					this.Frame.gameObject.SetActive(true);
					int index = CapsaUtilities.GetLeagueFrameIndex(ServerManager.Instance.myLeaguerData.grade.code, ServerManager.Instance.myLeaguerData.division);
					this.Frame.sprite = SpriteResourceManager.Instance.leagueFrameList[index];
					// The rank badge appears only for ranks 1 to 999. Rank 0 and ranks of 1000 or
					// more hide it.
					if (ServerManager.Instance.myLeaguerData.rank > 0 && ServerManager.Instance.myLeaguerData.rank < 1000)
					{
						this.rankBG.gameObject.SetActive(true);
						// The badge background comes from the grade code in tens: code 30 gives 30
						// / 10 - 1 = 2.
						int BGIndex = ((ServerManager.Instance.myLeaguerData.grade.code / 10) - 1);
						this.rankBG.sprite = SpriteResourceManager.Instance.leagueRankBGList[BGIndex];
						this.rankText.text = ServerManager.Instance.myLeaguerData.rank.ToString();
					}
					else
					{
						this.rankBG.gameObject.SetActive(false);
					}
				}
				else
				{
					this.Frame.gameObject.SetActive(false);
				}
			}
			else
			{
				this.Frame.gameObject.SetActive(false);
			}
		}
		else
		{
			this.Nickname.text = string.Empty;
			this.PersonalMessage.text = string.Empty;
			this.InHandMoney.text = string.Empty;
			this.WinCount.text = string.Empty;
			this.HighestJackpot.text = string.Empty;
            this.TournamentWinCount.text = string.Empty;
			this.JoinDate.text = string.Empty;
			this.PlayerID.text = string.Empty;
			this.HistoryLevelText.text += string.Empty;
			this.MostWinCoinCount.text = string.Empty;
			this.InstantWinCount.text = string.Empty;
			this.DragonWinCount.text = string.Empty;
        }

        // Shows the device's unique identifier in the form "(DID:<id>)".
        this.deviceIdText.text = "(DID:" + SystemInfo.deviceUniqueIdentifier + ")";

		// Each handler added here has a matching removal in OnLeaveScene. A new subscription needs
		// the same pairing so that ServerManager stops calling into this scene after it is left.
		ServerManager.Instance.OnGetUserData += new Action(OnGetUserData);
		ServerManager.Instance.ServerLoginAction += HandleOnServerLogin;
		ServerManager.Instance.OnChangeProfilePicture += HandleOnChangeProfilePicture;
        ServerManager.Instance.OnProfilePictureUpdate += HandleOnProfilePictureUpdate;
        ServerManager.Instance.OnGetAchievementList += HandleOnGetAchievementList;
		// Asks for fresh data. The reply arrives through OnGetUserData, which repaints everything
		// that was set above.
		ServerManager.Instance.GetUserData();
		// Switching the photo object off and on again runs its disable and enable callbacks once
		// more.
		this.Photo.gameObject.SetActive(false);
		this.Photo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds the full achievement list: every entry in AchievementDataManager.Data is marked
    /// unlocked if its key is among the IDs the server returned, and locked otherwise. The list
    /// then goes to the pages view.
    /// </summary>
    private void HandleOnGetAchievementList(string JsonData)
    {
        ServerAchievementResponseData ServerAchievementResponseData = JsonConvert.DeserializeObject<ServerAchievementResponseData>(JsonData);
        cachedAchievementData = new List<UserAchievementData>();
        List<int> UnlockedIDs = new List<int>();
        // When the server sends no Data array, no IDs are collected, so every achievement is
        // marked locked.
        if (ServerAchievementResponseData.Data != null)
        {
            // cache all unlocked achievement into list
            foreach (ServerAchievementData Data in ServerAchievementResponseData.Data)
            {
                UnlockedIDs.Add(Data.AchievementID);
            }
        }

        // loop all achievement and prepare data
        List<UserAchievementData> cachedlockedList = new List<UserAchievementData>();
        foreach (var Data in AchievementDataManager.Data)
        {
            UserAchievementData Unlock = new UserAchievementData();
            Unlock.Data = Data.Value;
            Unlock.isLocked = !UnlockedIDs.Contains(Data.Key);
            if (Unlock.isLocked)
            {
                cachedlockedList.Add(Unlock);
            }
            else
            {
                cachedAchievementData.Add(Unlock);
            }
        }
        cachedAchievementData.AddMany(cachedlockedList);
        // Hides the spinner that ArchiveTab_Click showed before sending the request.
        LoadingCircle.SetActive(false);
        AchievementPages.gameObject.SetActive(true);
        AchievementPages.Setup(cachedAchievementData);
    }

    /// <summary>
    /// Replaces the photo only when ServerManager now holds a picture; when it holds none, the
    /// current texture is left as it is.
    /// </summary>
    private void HandleOnProfilePictureUpdate(string JsonData)
    {
        if (ServerManager.Instance.PlayerPhoto != null)
        {
            Texture2D profilePic = ServerManager.Instance.PlayerPhoto;
            Photo.texture = profilePic;
        }
    }

    /// <summary>
    /// Unlike the update handler, this one falls back to a default picture when no player photo
    /// exists.
    /// </summary>
    private void HandleOnChangeProfilePicture(string JsonData)
	{
		if (ServerManager.Instance.PlayerPhoto != null)
		{
			Texture2D profilePic = ServerManager.Instance.PlayerPhoto;
			Photo.texture = profilePic;
		}
		else
		{
			// Only GenderType.Male gets the man image; every other gender value gets the woman
			// image.
			if (this.data.Gender == GenderType.Male)
			{
				this.Photo.texture = SpriteResourceManager.Instance.profileManImage;
			}
			else
			{
				this.Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
			}
		}
	}

	/// <summary>
	/// The back key is checked once a frame.
	/// </summary>
	private void Update()
	{
		this.BackFunc();
	}

	/// <summary>
	/// After a server login, the user data is requested again, and its reply repaints the card
	/// through OnGetUserData.
	/// </summary>
	void HandleOnServerLogin(string JsonData)
	{
		ServerManager.Instance.GetUserData();
	}

	/// <summary>
	/// Callback for the GetMyLeagueInfo protocol sent by OnGetUserData. It stores the result on
	/// ServerManager and updates only the frame; the rank badge set up in Start is not touched
	/// here.
	/// </summary>
	public void OnGetMyLeagueInfo(GetMyLeagueInfoData data)
	{
		ServerManager.Instance.myLeaguerData = data;

		if (ServerManager.Instance.myLeaguerData != null)
		{
			if (ServerManager.Instance.myLeaguerData.grade.code > 0)
			{
				this.Frame.gameObject.SetActive(true);
				int index = CapsaUtilities.GetLeagueFrameIndex(ServerManager.Instance.myLeaguerData.grade.code, ServerManager.Instance.myLeaguerData.division);
				this.Frame.sprite = SpriteResourceManager.Instance.leagueFrameList[index];
			}
			else
			{
				this.Frame.gameObject.SetActive(false);
			}
		}
		else
		{
			this.Frame.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Repaints the card from ServerManager.PlayerData whenever the server delivers user data. It
	/// repeats most of Start's work but keeps some earlier values: a null LoginID or an empty
	/// registration time leaves the previous text in place.
	/// </summary>
	public void OnGetUserData()
	{

		this.data = ServerManager.Instance.PlayerData;

		this.Nickname.text = data.Nickname;
		if (this.data.LoginID != null)
		{
			this.PlayerID.text = this.data.LoginID;
		}
		if (data.PersonalMessage == string.Empty)
		{
			this.PersonalMessage.text = StringDataManager.GetString("NOTIFICATION", "INPUT_INTRODUCTION");
		}
		else
		{
			this.PersonalMessage.text = data.PersonalMessage;
		}
		this.InHandMoney.text = CapsaUtilities.ConvertDisplayNumber(data.InHandMoney);
		this.CurrentCoins.text = string.Format("{0:N0}", data.InHandMoney);

		// A null or empty registration time leaves JoinDate as it was; otherwise its first ten
		// characters are shown.
		if (string.IsNullOrEmpty(data.RegistrationTime))
		{

		}
		else
		{
			this.JoinDate.text = data.RegistrationTime.Length > 10 ? data.RegistrationTime.Substring(0, 10) : data.RegistrationTime;
		}

		if (data.TotalMatchPlayed > 0)
		{
			this.WinCount.text = string.Format("{0:N0} ({1:N2}%)", data.WinCount, ((float)data.WinCount / (float)data.TotalMatchPlayed * 100f));
		}
		else
		{
			this.WinCount.text = string.Format("0 (0%)");
		}

        if (ServerManager.Instance.PlayerPhoto != null)
        {
            Texture2D profilePic = ServerManager.Instance.PlayerPhoto;
            Photo.texture = profilePic;
        }
        else
        {
			if (this.data.Gender == GenderType.Male)
			{
				this.Photo.texture = SpriteResourceManager.Instance.profileManImage;
			}
			else
			{
				this.Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
			}
		}

		// Builds an expiry text from the localized prefix. An ExpiryDate of 0 adds the "none"
		// text. With 3.4 days left, the rounded day count 3 is added; with 1.5 hours left, the
		// rounded hour count 2. With less than one hour left, nothing is added.
		string expired = StringDataManager.GetString("OTHER", "EXPIRED");
		if (data.ExpiryDate == 0)
		{
			expired += StringDataManager.GetString("OTHER", "NONE");
		}
		else
		{
			// The server tick value is converted to client ticks before the current UTC ticks are
			// subtracted, so the remaining time is measured on the client's clock.
			TimeSpan remainTime = new TimeSpan(CapsaUtilities.ConvertServerTicksToClientTicks(data.ExpiryDate) - DateTime.UtcNow.Ticks);
			if (remainTime.TotalDays >= 2)
			{
				expired += string.Format(StringDataManager.GetString("OTHER", "DAYS"), Math.Round(remainTime.TotalDays));
			}
			else if (remainTime.TotalHours >= 1)
			{
				expired += string.Format(StringDataManager.GetString("OTHER", "HOURS"), Math.Round(remainTime.TotalHours));
			}
		}

		this.TotalFriend.text = string.Format("{0:N0}", data.TotalFriend);
		this.TournamentWinCount.text = string.Format("{0:N0}", data.TournamentWinCount);
		this.HighestJackpot.text = string.Format("{0:N0}", data.HighestJackpot);

		this.MostWinCoinCount.text = CapsaUtilities.ConvertDisplayNumber(data.MostWinCoin);
		this.InstantWinCount.text = string.Format("{0:N0}", data.TotalInstantWin);
		this.DragonWinCount.text = string.Format("{0:N0}", data.TotalDragonWin);

		//league information
		string rankDescription = string.Empty;
		// A positive highest rank adds " - " and the rank text after the grade name; a rank of 0
		// shows the grade name alone.
		if (data.League.highest.rank > 0)
		{
			rankDescription = " - " + CapsaUtilities.GetRankNumberText(data.League.highest.rank);
		}
		else
		{
			rankDescription = string.Empty;
		}
		// The grade number is cast to the LeagueGrade enum, so the label shows the enum member's
		// name, or the bare number if no member has that value.
		this.HighestLeaguePlayed.text = ((LeagueGrade)data.League.highest.grade).ToString() + rankDescription;

		// Guests get the sign-in controls. A null login type matches neither branch, so the
		// indicators and buttons keep their current state.
		if (data.LoginType == "Guest")
		{
			//login indicator
			this.LoginIndicator.text = StringDataManager.GetString("OTHER", "NOT_SIGNED_IN");
			//login button
			this.SignInButton.gameObject.SetActive(true);
			this.SignOutButton.gameObject.SetActive(false);
			//change information indicator
			this.LoginIndicator.gameObject.SetActive(true);
			this.FBLoginIndicator.gameObject.SetActive(false);
		}
		else if (data.LoginType != null)
		{

			// League info is requested only for signed-in users; its reply goes to
			// OnGetMyLeagueInfo.
			ServerManager.Instance.SendProtocol(new GetMyLeagueInfo(OnGetMyLeagueInfo));

			this.LoginIndicator.gameObject.SetActive(false);
			this.FBLoginIndicator.gameObject.SetActive(false);

			this.SignInButton.gameObject.SetActive(false);
			this.SignOutButton.gameObject.SetActive(true);

			if (data.LoginType == "Email")
			{
				this.LoginIndicator.text = StringDataManager.GetString("OTHER", "SIGNED_IN");
				this.LoginIndicator.gameObject.SetActive(true);
			}
			else if (data.LoginType == "Facebook")
			{
				this.FBLoginIndicator.gameObject.SetActive(true);
			}
		}

		int PlayerLevelInt = CapsaUtilities.GetLevel(data.PlayerEXP);
		if (PlayerLevelInt >= 100)
		{
			this.LevelupRewardBox.SetActive(false);
			this.PlayerLevel.text = string.Empty;
		}
		else
		{
			this.PlayerLevel.text = string.Format("Lv.{0}", PlayerLevelInt);
		}
		this.HistoryLevelText.text = string.Format("Lv.{0}", PlayerLevelInt);
		//slider
		float divide = (float)(data.PlayerEXP - data.MinExp) / (float)(data.MaxExp - data.MinExp);
		float exptext = divide * 100;
		Debug.Log(exptext.ToString("0.00"));
		ExpPercentText.text = exptext.ToString("0.00") + "%";
		ExpBar.value = divide;
		LevelupReward.text = CapsaUtilities.ConvertDisplayNumber(data.NextLevelReward);

		PlayerLevelImage.sprite = SpriteResourceManager.Instance.LevelBGResList[CapsaUtilities.GetLevelTextureID(PlayerLevelInt)];

		if (SpecialEventController.Instance.specialEventData.vip.info.grade > 0)
		{
			int index = (int)(SpecialEventController.Instance.specialEventData.vip.info.grade * 0.1f) - 1;
			VipMedal.sprite = SpriteResourceManager.Instance.vipMedalList[index];
			VipMedal.enabled = true;
		}
		else
		{
			VipMedal.enabled = false;
		}
		// Shows a loading text in the diamond display; the real amount is not set here.
		DiamondAmount.diamondValue = StringDataManager.GetString("OTHER", "DIAMOND_LOADING");
		DiamondAmount.UpdateValue();
		// Clears the flag so that the next visit to the property tab requests the list again for
		// the refreshed player.
		CheckProperty = false;
	}

	/// <summary>
	/// Removes every ServerManager subscription this scene may have made, including the property
	/// handler that PropertyTab_Click adds, before the base class leaves the scene.
	/// </summary>
	public override void OnLeaveScene()
	{
		ServerManager.Instance.OnGetUserData -= OnGetUserData;
		ServerManager.Instance.ServerLoginAction -= HandleOnServerLogin;
		ServerManager.Instance.OnChangeProfilePicture -= HandleOnChangeProfilePicture;
        ServerManager.Instance.OnProfilePictureUpdate -= HandleOnProfilePictureUpdate;
        ServerManager.Instance.OnGetAchievementList -= HandleOnGetAchievementList;
		ServerManager.Instance.OnGetPlayerProperty -= InitializeProperty;
		base.OnLeaveScene();
	}

	#region Button Function
	public void ShowSettingsPopup()
	{
		SoundManager.instance.PlayButtonSound();

		PopupManager.Instance.ShowPopup("SettingsPopup");
	}

	public void GoToFriendsScene()
	{
		SoundManager.instance.PlayButtonSound();

		SceneManager.LoadScene("FriendsScene");
	}

	public void GoToStoreScene(int tab)
	{
		SoundManager.instance.PlayButtonSound();
		SceneManager.LoadScene("StoreScene");
	}

	/// <summary>
	/// Returns to the previous scene. When no previous scene name is stored, it goes to the main
	/// menu.
	/// </summary>
	public void BackClick()
	{
		SoundManager.instance.PlayButtonSound();

		if (SceneManager.LastSceneName != string.Empty)
		{
			SceneManager.LoadScene(SceneManager.LastSceneName);
		}
		else
		{
			SceneManager.LoadScene("MainMenuScene");
		}
	}

	public void SignInClick()
	{
		SoundManager.instance.PlayButtonSound();

		// The popup is cast to FacebookSignUpPopup so that its sign-up reward text can be filled
		// in as soon as it opens.
		FacebookSignUpPopup SignUpPopup = PopupManager.Instance.ShowPopup("FacebookSignUpPopup") as FacebookSignUpPopup;
		SignUpPopup.SetSignUpRewardText();
	}

	public void SignOutClick()
	{
		SoundManager.instance.PlayButtonSound();

		PopupManager.Instance.ShowPopup("SignOutPopup");
	}

	public void ChangeNicknameClick()
	{
		SoundManager.instance.PlayButtonSound();

		// Guests cannot edit their profile. They are shown the sign-in prompt instead of the
		// editor, and the two handlers below follow the same rule.
		if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
		{
			//show login only popup
			PopupManager.Instance.ShowPopup("NeedSignInPanel");
		}
		else
		{
			PopupManager.Instance.ShowPopup("NicknamePopup");
		}

	}

	public void ChangeProfilePictureClick()
	{
		SoundManager.instance.PlayButtonSound();

		if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
		{
			//show login only popup
			PopupManager.Instance.ShowPopup("NeedSignInPanel");
		}
		else
		{
			PopupManager.Instance.ShowPopup("UploadPicturePopup");
		}
	}
	public void ChangePersonalMessageClick()
	{
		SoundManager.instance.PlayButtonSound();

		if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
		{
			//show login only popup
			PopupManager.Instance.ShowPopup("NeedSignInPanel");
		}
		else
		{
			PopupManager.Instance.ShowPopup("PersonalMessagePopup");
		}
	}

	public void BuyCoinsButtonClick()
	{
		SoundManager.instance.PlayButtonSound();
		SceneManager.LoadScene("StoreScene");
	}

	public void BuyDiamondButtonClick()
	{
		SoundManager.instance.PlayButtonSound();
		SceneManager.LoadScene("StoreScene");
	}

	/// <summary>
	/// When the back key is pressed, any open popups are closed first; only when no popup is
	/// showing does the key leave the scene through BackClick.
	/// </summary>
	public void BackFunc()
	{
		if (AndroidKeyFunction.isBackButton())
		{
			if (PopupManager.Instance.IsShowCheckForAllPopups())
			{
				PopupManager.Instance.HideAllPopups(string.Empty);
			}
			else
			{
				BackClick();
			}
		}
	}

	public void Message_Click()
	{
		SoundManager.instance.PlayButtonSound();
		PopupManager.Instance.ShowPopup("MessagePopup");
	}

	#endregion

	/// <summary>
	/// This overload takes no parameter and always plays the click sound; the bool overload lets a
	/// caller switch tabs without the sound. The other tabs follow the same pattern.
	/// </summary>
	public void HistoryTab_Click()
	{
		HistoryTab_Click(true);
	}

	public void HistoryTab_Click(bool playSFX)
	{
		if (playSFX) {
			SoundManager.instance.PlayButtonSound();
		}

		this.HistoryContent.SetActive(true);
		this.PropertyContent.SetActive(false);
		this.ArchiveContent.SetActive(false);

		this.HistoryButtonText.color = Color.yellow;
		// The inactive tab labels are white at an alpha of 140 out of 255, about 55 percent
		// opacity, while the active tab label is yellow.
		this.PropertyButtonText.color = new Color32(255, 255, 255, 140);
		this.ArchiveButtonText.color = new Color32(255, 255, 255, 140);

	}

	public void PropertyTab_Click()
	{
		PropertyTab_Click(true);
	}

	public void PropertyTab_Click(bool playSFX)
	{
		if (playSFX) {
			SoundManager.instance.PlayButtonSound();
		}

		this.HistoryContent.SetActive(false);
		this.PropertyContent.SetActive(true);
		this.ArchiveContent.SetActive(false);

		this.HistoryButtonText.color = new Color32(255, 255, 255, 140);
		this.PropertyButtonText.color = Color.yellow;
		this.ArchiveButtonText.color = new Color32(255, 255, 255, 140);

		// The property list is fetched only while CheckProperty is false. The spinner stays up
		// until InitializeProperty hides it.
		if (!CheckProperty)
		{
			this.LoadingCircle.SetActive(true);
			// The handler is subscribed before the request is sent so the reply cannot be missed.
			// InitializeProperty unsubscribes itself, so each request is handled once.
			ServerManager.Instance.OnGetPlayerProperty += InitializeProperty;
			ServerManager.Instance.GetPlayerPropertyData(data.PlayerID);

			this.CheckProperty = true;
		}
	}

	public void ArchiveTab_Click()
	{
		ArchiveTab_Click(true);
	}

	public void ArchiveTab_Click(bool playSFX)
	{
		if (playSFX)
		{
			SoundManager.instance.PlayButtonSound();
		}

		this.HistoryContent.SetActive(false);
		this.PropertyContent.SetActive(false);
		this.ArchiveContent.SetActive(true);

		this.HistoryButtonText.color = new Color32(255, 255, 255, 140);
		this.PropertyButtonText.color = new Color32(255, 255, 255, 140);
		this.ArchiveButtonText.color = Color.yellow;

		// An empty or missing cache shows the spinner and requests the achievement list, which is
		// answered through HandleOnGetAchievementList. A filled cache is shown at once without a
		// server call.
		if (cachedAchievementData == null)
		{
			cachedAchievementData = new List<UserAchievementData>();
		}
		if (cachedAchievementData.Count <= 0)
		{
			LoadingCircle.SetActive(true);
			AchievementPages.gameObject.SetActive(false);
			ServerManager.Instance.GetPlayerAchievement(ServerManager.Instance.PlayerID);
		}
		else
		{
			AchievementPages.gameObject.SetActive(true);
			AchievementPages.Setup(cachedAchievementData);
		}
	}

	/// <summary>
	/// Handles the property reply, which must be a JSON object with a "Total" count and a "Data"
	/// array of entries that each have a PropertyID and a Quantity. The panel is rebuilt from
	/// scratch, one page for every nine items.
	/// </summary>
	public void InitializeProperty(string jsonData)
	{
		// Unsubscribes first, so that a later reply cannot reach this scene unless a new request
		// has subscribed again.
		ServerManager.Instance.OnGetPlayerProperty -= InitializeProperty;
		this.LoadingCircle.SetActive(false);

		JObject json = JObject.Parse(jsonData);
		int totalAmount = (int)json["Total"];

		// The panel is cleared before the total is checked, so an empty result also removes the
		// pages from an earlier load.
		ClearPropertyPanel();
		if (totalAmount > 0)
		{
			this.notification.gameObject.SetActive(false);
			JArray array = JArray.Parse(json["Data"].ToString());

			int itemPerGrid = 9;
			// With 20 items, CeilToInt(20 / 9f) gives 3 pages: FirstPropertyGrid plus two new
			// containers.
			PropertyGridCount = Mathf.CeilToInt(totalAmount / (float)itemPerGrid);
			PropertyGrid = new List<ProfilePropertyContainer>();
			PropertyGrid.Add(FirstPropertyGrid);
			for (int i = 0; i < PropertyGridCount - 1; i++)
			{
				// Each extra page is a new copy of the ProfilePropertyContainer prefab loaded from
				// Resources, placed under PropertyPanel.
				GameObject temp = (GameObject)Resources.Load("Prefabs/ProfilePropertyContainer");
				temp = Instantiate(temp);
				temp.transform.SetParent(PropertyPanel);
				// SetParent keeps the world transform by default, which can change the local
				// scale, so the scale is set back to 1.
				temp.transform.localScale = new Vector3(1f, 1f, 1f);

				ProfilePropertyContainer newContainer = temp.GetComponent<ProfilePropertyContainer>();
				PropertyGrid.Add(newContainer);
			}
			CurrentPropertyGrid = PropertyGrid[0];

			// Item i goes to page i / 9, so with 20 items, items 0 to 8 fill page 0, items 9 to 17
			// fill page 1 and items 18 and 19 go to page 2. The Data array must hold at least
			// Total entries.
			for (int i = 0; i < totalAmount; i++)
			{
				int PropertyID = (int)array[i]["PropertyID"];
				int quantity = (int)array[i]["Quantity"];

				PropertyGrid[i / itemPerGrid].AddNewProperty(PropertyID, quantity, false);
			}

			// Dots are shown for the built pages and hidden for the rest. All of them are dimmed
			// to alpha 100, and then the first dot is set to full alpha to mark page 0.
			for (int i = 0; i < PageIndicator.Length; i++)
			{
				if (i < PropertyGridCount)
				{
					PageIndicator[i].gameObject.SetActive(true);
				}
				else
				{
					PageIndicator[i].gameObject.SetActive(false);
				}
				PageIndicator[i].color = new Color32(255, 255, 255, 100);
			}
			PageIndicator[0].color = new Color32(255, 255, 255, 255);
		}
		else
		{
			notification.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Dims every page dot and lights the one at index, which must be inside the PageIndicator
	/// array.
	/// </summary>
	public void ResetPageIndicator(int index)
	{
		for (int i = 0; i < PageIndicator.Length; i++)
		{
			PageIndicator[i].color = new Color32(255, 255, 255, 100);
		}
		PageIndicator[index].color = new Color32(255, 255, 255, 255);
	}

	/// <summary>
	/// Removes the extra property pages and hides all page dots, leaving the panel ready to be
	/// rebuilt by InitializeProperty.
	/// </summary>
	public void ClearPropertyPanel()
	{
		// Children are walked from the last index down to the first; Unity's Destroy takes effect
		// only at the end of the frame, so the children stay in place during the loop.
		for (int i = PropertyPanel.childCount - 1; i >= 0; i--)
		{
			// Children named "Default" are kept; every other child of the panel is destroyed.
			if (PropertyPanel.GetChild(i).name != "Default")
			{
				Destroy(PropertyPanel.GetChild(i).gameObject);
			}
		}
		// The first page is not destroyed but emptied, so it can take items again in the next
		// load.
		FirstPropertyGrid.Clear();

		for (int i = 0; i < PageIndicator.Length; i++)
		{
			PageIndicator[i].gameObject.SetActive(false);
		}
	}
}

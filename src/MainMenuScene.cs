/*
 * Runs the main lobby screen. Start swaps in Chinese art when that language is active, attaches
 * handlers to ServerManager events, and requests user data. When the master server is connected,
 * it also asks for hot time data and play-now room parameters. The room request is resent every 10
 * seconds until OnGetAllRoomParams arrives. SetPlayNow then checks the selected room against
 * RoomTypeManager data and the player's coins, and draws the play-now widget from the shared
 * GlobalVariables.selectedPlayNowData. Most methods that load another scene first stop
 * ServerManager's protocol coroutine, and OnLeaveScene removes the four handlers Start added.
 */
using System;
using Facebook.Unity;
using Fabric.Crashlytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScene : Scene
{
    /// <summary>
    /// Assigned in Start, so it points at the lobby that started most recently.
    /// </summary>
    public static MainMenuScene Instance;
    public Image GlassEffect;

    /// -------------ROOM-------------
    public ProfileObject PlayerProfile;
    public Sprite signupResCN;
    public Image signupImage;
    public Sprite shopEventResCN;
    public Image shopEventImage;
    public GameObject buyCoinButton;
    public GameObject buyCoinButtonCN;
    public GameObject playNowAni;
    public GameObject playNowAniCN;
    public Image findRoomButtonImage;
    public Image tournamentButtonImage;

    public GameObject guestSignupPanel;
    public Text signupFreeCoinsText;
    public Text signupText;
    public static int showNews = 1;
    /// <summary>
    /// When 1, Start opens the news popup unless the WEBVIEWSHOW preference already holds today's
    /// month-day value.
    /// </summary>
    public static int forceShowNews = 0;


    // PlayNow info
    public Sprite girlRes1;
    public Sprite girlRes2;
    public Sprite girlRes3;
    public Image PlayNowGirlImage;
    public EditPlayNowPanel editPlayNowPanel;
    public Text playNowMoneyText;

    public Sprite fastIconRes;
    public Sprite normalIconRes;
    public Sprite missionIconRes;
    public Sprite noneMissionIconRes;
    public Image playNowSpeedIcon;
    public Image playNowMissionIcon;

    // HotTime
    public Sprite hotTimeBGResCN;
    public Image hotTimeImage;
    public GameObject hotTimeObject;
    public Text hotTimeBtnText;
    public Text[] hotTimeToolText; // 0 title, 1 time left, 2 tax reduction, 3 reward notice
    public GameObject hotTimeTipsObject;

    // loading panel
    public GameObject _loading;
    public ThirdPartyListView thirdPartyListView;


    // League
    public Image leagueButtonImage;
    public Sprite leagueOpenNowRes;

    public Sprite lobbyBG; // For draker layout

    public GameObject buttonRoot;
    public Text leagueLeftTime;
    public Image leagueIcon;
    public Text leagueRank;

    public Text _doneText;

    /// <summary>
    /// False from the moment a room-parameter request is sent until its reply is handled;
    /// CheckRoomParams reads it to decide whether to resend.
    /// </summary>
    private bool getRoomParams = false;
    static private QuestionPopup.OnFinished uq;

    public void SetupString()
    {
        _doneText.text = StringDataManager.GetString("SCENES", "MAIN_DONE");
    }

    private void Start()
    {
        Instance = this;
        /// FCM Token
        FCMManager.instance.Subscribe();
        // The referrer log is sent once, and the value is then cleared so a later Start does not
        // send it again.
        if (ReferrerReceiver.Instance.referrer != string.Empty)
        {
            ServerManager.Instance.SendProtocol(new addGoogleCPGLog());
            ReferrerReceiver.Instance.referrer = string.Empty;
        }
        // Coroutines on the game-server response object are stopped before its GameObject is
        // destroyed, because Destroy only takes effect at the end of the frame.
        GameServerResponse.Instance.StopAllCoroutines();
        Destroy(GameServerResponse.Instance.gameObject);

        // Only the Chinese branch replaces the signup, shop event and hot time sprites; other
        // languages keep the sprites set in the inspector and only switch which button and
        // animation objects are active.
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            signupImage.sprite = signupResCN;
            buyCoinButton.SetActive(false);
            buyCoinButtonCN.SetActive(true);
            playNowAni.SetActive(false);
            playNowAniCN.SetActive(true);
            shopEventImage.sprite = shopEventResCN;
            hotTimeImage.sprite = hotTimeBGResCN;
        }
        else
        {
            buyCoinButton.SetActive(true);
            buyCoinButtonCN.SetActive(false);
            playNowAni.SetActive(true);
            playNowAniCN.SetActive(false);
        }

        GlobalVariables.isTournament = false;
        signupFreeCoinsText.text = StringDataManager.GetString("SCENES", "MAIN_SIGNUP_BONUS_3");
        signupText.text = CapsaUtilities.ConvertDisplayNumber(SignupEvtData.facebookGold);

        ServerManager.Instance.inAPPCheck ();

        // Hands screen dimming back to the device's own setting.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        // Multi language
        SetupString();

        // Handlers are attached before GetUserData is requested, so the reply reaches both this
        // scene and the profile object.
        ServerManager.Instance.OnGetUserData += OnGetUserData;
        ServerManager.Instance.OnGetUserData += PlayerProfile.OnGetUserData;
        ServerManager.Instance.OnProfilePictureUpdate += OnProfilePictureUpdate;
        ServerManager.Instance.ServerLoginAction += OnServerLogin;


        ServerManager.Instance.GetUserData();
        ServerManager.nowLauncher = false;
        Debug.Log(ServerManager.Instance.MasterServer.IsConnected);
        // Hot Time

        if (ServerManager.Instance.MasterServer.IsConnected)
        {
            GetHotTime();
            GetAllRoomParams();
        }
        Crashlytics.SetUserIdentifier(ServerManager.Instance.PlayerData.LoginID);
        Crashlytics.SetUserName(ServerManager.Instance.PlayerData.Nickname.ToString());
        if (forceShowNews == 1)
        {
            var now = DateTime.Now;
            int m = now.Month;
            int d = now.Day;
            // Packs today's date as month*100+day, for example 7 March gives 3*100+7 = 307, for
            // comparison with the saved WEBVIEWSHOW value.
            int MMdd = m * 100 + d;
            int val = PlayerPrefs.GetInt("WEBVIEWSHOW", 0);
            Debug.Log(val);
            // A saved value equal to today's number means the news was already handled today, so
            // the popup is skipped.
            if (val > 0 && MMdd == val)
            {
                return;
            }
            PlayerPrefs.SetInt("WEBVIEWSHOW", 0);
            WebViewPopup.OpenNewsPopup();
        }
    }



    public void GetHotTime()
    {
        // The callback is assigned rather than added, so it replaces any earlier hot time handler;
        // the request carries an empty parameter object.
        ServerManager.Instance.OnHotTimeEventData = OnGetHotTimeEvent;
        ISFSObject obj = new SFSObject();
        ExtensionRequest request = new ExtensionRequest("getHotTime", obj);
        ServerManager.Instance.MasterServer.Send(request);
    }


    // Get play now rooms
    public void GetAllRoomParams()
    {
        // Clears the flag and cancels any pending check so that only one timer is pending. If no
        // reply comes within 10 seconds, CheckRoomParams calls this method again, which repeats
        // until a reply arrives.
        getRoomParams = false;
        CancelInvoke("CheckRoomParams");
        Invoke("CheckRoomParams", 10f);
        _loading.SetActive(true);
        // Stays hidden until SetPlayNow enables it again after the reply.
        PlayNowGirlImage.enabled = false;

        ISFSObject obj = new SFSObject();
        // The player's in-hand coin count is sent as the request's only parameter.
        obj.PutLong("Coins", ServerManager.Instance.PlayerData.InHandMoney);
        ExtensionRequest request = new ExtensionRequest("GetAllRoomParams", obj);
        ServerManager.Instance.MasterServer.Send(request);
    }


    // called when get all 3 level rooms complete
    public void OnGetAllRoomParams()
    {
        // Setting the flag and cancelling the pending check stop the 10-second retry loop.
        getRoomParams = true;
        CancelInvoke("CheckRoomParams");
        // The edit panel is only told about the new parameters while it is open.
        if (editPlayNowPanel.gameObject.activeSelf)
        {
            editPlayNowPanel.OnGetAllRoomParams();
        }
        _loading.SetActive(false);
        SetPlayNow();
    }

    public void CheckRoomParams()
    {
        if (!getRoomParams)
        {
            GetAllRoomParams();
        }
    }

    public void OnGetHotTimeEvent(HotTimeEventData data)
    {
        if (data.isHotTime)
        {
            if (hotTimeObject != null)
            {
                hotTimeObject.SetActive(true);
            }


            // Example: 7500 seconds gives hours = 2 and min = (125) % 60 = 5, shown as "2h 5m".
            // Leftover seconds are dropped.
            long second = data.timeLeft;

            // leave Min
            long min = (second / 60) % 60;
            // leave hours
            long hours = second / 3600;

            string hhString = hours.ToString();
            string mmString = min.ToString();
            if (hours > 0)
                hotTimeBtnText.text = hhString + "h " + mmString + "m";
            else
            {
                // Under an hour with zero whole minutes, for example 45 seconds, is shown as "1m"
                // rather than "0m". The tooltip below reuses this adjusted string.
                if (min == 0)
                    mmString = "1";
                hotTimeBtnText.text = mmString + "m";
            }

            // Indexing up to 3 requires at least four array entries; entries left unassigned are
            // skipped.
            if (hotTimeToolText[0] != null)
                hotTimeToolText[0].text = StringDataManager.GetString("POPUPS", "HOT_TIME_EVENT_TITLE");
            if (hotTimeToolText[1] != null)
            {
                String lang = "left";
                // Indonesian gets its own suffix word; every other language gets the English
                // "left".
                if (StringDataManager.ActiveLanguages == Languages.ID)
                {
                    lang = "tersisa";
                }
                if (hours > 0)
                {
                    hotTimeToolText[1].text = hhString + "h " + mmString + "m " + lang;
                }
                else
                {
                    hotTimeToolText[1].text = mmString + "m " + lang;
                }
            }
            // The tax line is only written when a reduction is present; otherwise it keeps
            // whatever text it had.
            if (data.taxReduce > 0 && hotTimeToolText[2] != null)
                hotTimeToolText[2].text = String.Format(StringDataManager.GetString("POPUPS", "HOT_TIME_EVENT_TAX"), data.taxReduce);
            if (hotTimeToolText[3] != null)
                hotTimeToolText[3].text = String.Format(StringDataManager.GetString("POPUPS", "HOT_TIME_EVENT_NOTI"), data.current, data.rewardTime);
        }
        else
        {
            if (hotTimeObject != null)
            {
                hotTimeObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The JSON argument is ignored. Login triggers the special event data fetch and a league info
    /// request whose reply goes to OnGetMyLeagueInfo.
    /// </summary>
    public void OnServerLogin(String jsonString)
    {
        Debug.Log("OnServerLogin");

        // Special Event GiftBox
        SpecialEventController.Instance.GetSpecialEventData();

        // League
        ServerManager.Instance.SendProtocol(new GetMyLeagueInfo(OnGetMyLeagueInfo));
    }
    ///LeagueData
    public void OnGetMyLeagueInfo(GetMyLeagueInfoData data)
    {
        // Stores the league data on ServerManager so it outlives this scene, then passes it to the
        // profile widget.
        ServerManager.Instance.myLeaguerData = data;
        PlayerProfile.SetLeagueData(data);
    }
    /// -------------UPDATE-----------
    void Update()
    {
        // For BackKey function
        ExitGame();
    }

    public void UpdateCoin()
    {
        // Waits 2 seconds before refetching user data; the handlers attached in Start receive the
        // refreshed values.
        Invoke("UpdateCoinDelay", 2);
    }

    void UpdateCoinDelay()
    {
        ServerManager.Instance.GetUserData();
    }

    public void OnGetUserData()
    {
        // With no player data yet, the guest signup panel keeps its current state.
        if (ServerManager.Instance.PlayerData != null)
        {
            if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            {
                guestSignupPanel.SetActive(true);
            }
            else
            {
                guestSignupPanel.SetActive(false);
            }
        }
    }

    public void OnProfilePictureUpdate(string jsonString)
    {
        PlayerProfile.UpdateUserProfile();
    }

    public void CheckGuestStatus()
    {

    }

    // Set play now info
    public void SetPlayNowInfo(int id, SpeedMode speedMode, MissionMode missionMode, string maxBet, RoomType.Type grade, long betValue)
    {

        // Writes the caller's choice into the shared selection. SetPlayNow then replaces BaseBet,
        // BetText and type from RoomTypeManager data, and may replace id, so betValue only lasts
        // until that call; maxBet is not touched there.
        GlobalVariables.selectedPlayNowData.id = id;
        GlobalVariables.selectedPlayNowData.speed = speedMode;
        GlobalVariables.selectedPlayNowData.mission = missionMode;
        GlobalVariables.selectedPlayNowData.maxBet = maxBet;
        GlobalVariables.selectedPlayNowData.type = grade;
        GlobalVariables.selectedPlayNowData.BaseBet = betValue;
        GlobalVariables.selectedPlayNowData.BetText = RoomTypeManager.Data[id].BetText;
        SetPlayNow();
    }

    public void GoToPlayScene()
    {
        SoundManager.instance.Play(SoundManager.Channel.SFX, "Play_now_btn");

        // Set before the checks below, so it stays true even when one of them returns early.
        GlobalVariables.isPlayNow = true;
        // Checks run in this order: missing server, disconnected server, then too few coins. Each
        // one ends the method without sending PlayNow.
        if (ServerManager.Instance.MasterServer == null)
        {
            CrashlyticsLog.SetKeyValue("RestartMasterServer", "GoToPlayScene MasterServer is null");
            CrashlyticsLog.RecordCustomException("NETWORK_ERROR", "GoToPlayScene", Environment.StackTrace);
            ServerManager.Instance.RestartMasterServer();
            return;
        }
        if (!ServerManager.Instance.MasterServer.IsConnected)
        {
            CrashlyticsLog.SetKeyValue("RestartMasterServer", "GoToPlayScene MasterServer not connected");
            CrashlyticsLog.RecordCustomException("NETWORK_ERROR", "GoToPlayScene", Environment.StackTrace);
            ServerManager.Instance.RestartMasterServer();
            return;
        }
        if (ServerManager.Instance.PlayerData.InHandMoney < CapsaUtilities.MINIMUM_BET)
        {
            PopupManager.Instance.ShowQuestionPopup(
                StringDataManager.GetString("NOTIFICATION", "ROOM_NO_COIN"), "Store", "Close",
                null, delegate
                {
                    // Like the other scene changes, the protocol coroutine is stopped before the
                    // store loads.
                    ServerManager.Instance.StopSendProtocolCoroutine();
                    SceneManager.LoadScene("StoreScene");
                });
            return;
        }

        // The loading popup goes up just before the PlayNow request is sent with the current
        // selection; this method loads no scene itself.
        PopupManager.Instance.ShowLoadingPopup(StringDataManager.GetString("OTHER", "ENTERING"));
        ISFSObject obj = new SFSObject();
        obj.PutLong("BaseBet", GlobalVariables.selectedPlayNowData.BaseBet);
        obj.PutBool("HasMission", GlobalVariables.selectedPlayNowData.mission == MissionMode.On);
        obj.PutBool("FastRoom", GlobalVariables.selectedPlayNowData.speed == SpeedMode.Fast);
        ExtensionRequest request = new ExtensionRequest("PlayNow", obj);
        ServerManager.Instance.MasterServer.Send(request);
        Debug.Log("PLAY_NOW: " + DateTime.Now);


    }

    public void GoToFindRoomScene()
    {
        // When disconnected, the error is logged and a server restart is requested instead of
        // changing scenes.
        if (!ServerManager.Instance.MasterServer.IsConnected)
        {
            CrashlyticsLog.SetKeyValue("RestartMasterServer", "GoToFindRoomScene MasterServer not connected");
            CrashlyticsLog.RecordCustomException("NETWORK_ERROR", "GoToFindRoomScene", Environment.StackTrace);
            ServerManager.Instance.RestartMasterServer();
            return;
        }
        ServerManager.Instance.StopSendProtocolCoroutine();
        SceneManager.LoadScene("FindRoomScene");
    }

    public void GoToFriendsScene(FriendsTab tab = FriendsTab.MyFriends)
    {
        SoundManager.instance.PlayButtonSound();

        ServerManager.Instance.StopSendProtocolCoroutine();

        GlobalVariables.selectedFriendsTab = tab;
        SceneManager.LoadScene("FriendsScene");
    }

    public void GoToStoreScene()
    {
        SoundManager.instance.PlayButtonSound();

        ServerManager.Instance.StopSendProtocolCoroutine();

        SceneManager.LoadScene("StoreScene");
    }

    public void GoToTournamentScene()
    {
        if (!ServerManager.Instance.MasterServer.IsConnected)
        {
            CrashlyticsLog.SetKeyValue("RestartMasterServer", "GoToTournamentScene MasterServer not connected");
            CrashlyticsLog.RecordCustomException("NETWORK_ERROR", "GoToTournamentScene", Environment.StackTrace);
            ServerManager.Instance.RestartMasterServer();
            return;
        }
        SoundManager.instance.PlayButtonSound();
        ServerManager.Instance.StopSendProtocolCoroutine();
        SceneManager.LoadScene("TournamentScene");
    }

    public void QuitGame()
    {
        TapjoyIntegration.Quit();
    }

    public void ExitGame()
    {
        // Runs every frame from Update. The back key closes open popups first, then the edit
        // panel, and only otherwise shows the exit popup.
        if (AndroidKeyFunction.isBackButton())
        {
            if (PopupManager.Instance.IsShowCheckForAllPopups())
            {
                PopupManager.Instance.HideAllPopups(string.Empty);
            }
            else if (editPlayNowPanel.gameObject.activeSelf)
            {
                editPlayNowPanel.OnClose();
            }
            else
            {
                PopupManager.Instance.ShowPopup("ExitPopup");
            }
        }
    }

    public void ShowSettingsPopup()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("SettingsPopup");
    }

    public void Trial()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("SignInPopup");
    }

    public void SetPlayNow()
    {
        // selected Level is recomand or not
        if (GlobalVariables.selectedPlayNowData.id == -1)
        {
            GlobalVariables.selectedPlayNowData.id = RoomTypeManager.RecomandedRoom;
            GlobalVariables.selectedPlayNowData.BaseBet = RoomTypeManager.Data[RoomTypeManager.RecomandedRoom].BaseBet;
            GlobalVariables.selectedPlayNowData.BetText = RoomTypeManager.Data[RoomTypeManager.RecomandedRoom].BetText;
            GlobalVariables.selectedPlayNowData.type = RoomTypeManager.Data[RoomTypeManager.RecomandedRoom].type;
        }
        else
        {
            // A chosen room the player can no longer afford falls back to the recommended room.
            // Example: MinHandCoin 50000 with 20000 in hand switches id to RecomandedRoom, and
            // that room's BaseBet, BetText and type are copied.
            if (RoomTypeManager.Data[GlobalVariables.selectedPlayNowData.id].MinHandCoin > ServerManager.Instance.PlayerData.InHandMoney)
            {
                GlobalVariables.selectedPlayNowData.id = RoomTypeManager.RecomandedRoom;
            }
            GlobalVariables.selectedPlayNowData.BaseBet = RoomTypeManager.Data[GlobalVariables.selectedPlayNowData.id].BaseBet;
            GlobalVariables.selectedPlayNowData.BetText = RoomTypeManager.Data[GlobalVariables.selectedPlayNowData.id].BetText;
            GlobalVariables.selectedPlayNowData.type = RoomTypeManager.Data[GlobalVariables.selectedPlayNowData.id].type;
        }

        playNowMoneyText.text = GlobalVariables.selectedPlayNowData.BetText;

        // Set Image to meet the right Betbase level
        if (GlobalVariables.selectedPlayNowData.type == RoomType.Type.Beginner)
        {
            PlayNowGirlImage.sprite = girlRes1;
            playNowMoneyText.color = Color.yellow;
        }
        else if (GlobalVariables.selectedPlayNowData.type == RoomType.Type.Expert)
        {
            PlayNowGirlImage.sprite = girlRes2;
            playNowMoneyText.color = new Color(1f, 0.4f, 0f, 1f);
        }
        else
        {
            PlayNowGirlImage.sprite = girlRes3;
            playNowMoneyText.color = Color.red;
        }
        // Enables again the image that GetAllRoomParams hid while waiting.
        PlayNowGirlImage.enabled = true;


        // Any speed other than Normal gets the fast icon, and any mission mode other than On gets
        // the no-mission icon.
        if (GlobalVariables.selectedPlayNowData.speed == SpeedMode.Normal)
        {
            playNowSpeedIcon.sprite = normalIconRes;
        }
        else
        {
            playNowSpeedIcon.sprite = fastIconRes;
        }

        if (GlobalVariables.selectedPlayNowData.mission == MissionMode.On)
        {
            playNowMissionIcon.sprite = missionIconRes;
        }
        else
        {
            playNowMissionIcon.sprite = noneMissionIconRes;
        }
    }

    public void Gift_Click()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("GiftBoxPopup");
    }

    public void DailySpin_Click()
    {
        SoundManager.instance.PlayButtonSound();
        // Guests, detected by LoginType equal to "Guest", are sent to the sign-in panel instead of
        // the spin popup.
        if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
        {
            PopupManager.Instance.ShowPopup("NeedSignInPanel");
        }
        else
        {
            PopupManager.Instance.ShowPopup("SpinPopup");
        }
    }

    public void DailyLogin_Click()
    {
        SoundManager.instance.PlayButtonSound();
        if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
        {
            PopupManager.Instance.ShowPopup("NeedSignInPanel");
            return;
        }
        // The count request is sent and the popup opens straight away, without waiting for a
        // reply.
        ServerManager.Instance.GetDailyLoginCount();
        PopupManager.Instance.ShowPopup("DailyLoginRewardPopup");
    }

    public void FreeCoin_Click()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("FreeCoinsPopup");
    }

    public void SignUp_Click()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("SignUpPopup");
    }

    public void Message_Click()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("MessagePopup");
    }

    public override void OnLeaveScene()
    {
        base.OnLeaveScene();
        // Removes the same four subscriptions Start added. The hot time callback was assigned
        // rather than added, so it is not removed here.
        ServerManager.Instance.OnGetUserData -= OnGetUserData;
        ServerManager.Instance.OnGetUserData -= PlayerProfile.OnGetUserData;
        ServerManager.Instance.OnProfilePictureUpdate -= OnProfilePictureUpdate;
        ServerManager.Instance.ServerLoginAction -= OnServerLogin;
    }

    // Edit play now room
    public void OnEditButtonClick()
    {
        // Adding sound effect.
        SoundManager.instance.Play(SoundManager.Channel.SFX2, "play_now_edit_btn");

        editPlayNowPanel.Show();
        // Deactivates the whole GameObject. This is separate from the Image.enabled flag that
        // GetAllRoomParams and SetPlayNow toggle.
        PlayNowGirlImage.gameObject.SetActive(false);
    }

    public void clickSpecailOffer()
    {
        SoundManager.instance.PlayButtonSound();
        if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
        {
            PopupManager.Instance.ShowPopup("NeedSignInPanel");
            return;
        }
        // Android and the Windows editor get the tip popup; every other platform opens the payment
        // web view.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            PopupManager.Instance.ShowPopup("SpecialOfferTipPopup");
        }
        else
        {
            WebViewPopup.OpenPaymentPopup();
        }
    }

    public void OnSignUpEventClick()
    {
        SoundManager.instance.PlayButtonSound();
        // The popup returned by ShowPopup is cast with "as" and used at once to fill in the signup
        // reward text.
        FacebookSignUpPopup popup = PopupManager.Instance.ShowPopup("FacebookSignUpPopup") as FacebookSignUpPopup;
        popup.SetSignUpRewardText();
    }

    public void OnHotTimeClick()
    {
        SoundManager.instance.PlayButtonSound();
        hotTimeTipsObject.SetActive(true);
    }

    public void OnHotTimeCloseClick()
    {
        hotTimeTipsObject.SetActive(false);
    }


    public void OnLimitedOfferClick()
    {
        SoundManager.instance.PlayButtonSound();
        // The reply is handled by OnGetLimitedOfferInfo.
        ServerManager.Instance.SendProtocol(new GetLimitedOfferInfo());
    }

    public void OnGetLimitedOfferInfo(string json)
    {
        Debug.Log(json);
        JObject o = JObject.Parse(json);


        // -1, there is no available product
        if ((int)o["productKey"] == -1)
        {
            string message = string.Empty;
            if (StringDataManager.ActiveLanguages == Languages.EN)
            {
                message = "There is no available limited offer now.";
            }
            else
            {
                message = "Saat ini tidak ada limited offer yang tersedia.";
            }
            PopupManager.Instance.ShowFadeMessagePopup(message, new Color(124.0f / 255, 239.0f / 255, 255.0f / 255), 2.0f);
            return;

        }

        // Only when an offer exists is the whole JSON turned into typed data for the popup.
        GetLimitedOfferInfoData data = JsonConvert.DeserializeObject<GetLimitedOfferInfoData>(json);
        LimitedOfferPopup popup1 = PopupManager.Instance.ShowPopup("LimitedOfferPopup") as LimitedOfferPopup;
        popup1.SetData(data);
    }

    public void OnFBInviteClick()
    {
        Debug.Log("OnFBInviteClick");
        SoundManager.instance.PlayButtonSound();
        // Selects the invite tab in the same shared field that GoToFriendsScene writes before
        // loading the friends scene.
        GlobalVariables.selectedFriendsTab = FriendsTab.InviteFacebookFriends;
        SceneManager.LoadScene("FriendsScene");
    }

    public void OnInvitePopup()
    {
        PopupManager.Instance.ShowPopup("FaceBookInvitePopup");
    }

    public void OnVIPLoungeClick()
    {
        SoundManager.instance.PlayButtonSound();
        ServerManager.Instance.SendProtocol(new GetVipLounge());
    }

    public void OnClickCardPack()
    {
        PopupManager.Instance.ShowPopup("CardPackPopup");
    }

    public void OnAyamClick()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("AyamBankPopup");
    }

    public void OnLeagueLounge()
    {
        SoundManager.instance.PlayButtonSound();
        // Guests get the sign-in panel instead of the league lounge.
        if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
        {
            PopupManager.Instance.ShowPopup("NeedSignInPanel");
            return;
        }
        PopupManager.Instance.ShowPopup("LeagueLounge");
    }
}

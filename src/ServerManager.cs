using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// Keeps one persistent instance that holds the server addresses, the login state and the player
/// data, sends every web request (SendProtocol) and owns the two SmartFox connections: the lobby
/// ("master") server and the game server. Its own web calls use the method name as the Action and
/// the arguments as properties named after the parameters; each raises its callback with the
/// reply.
/// </summary>
public class ServerManager : MonoBehaviour
{
    private static ServerManager instance;

    /// <summary>
    /// Set while the app restarts itself through LoadingScene after a lost connection.
    /// </summary>
    public static bool nowLauncher;

    /// <summary>
    /// First access creates the manager on its own object, keeps it across scene loads and reads
    /// the settings, so the addresses are there before the first request is built.
    /// </summary>
    public static ServerManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject("ServerManager");
                instance = obj.AddComponent<ServerManager>();
                DontDestroyOnLoad(obj);
                instance.Initialize();
            }

            return instance;
        }
    }

    /// <summary>
    /// Destroys the persistent object with its connections, so the next Instance starts afresh.
    /// </summary>
    public static void RemoveGameObject()
    {
        if (instance != null)
        {
            instance.DisconnectAllServer();
            Destroy(instance.gameObject);
            instance = null;
        }
    }

    #region Addresses and device values
    public string versionCheckUrl;
    public string authServerUrl;
    public string gameDataServerUrl;
    public string contentServerUrl;
    public string _3rdPartyPaymentUrl;
    private string masterServerHost;
    private int masterServerPort;
    private string zone;

    public string loginOS;
    public string countryCode = "ID";
    public string gameInternalCode = "1";
    public string gcmKey = string.Empty;
    public string apnsKey = string.Empty;
    public string _FCMKey = string.Empty;
    #endregion

    #region Login and player state
    public AccountType accountType;
    public Action<string> ServerLoginAction;
    public UserProfileData PlayerData;
    public int PlayerID;
    public Texture2D PlayerPhoto;
    public GetMyLeagueInfoData myLeaguerData;
    public int CrashLog;
    public int UnreadMessage;
    public int FriendRequest;
    public int totalInvite;
    public List<int> BlockedChatID = new List<int>();
    public List<int> RestrictedInviteID = new List<int>();
    public string testMessage;

    /// <summary>
    /// A saved login token means this device already has an account.
    /// </summary>
    public bool IsRegistered
    {
        get { return !string.IsNullOrEmpty(PlayerPrefs.GetString("CapsaSaveData")); }
    }
    #endregion

    #region SmartFox connections
    public SmartFox MasterServer;
    public SmartFox GameServer;
    public int CurrentRoomKey;
    public string gameServerIP;
    /// <summary>
    /// Seconds left before the game server counts as silent; every "TestTick" sets it back to 15.
    /// </summary>
    public float checkPing = 15f;
    public bool _stopReconnect;
    #endregion

    #region Callbacks
    public Action<string> OnServerError;
    public Action OnGetUserData;
    public Action<string> OnProfilePictureUpdate;
    public Action<string> OnChangeProfilePicture;
    public Action OnProfileNickEdit;
    public Action OnProfilePerEdit;
    public Action<string> OnGetPlayerData;
    public Action<string> OnGetPlayerProfileArray;
    public Action<string> OnGetPlayerProfileArrayFail;
    public Action<string> OnGetFriendList;
    public Action<string> OnGetSearchFriendResult;
    public Action<string> OnGetFriendRequestList;
    public Action<string> OnListAllMyFriends;
    public Action<string> OnLoadAllMessages;
    public Action<string> OnReadMessage;
    public Action<string> OnDeleteMessages;
    public Action<string> OnComposeMessageByNickname;
    public Action<string> OnBlockPlayer;
    public Action<string> OnUnblockPlayer;
    public Action<string> OnLoadBlockList;
    public Action<string> OnListMyGift;
    public Action<string> OnAcceptGift;
    public Action<string> OnCompleteSendGift;
    public Action<string> OnSellProperty;
    public Action<string> OnGetUserPropertyList;
    public Action<string> OnGetPlayerProperty;
    public Action<string> OnGetAchievementList;
    public Action<string> OnInputReferralCodeSuccess;
    public Action<string> OnGetBankruptRecoveryCoin;
    public Action<string> OnGetBankruptRecoveryCoinFail;
    public Action<HotTimeEventData> OnHotTimeEventData;
    public Action<string> OnGetCSHistory;
    public Action<string> OnGetCSChat;
    public Action<string> OnGetCSReadCheck;
    public Action<string> OnGetCSStatus;

    public Action<BillingResult, string> GooglePaymentRequestSuccess;
    public Action<BillingResult, string> GooglePaymentRequestFailed;
    public Action<string> AyamePaymentRequestSuccess;
    public Action<string> AyamPaymentRequestFailed;
    public Action<string> OnIOSBilllingSuccess;
    public Action<string> OnIOSBilllingFailed;
    public Action<string> OnIOSBilllingCallback;
    public Action<string> OnIOSBilllingCallbackFail;
    #endregion

    private List<Coroutine> _sendCoroutines = new List<Coroutine>();

    /// <summary>
    /// The first address comes from Settings/ServerSettings, replaced by CAPSA_SERVER_URL when that
    /// is set; the other addresses arrive with the GetVersion reply (GetUrlInfo).
    /// </summary>
    private void Initialize()
    {
        TextAsset settings = Resources.Load<TextAsset>("Settings/ServerSettings");
        if (settings != null)
        {
            JObject data = JObject.Parse(settings.text);
            versionCheckUrl = (string)data["versionCheckUrl"];
            authServerUrl = (string)data["authServerUrl"];
        }

        string serverUrl = Environment.GetEnvironmentVariable("CAPSA_SERVER_URL");
        if (!string.IsNullOrEmpty(serverUrl))
        {
            versionCheckUrl = serverUrl;
            authServerUrl = serverUrl;
        }

        loginOS = Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android";
        // "AccountType" 1 is a Facebook account, 0 (or none) a game server account.
        accountType = PlayerPrefs.GetInt("AccountType", 0) == 1 ? AccountType.Facebook : AccountType.GameServer;

        MasterServer = new SmartFox();
        GameServer = new SmartFox();

        // Google billing is set up once at start, so purchases and unfinished orders reach BillingManager.
        if (Application.platform == RuntimePlatform.Android)
        {
            BillingManager.instance.init();
        }
    }

    private void Update()
    {
        MasterServer.ProcessEvents();
        GameServer.ProcessEvents();

        // A silent game server leaves the room's connection view unstable until the next tick.
        if (GameServer.IsConnected && checkPing > 0f)
        {
            checkPing -= Time.deltaTime;
            if (checkPing <= 0f && RoomScene.Instance != null)
            {
                RoomScene.Instance.inRoomConnectingView.SetState(InRoomConnectingView.State.Unstable);
            }
        }
    }

    private void OnDestroy()
    {
        DisconnectAllServer();
    }

    public bool IsTestServer()
    {
        return false;
    }

    /// <summary>
    /// Takes the server addresses from the GetVersion reply: a web address is its Url followed by
    /// the path in extrainfo; the master server's extrainfo is its zone.
    /// </summary>
    public void GetUrlInfo(string json)
    {
        GetVersionData data = JsonConvert.DeserializeObject<GetVersionData>(json);
        ServerAddressInfo info = data.serverAddressInfo;

        gameDataServerUrl = info.webApi.Url + info.webApi.extrainfo;
        contentServerUrl = info.contentServer.Url + info.contentServer.extrainfo;
        _3rdPartyPaymentUrl = info._3rdPartyPayment.Url + info._3rdPartyPayment.extrainfo;
        masterServerHost = info.masterServer.address;
        masterServerPort = info.masterServer.port;
        zone = info.masterServer.extrainfo;
    }

    #region Web API
    /// <summary>
    /// Posts the request's SendObject, encrypted, as the form field "Data" to its url (the game
    /// data URL when it has none). A reply carrying an ErrorCode goes to OnError and, unless the
    /// request skips errors, to OnServerError; any other reply goes to OnResponse.
    /// </summary>
    public void SendProtocol(ProtocolBase protocol)
    {
        _sendCoroutines.Add(StartCoroutine(SendProtocolCoroutine(protocol)));
    }

    public void StopSendProtocolCoroutine()
    {
        foreach (Coroutine coroutine in _sendCoroutines)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }
        _sendCoroutines.Clear();
    }

    private IEnumerator SendProtocolCoroutine(ProtocolBase protocol)
    {
        string url = string.IsNullOrEmpty(protocol.url) ? gameDataServerUrl : protocol.url;

        WWWForm form = new WWWForm();
        form.AddField("Data", Encrypt.EncryptAES(protocol.SendObject.ToString(Formatting.None)));
        WWW www = new WWW(url, form);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("SendProtocol " + protocol.SendObject["Action"] + " : " + www.error);
            yield break;
        }

        string json = Encrypt.DecryptAES(www.text);
        JToken reply = JToken.Parse(json);

        if (reply is JObject && reply["ErrorCode"] != null)
        {
            protocol.OnError(json);
            if (!protocol.skipError && OnServerError != null)
            {
                OnServerError(json);
            }
        }
        else
        {
            protocol.OnResponse(json);
        }
    }

    /// <summary>
    /// A request of the manager's own: the Action, the saved token and the given properties, with
    /// the reply handed to the given callbacks.
    /// </summary>
    private class ServerRequest : ProtocolBase
    {
        private Action<string> _onResponse;
        private Action<string> _onError;

        public ServerRequest(string action, Action<string> onResponse, Action<string> onError, params JProperty[] properties) : base()
        {
            SendObject = new JObject(
                new JProperty("Action", action),
                new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
            );
            foreach (JProperty property in properties)
            {
                SendObject.Add(property);
            }
            _onResponse = onResponse;
            _onError = onError;
        }

        public override void OnResponse(string json)
        {
            if (_onResponse != null)
            {
                _onResponse(json);
            }
        }

        public override void OnError(string json)
        {
            if (_onError != null)
            {
                _onError(json);
            }
        }
    }

    private void Send(string action, Action<string> onResponse, params JProperty[] properties)
    {
        SendProtocol(new ServerRequest(action, onResponse, null, properties));
    }

    private static void Raise(Action<string> callback, string json)
    {
        if (callback != null)
        {
            callback(json);
        }
    }

    /// <summary>
    /// The message of an error reply in the active language.
    /// </summary>
    private static string ErrorText(string json)
    {
        ErrorReport report = JsonConvert.DeserializeObject<ErrorReport>(json);
        if (report.ErrorMessage != null && report.ErrorMessage.Count > (int)StringDataManager.ActiveLanguages)
        {
            return report.ErrorMessage[(int)StringDataManager.ActiveLanguages];
        }
        return report.ErrorCode;
    }

    /// <summary>
    /// Replies that change the coin balance carry the new total.
    /// </summary>
    private void UpdateInHandMoney(string json)
    {
        JToken money = JObject.Parse(json)["InHandMoney"];
        if (money != null && PlayerData != null)
        {
            PlayerData.InHandMoney = (long)money;
        }
    }
    #endregion

    #region Login
    /// <summary>
    /// Keeps the token, player id and account type of a login reply, then logs in to the master
    /// server; ServerEvents.OnMasterServerLogin follows when that is done.
    /// </summary>
    public void SetLoginInfo(string json)
    {
        JObject data = JObject.Parse(json);

        PlayerPrefs.SetString("CapsaSaveData", (string)data["Token"]);
        PlayerID = (int)data["PlayerID"];
        accountType = (string)data["LoginType"] == "Facebook" ? AccountType.Facebook : AccountType.GameServer;
        PlayerPrefs.SetInt("AccountType", accountType == AccountType.Facebook ? 1 : 0);
        PlayerPrefs.Save();

        RestartMasterServer();
    }

    private void OnLogin(string json)
    {
        SetLoginInfo(json);
        Raise(ServerLoginAction, json);
    }

    public void LoginToServer(string id, string password, string loginType)
    {
        SendProtocol(new ServerRequest("LoginToServer", OnLogin, null,
            new JProperty("id", id),
            new JProperty("password", password),
            new JProperty("loginType", loginType)) { url = authServerUrl });
    }

    public void RegisterToServer(string id, string password, GenderType gender, string email)
    {
        SendProtocol(new ServerRequest("RegisterToServer", OnLogin, null,
            new JProperty("id", id),
            new JProperty("password", password),
            new JProperty("gender", gender),
            new JProperty("email", email)) { url = authServerUrl });
    }

    public void LoginToServerWithFacebook(string id, string firstName, string lastName, string fbToken, string tokenForBusiness, GenderType gender, string email)
    {
        SendProtocol(new ServerRequest("LoginToServerWithFacebook", OnLogin, null,
            new JProperty("id", id),
            new JProperty("firstName", firstName),
            new JProperty("lastName", lastName),
            new JProperty("fbToken", fbToken),
            new JProperty("tokenForBusiness", tokenForBusiness),
            new JProperty("gender", gender),
            new JProperty("email", email)) { url = authServerUrl });
    }
    #endregion

    #region Player
    /// <summary>
    /// Refreshes PlayerData, raises OnGetUserData, then loads the profile picture from the content
    /// server and raises OnProfilePictureUpdate.
    /// </summary>
    public void GetUserData()
    {
        Send("GetUserData", delegate (string json)
        {
            PlayerData = JsonConvert.DeserializeObject<UserProfileData>(json);
            PlayerID = PlayerData.PlayerID;
            if (OnGetUserData != null)
            {
                OnGetUserData();
            }
            StartCoroutine(LoadPlayerPhoto(json));
        }, new JProperty("DeviceID", SystemInfo.deviceUniqueIdentifier));
    }

    private IEnumerator LoadPlayerPhoto(string json)
    {
        WWW www = new WWW(contentServerUrl + PlayerID + ".jpg?t=" + UnityEngine.Random.Range(0, 1000));
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            PlayerPhoto = www.texture;
        }
        Raise(OnProfilePictureUpdate, json);
    }

    public void UploadProfilePicture(Texture2D picture)
    {
        Send("UploadProfilePicture", delegate (string json)
        {
            PlayerPhoto = picture;
            Raise(OnChangeProfilePicture, json);
            Raise(OnProfilePictureUpdate, json);
        }, new JProperty("picture", Convert.ToBase64String(picture.EncodeToJPG(100))));
    }

    public void ChangeNickname(string nickname)
    {
        Send("ChangeNickname", delegate (string json)
        {
            if (OnProfileNickEdit != null)
            {
                OnProfileNickEdit();
            }
        }, new JProperty("nickname", nickname));
    }

    public void ChangePersonalMessage(string message)
    {
        Send("ChangePersonalMessage", delegate (string json)
        {
            if (OnProfilePerEdit != null)
            {
                OnProfilePerEdit();
            }
        }, new JProperty("message", message));
    }

    public void GetPlayerData(int playerID)
    {
        Send("GetPlayerData", json => Raise(OnGetPlayerData, json), new JProperty("playerID", playerID));
    }

    public IEnumerator GetPlayerProfileArray(List<int> playerIDs)
    {
        return SendProtocolCoroutine(new ServerRequest("GetPlayerProfileArray",
            json => Raise(OnGetPlayerProfileArray, json),
            json => Raise(OnGetPlayerProfileArrayFail, json),
            new JProperty("playerIDs", playerIDs)));
    }

    public void GetPlayerPropertyData(int playerID)
    {
        Send("GetPlayerPropertyData", json => Raise(OnGetPlayerProperty, json), new JProperty("playerID", playerID));
    }

    public void GetPlayerAchievement(int playerID)
    {
        Send("GetPlayerAchievement", json => Raise(OnGetAchievementList, json), new JProperty("playerID", playerID));
    }

    public void GetDailyLoginCount()
    {
        Send("GetDailyLoginCount", delegate (string json)
        {
            PlayerData.DailyLoginGiftDay = (int)JObject.Parse(json)["DailyLoginGiftDay"];
            DailyLoginRewardPopup.dailyCount = true;
        });
    }

    public void GetDailyMission(Action<string> callback)
    {
        Send("GetDailyMission", callback);
    }

    public void ClaimDailyMission(int slot, Action<string> callback)
    {
        Send("ClaimDailyMission", callback, new JProperty("slot", slot));
    }

    public void InputReferralCode(string code)
    {
        Send("InputReferralCode", json => Raise(OnInputReferralCodeSuccess, json), new JProperty("code", code));
    }

    public void SendReportServer(int targetID, string targetNickname, byte reportType)
    {
        // Once the server takes it, this kind of report on this player shows the popup's tooltip.
        Send("SendReportServer", json => (reportType == ReportPlayerPopup.REPORT_TYPE_PICTURE ? GlobalVariables.tryedPhotoReport
            : reportType == ReportPlayerPopup.REPORT_TYPE_INTRO ? GlobalVariables.tryedIntroReport
            : GlobalVariables.tryedBehaviourReport).Add(targetID),
            new JProperty("targetID", targetID),
            new JProperty("targetNickname", targetNickname),
            new JProperty("reportType", reportType));
    }

    public IEnumerator GetBankruptRecoveryCoin()
    {
        return SendProtocolCoroutine(new ServerRequest("GetBankruptRecoveryCoin",
            json => Raise(OnGetBankruptRecoveryCoin, json),
            json => Raise(OnGetBankruptRecoveryCoinFail, json)));
    }
    #endregion

    #region Friends, messages, blocking
    public void GetUserFriendRequest()
    {
        Send("GetUserFriendRequest", json => Raise(OnGetFriendRequestList, json));
    }

    public void ListAllMyFriends()
    {
        Send("ListAllMyFriends", json => Raise(OnListAllMyFriends, json));
    }

    public void SendFacebookInviteData(string requestID, string[] ids)
    {
        Send("SendFacebookInviteData", delegate (string json)
        {
            JToken count = JObject.Parse(json)["InvitedCnt"];
            if (count != null)
            {
                totalInvite = (int)count;
            }
        }, new JProperty("requestID", requestID), new JProperty("ids", ids));
    }

    public void LoadAllMessages()
    {
        Send("LoadAllMessages", json => Raise(OnLoadAllMessages, json));
    }

    public void ReadMessage(int inboxID)
    {
        Send("ReadMessage", json => Raise(OnReadMessage, json), new JProperty("inboxID", inboxID));
    }

    public void DeleteMessages(List<int> inboxIDs)
    {
        Send("DeleteMessages", json => Raise(OnDeleteMessages, json), new JProperty("inboxIDs", inboxIDs));
    }

    public void ComposeMessageByNickname(string nickname, string message)
    {
        Send("ComposeMessageByNickname", json => Raise(OnComposeMessageByNickname, json),
            new JProperty("nickname", nickname),
            new JProperty("message", message));
    }

    public void BlockPlayer(int playerID)
    {
        Send("BlockPlayer", json => Raise(OnBlockPlayer, json), new JProperty("playerID", playerID));
    }

    public void UnblockPlayers(List<int> playerIDs)
    {
        Send("UnblockPlayers", json => Raise(OnUnblockPlayer, json), new JProperty("playerIDs", playerIDs));
    }

    public void LoadBlockList()
    {
        Send("LoadBlockList", json => Raise(OnLoadBlockList, json));
    }
    #endregion

    #region Gifts and properties
    public void ListMyGift()
    {
        Send("ListMyGift", json => Raise(OnListMyGift, json));
    }

    public void AcceptGift(List<int> giftIDs)
    {
        Send("AcceptGift", json => Raise(OnAcceptGift, json), new JProperty("giftIDs", giftIDs));
    }

    public void SendShare(int achievementID, Action<string> callback)
    {
        Send("SendShare", callback, new JProperty("achievementID", achievementID));
    }

    public void SendGiftToFriend(int targetID, GiftType giftType, int itemID)
    {
        Send("SendGiftToFriend", json => Raise(OnCompleteSendGift, json),
            new JProperty("targetID", targetID),
            new JProperty("giftType", giftType),
            new JProperty("itemID", itemID));
    }

    public void BuyPropertyUseDiamond(int propertyID, List<int> targetIDs, Action callback)
    {
        Send("BuyPropertyUseDiamond", delegate (string json)
        {
            if (callback != null)
            {
                callback();
            }
        }, new JProperty("propertyID", propertyID), new JProperty("targetIDs", targetIDs));
    }

    public void BuyCoinUseDiamond(string productCode, Action callback)
    {
        Send("BuyCoinUseDiamond", delegate (string json)
        {
            UpdateInHandMoney(json);
            if (callback != null)
            {
                callback();
            }
        }, new JProperty("productCode", productCode));
    }

    public void SellProperty(int propertyID)
    {
        Send("SellProperty", json => Raise(OnSellProperty, json), new JProperty("propertyID", propertyID));
    }

    public void GetUserPropertyList()
    {
        Send("GetUserPropertyList", json => Raise(OnGetUserPropertyList, json));
    }
    #endregion

    #region Ranking and tournament
    public IEnumerator GetRankListCoroutine(Action<RankingPopup.RankingList> callback, bool current)
    {
        return SendProtocolCoroutine(new ServerRequest("GetRankListCoroutine",
            json => callback(JsonConvert.DeserializeObject<RankingPopup.RankingList>(json)), null,
            new JProperty("current", current)));
    }

    public IEnumerator GetRewardsListCoroutine(Action<RankingPopup.RewardsList> callback)
    {
        return SendProtocolCoroutine(new ServerRequest("GetRewardsListCoroutine",
            json => callback(JsonConvert.DeserializeObject<RankingPopup.RewardsList>(json)), null));
    }

    public IEnumerator GetCurrentTournametInfoCoroutine(Action<TournamentScene.TournamentInfo> callback)
    {
        return SendProtocolCoroutine(new ServerRequest("GetCurrentTournametInfoCoroutine",
            json => callback(JsonConvert.DeserializeObject<TournamentScene.TournamentInfo>(json)), null));
    }
    #endregion

    #region Payments
    /// <summary>
    /// Sends a purchase that Google billing reported; the reply raises the Google and Ayam bank
    /// success or failure callbacks. An accepted order leaves the unfinished ones; a refused one
    /// stays for UnfinishedPurchasePopup to send again.
    /// </summary>
    public void GooglePaymentRequest(BillingResult result, bool sendEvent, string sku, float price)
    {
        GooglePurchaseTemplate purchase = result.purchase;
        SendProtocol(new ServerRequest("GooglePaymentRequest",
            delegate (string json)
            {
                UpdateInHandMoney(json);
                // The server has the order: its consume record is done with.
                AndroidInAppPurchaseManager.instance.inventory.removeConsume(purchase.orderId);
                if (GooglePaymentRequestSuccess != null)
                {
                    GooglePaymentRequestSuccess(result, json);
                }
                Raise(AyamePaymentRequestSuccess, json);
            },
            delegate (string json)
            {
                string message = ErrorText(json);
                if (GooglePaymentRequestFailed != null)
                {
                    GooglePaymentRequestFailed(result, message);
                }
                Raise(AyamPaymentRequestFailed, message);
            },
            new JProperty("orderId", purchase.orderId),
            new JProperty("SKU", purchase.SKU),
            new JProperty("originalJson", purchase.originalJson),
            new JProperty("signature", purchase.signature),
            new JProperty("developerPayload", purchase.developerPayload),
            new JProperty("sendEvent", sendEvent),
            new JProperty("sku", sku),
            new JProperty("price", price)));
    }

    /// <summary>
    /// Sends an App Store receipt; the reply raises the iOS success or failure callbacks.
    /// </summary>
    public void IOSInApp(string receipt, string productID, string productKey, float price)
    {
        SendProtocol(new ServerRequest("IOSInApp",
            delegate (string json)
            {
                UpdateInHandMoney(json);
                Raise(OnIOSBilllingSuccess, json);
                Raise(OnIOSBilllingCallback, json);
            },
            delegate (string json)
            {
                string message = ErrorText(json);
                Raise(OnIOSBilllingFailed, message);
                Raise(OnIOSBilllingCallbackFail, message);
            },
            new JProperty("receipt", receipt),
            new JProperty("productID", productID),
            new JProperty("productKey", productKey),
            new JProperty("price", price)));
    }

    /// <summary>
    /// Offers to finish purchases that were paid but never reported to the server.
    /// </summary>
    public void inAPPCheck()
    {
        bool unfinished;
        if (Application.platform == RuntimePlatform.Android)
        {
            unfinished = AndroidInAppPurchaseManager.instance.inventory.purchases.Count > 0 || AndroidInAppPurchaseManager.instance.inventory.GetConsumeCount() > 0;
        }
        else
        {
            unfinished = PlayerPrefs.GetString("IOSBuyItem", string.Empty) != string.Empty;
        }

        if (unfinished)
        {
            PopupManager.Instance.ShowPopup("UnfinishedPurchasePopup");
        }
    }
    #endregion

    #region Master server
    /// <summary>
    /// Opens a fresh master server connection and logs in with the player id and saved token.
    /// </summary>
    public void RestartMasterServer()
    {
        Disconnect(MasterServer);
        MasterServer = new SmartFox();
        MasterServer.AddEventListener(SFSEvent.CONNECTION, OnMasterServerConnection);
        MasterServer.AddEventListener(SFSEvent.CONNECTION_LOST, OnMasterServerConnectionLost);
        MasterServer.AddEventListener(SFSEvent.LOGIN, OnMasterServerLogin);
        MasterServer.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        MasterServer.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnMasterServerExtensionResponse);
        _stopReconnect = false;
        MasterServer.Connect(masterServerHost, masterServerPort);
    }

    private void OnMasterServerConnection(BaseEvent evt)
    {
        if ((bool)evt.Params["success"])
        {
            MasterServer.Send(new LoginRequest(PlayerID.ToString(), PlayerPrefs.GetString("CapsaSaveData"), zone, new SFSObject()));
        }
        else
        {
            Debug.Log("Master server connection failed");
        }
    }

    /// <summary>
    /// A dropped lobby connection is opened again unless the server asked not to (the player
    /// signed in on another device): then the duplicate login notice shows.
    /// </summary>
    private void OnMasterServerConnectionLost(BaseEvent evt)
    {
        Debug.Log("Master server connection lost");
        if (!_stopReconnect)
        {
            RestartMasterServer();
        }
        else
        {
            PopupManager.Instance.ShowPopup("LoggedOnAnotherDevicePopup");
        }
    }

    /// <summary>
    /// After the lobby login the server is asked whether the player still sits in a game room;
    /// MasterServerResponse takes the answer ("CheckIsInGameRoom").
    /// </summary>
    private void OnMasterServerLogin(BaseEvent evt)
    {
        MasterServer.Send(new ExtensionRequest("CheckIsInGameRoom", new SFSObject()));
        if (ServerEvents.OnMasterServerLogin != null)
        {
            ServerEvents.OnMasterServerLogin();
        }
    }

    private void OnLoginError(BaseEvent evt)
    {
        Debug.Log("Login error: " + evt.Params["errorMessage"]);
    }

    private void OnMasterServerExtensionResponse(BaseEvent evt)
    {
        MasterServerResponse.Instance.OnMasterServerResponse(evt);
    }

    public IEnumerator KeepMasterServerAlive(int delay)
    {
        return KeepAlive(MasterServer, delay);
    }
    #endregion

    #region Game server
    /// <summary>
    /// Connects to gameServerIP ("host:port"; the master server's port when none is given), logs in
    /// and joins the room CurrentRoomKey. Room messages wait in GameServerResponse until the room's
    /// CurrentRoomInfo has arrived.
    /// </summary>
    public void StartGameServer()
    {
        GameServerResponse.isGetCurrentRoomInfo = false;
        GameServerResponse.eventList.Clear();
        checkPing = 15f;

        Disconnect(GameServer);
        GameServer = new SmartFox();
        GameServer.AddEventListener(SFSEvent.CONNECTION, OnGameServerConnection);
        GameServer.AddEventListener(SFSEvent.CONNECTION_LOST, OnGameServerConnectionLost);
        GameServer.AddEventListener(SFSEvent.LOGIN, OnGameServerLogin);
        GameServer.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        GameServer.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnGameServerRoomJoinError);
        GameServer.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnGameServerExtensionResponse);

        string host = gameServerIP;
        int port = masterServerPort;
        int colon = gameServerIP.LastIndexOf(':');
        if (colon >= 0)
        {
            host = gameServerIP.Substring(0, colon);
            port = int.Parse(gameServerIP.Substring(colon + 1));
        }
        GameServer.Connect(host, port);
    }

    private void OnGameServerConnection(BaseEvent evt)
    {
        if ((bool)evt.Params["success"])
        {
            GameServer.Send(new LoginRequest(PlayerID.ToString(), PlayerPrefs.GetString("CapsaSaveData"), zone, new SFSObject()));
        }
        else
        {
            Debug.Log("Game server connection failed");
            PopupManager.Instance.HidePopups("LoadingPopup");
        }
    }

    private void OnGameServerLogin(BaseEvent evt)
    {
        GameServer.Send(new JoinRoomRequest(CurrentRoomKey));
    }

    private void OnGameServerRoomJoinError(BaseEvent evt)
    {
        Debug.Log("Room join error: " + evt.Params["errorMessage"]);
        PopupManager.Instance.HidePopups("LoadingPopup");
    }

    private void OnGameServerConnectionLost(BaseEvent evt)
    {
        Debug.Log("Game server connection lost");
    }

    private void OnGameServerExtensionResponse(BaseEvent evt)
    {
        GameServerResponse.Instance.OnGameServerResponse(evt);
    }

    public void SendGameRequest(ExtensionRequest request)
    {
        GameServer.Send(request);
    }

    public void KeepGameServerAlive(int delay)
    {
        StartCoroutine(KeepAlive(GameServer, delay));
    }

    /// <summary>
    /// The arrange time of a round that started (or is running, on reconnect) on the game server.
    /// </summary>
    public void OnGameStart(long serverTime, int timeRemaining)
    {
        if (RoomScene.Instance != null)
        {
            RoomScene.Instance.GameStart(timeRemaining, RoomScene.Instance.maxTime);
        }
    }

    public void OnGetTimestamp(long id, long time)
    {
        Debug.Log("OnGetTimestamp " + id + " : " + time);
    }

    public void DisconnectGameServer()
    {
        Disconnect(GameServer);
    }

    public void DisconnectAllServer()
    {
        Disconnect(GameServer);
        Disconnect(MasterServer);
    }
    #endregion

    /// <summary>
    /// After the given seconds, pings the server with "KeepAlive" carrying the client time.
    /// </summary>
    private IEnumerator KeepAlive(SmartFox server, int delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        if (server.IsConnected)
        {
            SFSObject obj = new SFSObject();
            obj.PutLong("Time", DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond);
            server.Send(new ExtensionRequest("KeepAlive", obj));
        }
    }

    /// <summary>
    /// Closes a connection without its events, so a deliberate close does not reconnect.
    /// </summary>
    private static void Disconnect(SmartFox server)
    {
        if (server != null)
        {
            server.RemoveAllEventListeners();
            if (server.IsConnected || server.IsConnecting)
            {
                server.Disconnect();
            }
        }
    }
}

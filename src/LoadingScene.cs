/*
 * Runs the startup handshake with the server and then leaves for the tutorial or the main menu.
 * Start loads local data, assigns this scene's handlers to the static ServerEvents slots and sends
 * a version request. Each reply handler resets the serverRemainTime watchdog, jumps the bar to
 * that step's floor, sets the next step and usually sends the next request. The order is version,
 * login, master server login, user data, then league info. Update fills the gap between replies by
 * creeping the bar toward the current step's cap and then parking in Wait. LoadMainMenuScene
 * clears the handlers before the scene changes.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Signup bonus gold amounts, filled from the optional "SignupBonus" object of the version reply;
/// they stay 0 if the reply has no such object.
/// </summary>
public class SignupEvtData
{
    public static long normalGold = 0;
    public static long facebookGold;
    public static long googleGold;
}
public class LoadingScene : Scene
{
    public const int MAX_NOTIFICATION = 10;

    public GameObject _loadingProgressBarRoot;
    public Slider _loadingProgressBar;
    public Text _loadingPercentageText;
    public Text loadingBarText;

    [SerializeField]
    private Text _versionText;

    public LauncherReconnectPopup launcherReconnectPopup;
    public VersionIncorrectNoticePopup versionIncorrectNoticePopup;
    public BlockAccountNoticePopup blockAccountPopup;
    /// <summary>
    /// Only VersionCheck, Login, MasgerServerLogin, GetUserData, GetLeagueData and Finish do
    /// anything in Update; Wait and LoadScene leave the bar alone.
    /// </summary>
    public LoadingStep step = LoadingStep.VersionCheck;
    /// <summary>
    /// Seconds left before the reconnect popup shows; any value at or below 0 switches the
    /// countdown off.
    /// </summary>
    public float serverRemainTime = 15.0f;

    private void Start()
    {
        DOTween.Init();
		// Reads the choice saved by LanguageScene.ClickOk. If nothing was saved, Indonesian
		// devices get ID and all others get EN, so here Chinese devices fall back to EN.
		StringDataManager.ActiveLanguages = (Languages)PlayerPrefs.GetInt("GameLanguage", Application.systemLanguage == SystemLanguage.Indonesian ? (int)Languages.ID : (int)Languages.EN);

        LoadPredatas();

        _loadingProgressBar.value = 0;
        _loadingPercentageText.text = string.Empty;

        PopupManager.Instance.HideAllPopups();
        ServerManager.Instance.OnServerError += OnServerError;

        // Each slot holds a single delegate, so assigning replaces any earlier handler. The auth
        // token, Facebook and register replies all end in OnServerLogin.
        ServerEvents.GetVersionAction = OnGetVersion;
        ServerEvents.LoginUserWithAuthTokenAction = OnServerLogin;
        ServerEvents.LoginUserWithFacebookAction = OnServerLogin;
        ServerEvents.RegisterUserAction = OnServerLogin;
        ServerEvents.GetUserDataAction = OnGetUserData;
        ServerEvents.OnMasterServerLogin = OnMasterServerLogin;
        serverRemainTime = 15.0f;
        // The watchdog is already reset above, so a missing version reply brings up the reconnect
        // popup after 15 seconds.
        ServerManager.Instance.SendProtocol(new GetVersion());
        step = LoadingStep.VersionCheck;
        _loadingProgressBar.value = 0;
        // The bar stays hidden during the version check even though Update still moves its value;
        // Login shows it.
        ShowProgressBar(false);
        _versionText.text = StringDataManager.GetString("OTHER", "VERSION") + " " + Application.version + " (" + ServerManager.Instance.gameInternalCode + ")";
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Returns the scene to its first step with a fresh 15-second watchdog and a visible bar at 0%;
    /// it sends no request itself.
    /// </summary>
    public void SetResetLoadingScene()
    {
        serverRemainTime = 15.0f;
        ShowProgressBar(true);
        _loadingProgressBar.value = 0;
        _loadingPercentageText.text = string.Format("{0}%", (int)(_loadingProgressBar.value * 100));
        step = LoadingStep.VersionCheck;
    }

    private void Update()
    {
        // Every server reply resets this to 15, and a version reply that shows a notice stops it at
        // 0; if none arrives in time the reconnect popup shows and the countdown restarts.
        if (serverRemainTime > 0.0f)
        {
            serverRemainTime -= Time.deltaTime;
            if (serverRemainTime <= 0.0f)
            {
                launcherReconnectPopup.Show();
                serverRemainTime = 15.0f;
            }
        }

        // The back button only closes popups, and only while at least one is showing.
        if (AndroidKeyFunction.isBackButton() && PopupManager.Instance.IsShowCheckForAllPopups())
            PopupManager.Instance.HideAllPopups();

        // Each active step raises the bar by 0.1 per second until its cap, then waits for the next
        // reply to push it further. For example, Login sets the value to 0.1, Update reaches 0.2
        // after about one second and shows 20%, and OnServerLogin then moves to the next cap of
        // 0.3.
        switch (step)
        {
            case LoadingStep.VersionCheck:
                if (_loadingProgressBar.value < 0.1f)
                {
                    _loadingProgressBar.value += Time.deltaTime * 0.1f;
                    _loadingPercentageText.text = string.Format("{0}%", (int)(_loadingProgressBar.value * 100));
                    loadingBarText.text = StringDataManager.GetString("SCENES", "LOADING_VERSION");
                }
                else
                {
                    step = LoadingStep.Wait;
                }
                break;
            // Every step from Login through GetLeagueData shows the same LOADING_AUTH text.
            case LoadingStep.Login:
                if (_loadingProgressBar.value < 0.2f)
                {
                    _loadingProgressBar.value += Time.deltaTime * 0.1f;
                    _loadingPercentageText.text = string.Format("{0}%", (int)(_loadingProgressBar.value * 100));
                    loadingBarText.text = StringDataManager.GetString("SCENES", "LOADING_AUTH");
                }
                else
                {
                    step = LoadingStep.Wait;
                }
                break;
            case LoadingStep.MasgerServerLogin:
                if (_loadingProgressBar.value < 0.3f)
                {
                    _loadingProgressBar.value += Time.deltaTime * 0.1f;
                    _loadingPercentageText.text = string.Format("{0}%", (int)(_loadingProgressBar.value * 100));
                    loadingBarText.text = StringDataManager.GetString("SCENES", "LOADING_AUTH");
                }
                else
                {
                    step = LoadingStep.Wait;
                }
                break;
            case LoadingStep.GetUserData:
                if (_loadingProgressBar.value < 0.4f)
                {
                    _loadingProgressBar.value += Time.deltaTime * 0.1f;
                    _loadingPercentageText.text = string.Format("{0}%", (int)(_loadingProgressBar.value * 100));
                    loadingBarText.text = StringDataManager.GetString("SCENES", "LOADING_AUTH");
                }
                else
                {
                    step = LoadingStep.Wait;
                }
                break;
            case LoadingStep.GetLeagueData:
                if (_loadingProgressBar.value < 0.5f)
                {
                    _loadingProgressBar.value += Time.deltaTime * 0.1f;
                    _loadingPercentageText.text = string.Format("{0}%", (int)(_loadingProgressBar.value * 100));
                    loadingBarText.text = StringDataManager.GetString("SCENES", "LOADING_AUTH");
                }
                else
                {
                    step = LoadingStep.Wait;
                }
                break;
            // Fills the bar to 100% once and then parks in Wait.
            case LoadingStep.Finish:
                _loadingProgressBar.value = 1.0f;
                _loadingPercentageText.text = string.Format("{0}%", (int)(_loadingProgressBar.value * 100));
                step = LoadingStep.Wait;
                break;

        }
    }

    /// <summary>
    /// Loads decoration, property and daily spin data plus PlayerPrefs-backed temporary data
    /// synchronously inside Start, before the first server request.
    /// </summary>
    private void LoadPredatas()
    {
        DecorationDataManager.LoadData();

        PropertyDataManager.LoadData();
        DailySpinDataManager.LoadData();
        TemporaryDataManager.Instance.LoadFromPlayerPref();
    }

    private void ShowProgressBar(bool show)
    {
        _loadingProgressBarRoot.SetActive(show);
    }

    /// <summary>
    /// Reads the version reply: the server version, URL info, news flags, an optional CrashLog, the
    /// optional signup bonus and the maintenance state. It then takes exactly one branch:
    /// maintenance notice, forced update, optional update, or login. The watchdog is set to 0
    /// because the popup branches wait on the player and Login restarts the countdown.
    /// </summary>
    public void OnGetVersion(string jsonString)
    {
        JObject jsonObject = JObject.Parse(jsonString);
        Version appVersion = Version.Parse(Application.version);
        Version serverVersion = Version.Parse((string)jsonObject["Version"]);
        
        ServerManager.Instance.GetUrlInfo(jsonString);

        MainMenuScene.showNews = (int)jsonObject["ShowNews"];
        MainMenuScene.forceShowNews = (int)jsonObject["ForceShowNews"];

        // This is null when the reply has no SignupBonus key, which the check below relies on.
        JObject signupObject = (JObject)jsonObject["SignupBonus"];

        if (jsonObject["CrashLog"] != null)
        {
            ServerManager.Instance.CrashLog = (int)jsonObject["CrashLog"];
        }

        if (signupObject != null)
        {
            SignupEvtData.normalGold = (long)signupObject["N"];
            SignupEvtData.facebookGold = (long)signupObject["F"];
            SignupEvtData.googleGold = (long)signupObject["G"];
        }

        // The server is in maintenance only when MaintenanceStatus equals 1.
        bool maintStates = ((int)jsonObject["MaintenanceStatus"] == 1) ? true : false;
        serverRemainTime = 0.0f;

        if (maintStates)
        {
            Languages language = StringDataManager.ActiveLanguages;

            JArray maintArray = (JArray)jsonObject["MaintenanceMessage"];
            NotificationPopup notificationPopup = PopupManager.Instance.GetPopup("NotificationPopup") as NotificationPopup;
            // The message array is indexed by the language enum value, so the server must list
            // messages in Languages enum order.
            notificationPopup.NotificationText.text = (string)maintArray[(int)language];
            // Closing the maintenance notice quits the app through TapjoyIntegration.
            notificationPopup.onFinished += OnQuitApplication;
            notificationPopup.Show();
        }
        else if (appVersion.series < serverVersion.series || (appVersion.series == serverVersion.series && appVersion.major < serverVersion.major))
        {
            // A forced update applies when the app's series is lower, or the series matches and
            // major is lower. For example, app series 1 major 2 against server series 1 major 3 is
            // forced.
            versionIncorrectNoticePopup.isforcedUpdate = true;
            versionIncorrectNoticePopup.URL = (string)jsonObject["URL"];
            versionIncorrectNoticePopup.Show();
            Debug.Log(appVersion);
        }
        else if (appVersion.series == serverVersion.series && appVersion.major == serverVersion.major && appVersion.minor < serverVersion.minor)
        {
            // An optional update applies when only minor is lower. Skipping runs OnSkipUpdate,
            // which removes itself and logs in; an app at or above the server version goes
            // straight to Login.
            versionIncorrectNoticePopup.isforcedUpdate = false;
            versionIncorrectNoticePopup.URL = (string)jsonObject["URL"];
            versionIncorrectNoticePopup.onSkip += OnSkipUpdate;
            versionIncorrectNoticePopup.Show();
        }
        else
        {
            Login();
        }
    }

    private void OnSkipUpdate()
    {
        versionIncorrectNoticePopup.onSkip -= OnSkipUpdate;
        Login();
    }
    private void OnQuitApplication()
    {
        TapjoyIntegration.Quit();
    }

    /// <summary>
    /// Shows the bar, restarts the watchdog and sends the login that matches the account type. Any
    /// other accountType value sends nothing here, but the step still becomes Login, so the
    /// watchdog eventually raises the reconnect popup.
    /// </summary>
    private void Login()
    {
        ShowProgressBar(true);
        serverRemainTime = 15.0f;
        
        switch (ServerManager.Instance.accountType)
        {
            case AccountType.GameServer:
                TryToLoginGameServer();
                break;
            case AccountType.Facebook:
                ServerManager.Instance.SendProtocol(new LoginUserWithAuthToken());
                break;
        }
        _loadingProgressBar.value = 0.1f;
        step = LoadingStep.Login;
    }

    /// <summary>
    /// The reply body is ignored. No request is sent here; the flow waits for OnMasterServerLogin
    /// to arrive through ServerEvents.
    /// </summary>
    public void OnServerLogin(string jsonString)
    {
        serverRemainTime = 15.0f;
        _loadingProgressBar.value = 0.2f;
        step = LoadingStep.MasgerServerLogin;
    }

    public void OnMasterServerLogin()
    {
        serverRemainTime = 15.0f;
        _loadingProgressBar.value = 0.3f;
        step = LoadingStep.GetUserData;
        ServerManager.Instance.SendProtocol(new GetUserData());
    }

    /// <summary>
    /// League info is requested with a callback handed directly to the protocol object, not through
    /// a ServerEvents slot.
    /// </summary>
    public void OnGetUserData()
    {
        serverRemainTime = 15.0f;
        _loadingProgressBar.value = 0.4f;
        step = LoadingStep.GetLeagueData;
        ServerManager.Instance.SendProtocol(new GetMyLeagueInfo(OnGetMyLeagueInfo));
    }


    public void OnGetMyLeagueInfo(GetMyLeagueInfoData data)
    {
        serverRemainTime = 15.0f;
        _loadingProgressBar.value = 0.5f;
        ServerManager.Instance.myLeaguerData = data;
        
        LoadMainMenuScene();
    }

    /// <summary>
    /// Detaches the error handler and empties every ServerEvents slot set in Start, so later
    /// replies no longer reach this scene. A TutorialPage value of 999 sends the player to the main
    /// menu. Any other value, including 0 when the key was never saved, opens the tutorial at that
    /// page. Pro-licensed builds load asynchronously through Launch; others load directly.
    /// </summary>
    public void LoadMainMenuScene()
    {
        ServerManager.Instance.OnServerError -= OnServerError;
        ServerEvents.GetVersionAction = null;
        ServerEvents.LoginUserWithAuthTokenAction = null;
        ServerEvents.LoginUserWithFacebookAction = null;
        ServerEvents.RegisterUserAction = null;
        ServerEvents.GetUserDataAction = null;
        ServerEvents.OnMasterServerLogin = null;

        if(Application.HasProLicense() )
        {
            step = LoadingStep.LoadScene;

            StartCoroutine(Launch());
        }
        else
        {
            int tutorialPage = PlayerPrefs.GetInt("TutorialPage");

            if (tutorialPage != 999)
            {
                step = LoadingStep.Finish;

                SceneManager.LoadScene("TutorialScene");

                TutorialScene._curTutorialPage = tutorialPage;
            }
            else
            {
                step = LoadingStep.Finish;
                SceneManager.LoadScene("MainMenuScene");
            }

        }

    }

    /// <summary>
    /// After a 0.1-second pause the async load's progress is mapped onto the bar's upper half. For
    /// example, progress 0.9 gives 0.5 + 0.45 = 0.95, shown as 95%.
    /// </summary>
    IEnumerator Launch()
    {
        loadingBarText.text = StringDataManager.GetString("SCENES", "LOADING_GAME");
        yield return new WaitForSeconds(0.1f);

        int tutorialPage = PlayerPrefs.GetInt("TutorialPage");
        AsyncOperation async;

        if (tutorialPage != 999)
        {
            async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("TutorialScene");
            TutorialScene._curTutorialPage = tutorialPage;
        }
        else
        {
            async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainMenuScene");
            // CurrentSceneName is set only on the main menu path.
            SceneManager.CurrentSceneName = "MainMenuScene";
        }

        while (!async.isDone)
        {
            _loadingProgressBar.value = 0.5f + async.progress * 0.5f;
            _loadingPercentageText.text = string.Format("{0}%", (int)(_loadingProgressBar.value * 100));
            yield return null;
        }

        step = LoadingStep.Finish;
    }

    /// <summary>
    /// Hides all popups and then reacts by error code. E207 shows the block popup with the message
    /// at the active language's index. Any code containing "E0", such as E012, shows the reconnect
    /// popup. All other codes only hide popups.
    /// </summary>
    public void OnServerError(string jsonString)
    {
        PopupManager.Instance.HideAllPopups();
        ErrorReport report = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorReport>(jsonString);
        
        if(report.ErrorCode.Equals("E207"))
        {
            blockAccountPopup.Show(report.ErrorMessage[(int)StringDataManager.ActiveLanguages]);
        }
        else if(report.ErrorCode.Contains("E0"))
        {
            launcherReconnectPopup.Show();
        }
        
    }

    public void OnInternetError()
    {

    }

    /// <summary>
    /// Switches the account type to GameServer, so Facebook fallbacks also use it. Registered users
    /// log in with the auth token, and others register; either reply lands in OnServerLogin.
    /// </summary>
    public void TryToLoginGameServer()
    {
        ServerManager.Instance.accountType = AccountType.GameServer;

        if (ServerManager.Instance.IsRegistered)
        {
            ServerManager.Instance.SendProtocol(new LoginUserWithAuthToken());
        }
        else
        {
            ServerManager.Instance.SendProtocol(new RegisterUser());
        }
    }

    /// <summary>
    /// Checks once per frame until the Facebook SDK reports init. It then either starts
    /// authentication with result and cancel handlers, or, if already authenticated, loads the
    /// player's Facebook profile.
    /// </summary>
    IEnumerator FacebookLogin()
    {
        Debug.Log("FacebookLogin");
        while (!FacebookManager.instance.IsInit)
        {
            Debug.Log("Waiting init...");
            yield return null;
        }

        if (!FacebookManager.instance.IsAuth)
        {
            Debug.Log("IsAuth false");
            FacebookManager.instance.onAuthResult += OnFacebookAuthResult;
            FacebookManager.instance.onAuthCancel += OnFacebookAuthCancel;
            FacebookManager.instance.LoginFromLoading();
        }
        else
        {
            Debug.Log("IsAuth true");
            FacebookManager.instance.onLoadMyFacebookInfo += OnGetMyFacebookData;
            FacebookManager.instance.LoadMyFacebookData(true);
        }
    }
    /// <summary>
    /// Whichever auth callback fires removes both subscriptions. A failed auth falls back to the
    /// game server login.
    /// </summary>
    private void OnFacebookAuthResult()
    {
        FacebookManager.instance.onAuthResult -= OnFacebookAuthResult;
        FacebookManager.instance.onAuthCancel -= OnFacebookAuthCancel;
        if (!FacebookManager.instance.IsAuth)
        {
            Debug.Log("Guest Login");
            TryToLoginGameServer();
        }
        else
        {
            FacebookManager.instance.onLoadMyFacebookInfo += OnGetMyFacebookData;
            FacebookManager.instance.LoadMyFacebookData(false);
        }
    }
    /// <summary>
    /// Clears saved Facebook prefs before falling back to the game server login.
    /// </summary>
    private void OnFacebookAuthCancel()
    {
        FacebookManager.instance.onAuthResult -= OnFacebookAuthResult;
        FacebookManager.instance.onAuthCancel -= OnFacebookAuthCancel;
        FacebookManager.instance.DeletePrefs();
        TryToLoginGameServer();
    }
    /// <summary>
    /// Logs in with the loaded Facebook profile, or falls back to the game server login if the
    /// profile did not load.
    /// </summary>
    private void OnGetMyFacebookData()
    {
        FacebookManager.instance.onLoadMyFacebookInfo -= OnGetMyFacebookData;
        if (!FacebookManager.instance.IsLoadedUserInfo)
        {
            TryToLoginGameServer();
        }
        else
        {
            ServerManager.Instance.SendProtocol(new LoginUserWithFacebook(FacebookManager.instance.myFacebookInfo));
        }
    }


    /// <summary>
    /// Stores the push device token on ServerManager for later use.
    /// </summary>
    public void getDeviceToken(string deviceToken)
    {
        ServerManager.Instance.gcmKey = deviceToken;
    }

}

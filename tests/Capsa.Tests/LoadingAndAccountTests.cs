using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Start, language, loading (version check, sign-in, errors), the account popups, the
// tutorial and the settings, through the game's scenes and popups as the Player drives them.
[Collection("Engine")]
public class LoadingAndAccountTests : StandInTest
{
    static void Do(string command) => Assert.Null(EngineHost.Command(command));

    static bool Shown(string popup) => PopupManager.Instance.IsShowPopups(popup);

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    static void WaitFor(string scene) => Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == scene, 20), "stayed in " + EngineHost.ActiveScene);

    // A new guest who has seen the tutorial, signed in and in the main menu.
    static void StartInMainMenu()
    {
        StartLoadingScene(firstStart: true);
        PlayerPrefs.SetInt("TutorialPage", 999);
        WaitFor("MainMenuScene");
    }

    GameServerStandIn.Player Me => host.State.ById(ServerManager.Instance.PlayerID);

    [Fact]
    public void PickingALanguageChangesItsTexts()
    {
        EngineHost.Reset(clearPrefs: true);
        EngineHost.LoadFirstScene("LanguageScene");
        EngineHost.Step();
        Text bottom = Find<LanguageScene>()._bottomText;
        Do("call LanguageScene.SelectLanguage CN");
        Assert.Equal("选择语言", bottom.text);
        Do("call LanguageScene.SelectLanguage EN");
        Assert.Equal("Choose your language", bottom.text);
    }

    // GetVersion: maintenance shows its notice (OK quits), a newer major version forces the update
    // (the store address opens), a newer minor one may be skipped and the sign-in goes on.
    [Fact]
    public void VersionCheckShowsMaintenanceAndUpdates()
    {
        host.State.Maintenance = true;
        StartLoadingScene(firstStart: true);
        Assert.True(EngineHost.RunUntil(() => Shown("NotificationPopup"), 10));
        Assert.Equal("The servers are under maintenance.", ((NotificationPopup)PopupManager.Instance.GetPopup("NotificationPopup")).NotificationText.text);
        Do("call NotificationPopup.OnClick");
        Assert.True(EngineHost.QuitRequested);

        host.State.Maintenance = false;
        host.State.Version = "2.0.0";
        StartLoadingScene(firstStart: false);
        var notice = Find<LoadingScene>().versionIncorrectNoticePopup;
        Assert.True(EngineHost.RunUntil(() => notice.IsShow, 10));
        Assert.True(notice.isforcedUpdate);
        Do("call VersionIncorrectNoticePopup.OnUpdate");
        Assert.Equal("http://127.0.0.1:" + host.HttpPort + "/", Application.LastOpenedURL);

        host.State.Version = "1.0.1";
        StartLoadingScene(firstStart: false);
        notice = Find<LoadingScene>().versionIncorrectNoticePopup;
        Assert.True(EngineHost.RunUntil(() => notice.IsShow, 10));
        Assert.False(notice.isforcedUpdate);
        // The user takes a while to choose: no reconnect popup comes over the notice.
        EngineHost.RunFor(16, 0.5f);
        Assert.False(Find<LoadingScene>().launcherReconnectPopup.IsShow);
        Do("call VersionIncorrectNoticePopup.OnSkip");
        Assert.True(EngineHost.RunUntil(LeftLoadingScene, 20));
    }

    // No server: after 15 s without a reply the reconnect popup shows; Retry asks again and the
    // loading goes on once the server answers.
    [Fact]
    public void NoConnectionOffersRetry()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var late = new GameServerStandIn.GameServerHost();
        System.Environment.SetEnvironmentVariable("CAPSA_SERVER_URL", "http://127.0.0.1:" + port + "/");
        try
        {
            StartLoadingScene(firstStart: true);
            var popup = Find<LoadingScene>().launcherReconnectPopup;
            EngineHost.RunFor(14, 0.5f);
            Assert.False(popup.IsShow);
            Assert.True(EngineHost.RunUntil(() => popup.IsShow, 5));
            late.Start(port);
            Do("call LauncherReconnectPopup.Retry_Click");
            Assert.False(popup.IsShow);
            Assert.True(EngineHost.RunUntil(LeftLoadingScene, 20));
        }
        finally { late.Stop(); }
    }

    // Sign up with ID, password, gender and e-mail (its checks and a taken ID first), sign out to a new guest,
    // then sign in with the e-mail account (a wrong password is told).
    [Fact]
    public void SignUpSignOutAndSignIn()
    {
        StartInMainMenu();
        Do("call MainMenuScene.SignUp_Click");
        var up = (SignUpPopup)PopupManager.Instance.GetPopup("SignUpPopup");
        string Error() => up.transform.Find("_errorMessage").GetComponent<Text>().text;
        void Field(string name, string handler, string text) { Do("type " + name + " " + text); Do("call SignUpPopup." + handler + " " + text); }
        Do("call SignUpPopup.OnSignUp");
        Assert.Equal("Please enter an ID.", Error());
        Field("_ID", "OnEditUserIDChange", "abc");
        Field("_password", "OnEditUserPwdChange", "secret1");
        Field("_email", "OnEditUserEmailChange", "a@b.c");
        Do("call SignUpPopup.OnSignUp");
        Assert.Equal("The ID is too short.", Error());
        host.State.NewPlayer("Email").LoginId = "taken01";
        Field("_ID", "OnEditUserIDChange", "taken01");
        Do("call SignUpPopup.OnSignUp");
        Assert.True(EngineHost.RunUntil(() => Error() == "This ID is already in use.", 10));
        Field("_ID", "OnEditUserIDChange", "alice01");
        Field("_password", "OnEditUserPwdChange", "secret1234567");
        Do("call SignUpPopup.OnSignUp");
        Assert.Equal("The password is too long.", Error());
        Field("_password", "OnEditUserPwdChange", "secret1");
        Do("click _female");
        Do("click _male");   // the scene's toggle group would turn it off
        int guest = ServerManager.Instance.PlayerID;
        Do("call SignUpPopup.OnSignUp");
        Assert.True(EngineHost.RunUntil(() => !up.IsShow, 10));
        Assert.Equal(guest, ServerManager.Instance.PlayerID);
        Assert.Equal(("Email", "alice01", 1), (Me.LoginType, Me.LoginId, Me.Gender));

        Do("call PopupManager.ShowPopup SignOutPopup");
        Do("call SignOutPopup.SignOutClick");
        WaitFor("LoadingScene");
        WaitFor("MainMenuScene");
        Assert.NotEqual(guest, ServerManager.Instance.PlayerID);
        Assert.Equal("Guest", Me.LoginType);

        Do("call MainMenuScene.Trial");
        var inPopup = (SignInPopup)PopupManager.Instance.GetPopup("SignInPopup");
        Do("type _ID alice01");
        Do("call SignInPopup.OnEditIDChange alice01");
        Do("type _password secret2");
        Do("call SignInPopup.OnSignIn");
        Assert.True(EngineHost.RunUntil(() => inPopup.transform.Find("_errorMessage").GetComponent<Text>().text == "Wrong ID or password.", 10));
        Do("type _password secret1");
        Do("call SignInPopup.OnSignIn");
        Assert.True(EngineHost.RunUntil(() => !inPopup.IsShow, 10));
        Assert.Equal(guest, ServerManager.Instance.PlayerID);
    }

    // A guest asked to sign in (daily spin) signs up with Facebook: the guest's account becomes the
    // Facebook one with the sign-up bonus the lobby shows, and the spin opens; the next start signs
    // in to it again.
    [Fact]
    public void GuestSignsUpWithFacebook()
    {
        StartInMainMenu();
        int guest = ServerManager.Instance.PlayerID;
        long coins = Me.Coins;
        Do("call MainMenuScene.DailySpin_Click");
        Assert.True(Shown("NeedSignInPanel"));
        Do("call NeedSignInPanel.OnSignUp");
        Assert.True(Shown("FacebookSignUpPopup"));
        Do("call FacebookSignUpPopup.OnFacebookLogin");
        Assert.True(EngineHost.RunUntil(() => !Shown("FacebookSignUpPopup"), 10));
        Assert.Equal(guest, ServerManager.Instance.PlayerID);
        Assert.Equal("Facebook", Me.LoginType);
        Assert.True(EngineHost.RunUntil(() => ServerManager.Instance.PlayerData.LoginType == "Facebook", 10));
        Assert.Equal(coins + SignupEvtData.facebookGold, ServerManager.Instance.PlayerData.InHandMoney);
        Do("call MainMenuScene.DailySpin_Click");
        Assert.True(Shown("SpinPopup"));

        StartLoadingScene(firstStart: false);
        Assert.Equal(AccountType.Facebook, ServerManager.Instance.accountType);
        WaitFor("MainMenuScene");
        Assert.Equal(guest, ServerManager.Instance.PlayerID);
    }

    // The same player signs in to the lobby from another device: this one is told and quits after
    // the countdown.
    [Fact]
    public void SignInOnAnotherDeviceEndsThisOne()
    {
        StartInMainMenu();
        using var other = new TcpClient("127.0.0.1", host.SfsPort);
        var line = Encoding.UTF8.GetBytes("{\"t\":\"login\",\"zone\":\"Capsa\",\"user\":\"" + ServerManager.Instance.PlayerID + "\",\"pass\":\""
            + PlayerPrefs.GetString("CapsaSaveData") + "\",\"params\":{}}\n{\"t\":\"ext\",\"cmd\":\"KeepAlive\",\"params\":{},\"room\":-1}\n");
        other.GetStream().Write(line, 0, line.Length);
        Assert.True(EngineHost.RunUntil(() => Shown("LoggedOnAnotherDevicePopup"), 10));
        Assert.False(EngineHost.QuitRequested);
        EngineHost.RunFor(5.5f, 0.25f);
        Assert.True(EngineHost.QuitRequested);
    }

    // The small popups' buttons: restrict -> sign in, force sign-up -> sign up, guest warning ->
    // continue or sign in, restart/retry -> loading again, retry fetch and exit -> quit.
    [Fact]
    public void AccountAndRestartPopupsLeadOn()
    {
        StartInMainMenu();
        Do("call PopupManager.ShowPopup RestrictPopup");
        Do("call RestrictPopup.OK_Click");
        Assert.True(Shown("SignInPopup") && !Shown("RestrictPopup"));
        Do("call SignInPopup.OnClose");
        Do("call PopupManager.ShowPopup ForceSignUpPopup");
        Do("call ForceSignUpPopup.SignUp_Click");
        Assert.True(Shown("SignUpPopup") && !Shown("ForceSignUpPopup"));
        Do("call SignUpPopup.Hide");
        bool continued = false;
        ((GuestAccountPopup)PopupManager.Instance.ShowPopup("GuestAccountPopup")).continueAction = () => continued = true;
        Do("call GuestAccountPopup.OnContinueClick");
        Assert.True(continued && !Shown("GuestAccountPopup"));
        PopupManager.Instance.ShowPopup("GuestAccountPopup");
        Do("call GuestAccountPopup.OnSignupClick");
        Assert.True(Shown("NeedSignInPanel"));
        Do("call NeedSignInPanel.OnSignIn");
        Assert.True(Shown("SignInPopup") && !Shown("NeedSignInPanel"));
        Do("call SignInPopup.OnClose");

        foreach (var (popup, button) in new[] { ("RestartPopup", "RestartClick"), ("RetryConnectionPopup", "RestartClick"), ("RetryDownloadPopup", "RetryButtonClick") })
        {
            Do("call PopupManager.ShowPopup " + popup);
            Do("call " + popup + "." + button);
            WaitFor("LoadingScene");
            WaitFor("MainMenuScene");
        }
        Do("call PopupManager.ShowPopup RetryFetchPopup");
        Do("call RetryFetchPopup.Retry_Click");
        Assert.True(EngineHost.QuitRequested);
    }

    // Back key in the main menu (after the edit panel) asks to exit; cancel stays, exit quits.
    [Fact]
    public void BackKeyAsksBeforeQuitting()
    {
        StartInMainMenu();
        Find<MainMenuScene>().editPlayNowPanel.gameObject.SetActive(false);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.True(Shown("ExitPopup"));
        Do("call ExitPopup.OnClick");
        Assert.False(Shown("ExitPopup"));
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Do("call ExitPopup.QuitGame");
        EngineHost.RunFor(1.5f, 0.25f);
        Assert.True(EngineHost.QuitRequested);
    }

    // First start runs the tutorial (here in Chinese, whose pictures differ): every page forward,
    // back (also the back key), topics, then leaving early asks first; finishing is remembered,
    // so the next start opens the main menu.
    [Fact]
    public void TutorialPagesTopicsAndFinish()
    {
        StartLoadingScene(firstStart: true);
        PlayerPrefs.SetInt("GameLanguage", (int)Languages.CN);
        WaitFor("TutorialScene");
        var t = Find<TutorialScene>();
        Text message = t._message.GetComponentInChildren<Text>();
        Assert.Equal("每位玩家拿到13张牌。", message.text);
        for (int page = 2; page <= 14; page++)
        {
            Do("call TutorialScene.OnClickNext");
            Assert.Equal(page, TutorialScene._curTutorialPage);
            if (page == 8) Assert.Same(t._sprImg01_1_cn, t._img01_1.GetComponentInChildren<Image>().sprite);
        }
        Assert.Empty(EngineHost.Exceptions);
        Assert.True(t._finishexitButton.activeSelf && !t._nextButton.activeSelf);
        Assert.Equal("你可以开始游戏了！", message.text);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.True(t._instantWin.activeSelf && !t._message.activeSelf);
        Do("call TutorialScene.OnClickPrev");
        Assert.Equal(12, TutorialScene._curTutorialPage);
        Do("call TutorialScene.OnClickHandRank");
        Assert.Equal(10, TutorialScene._curTutorialPage);
        Do("call TutorialScene.OnClickPlayRule");
        Assert.False(t._prevButton.activeSelf);

        Do("call TutorialScene.OnClickExit");
        Assert.True(Shown("QuestionPopup"));
        Do("call QuestionPopup.No_Click");
        EngineHost.Step();
        Assert.Equal("TutorialScene", EngineHost.ActiveScene);
        Assert.NotEqual(999, PlayerPrefs.GetInt("TutorialPage"));
        Do("call TutorialScene.OnClickExit");
        Do("call QuestionPopup.Yes_Click");
        WaitFor("MainMenuScene");
        Assert.Equal(999, PlayerPrefs.GetInt("TutorialPage"));

        StartLoadingScene(firstStart: false);
        WaitFor("MainMenuScene");
    }

    // TutorialPopup: the arrows turn the pages one at a time, each with its title; the last page
    // stops the right arrow.
    [Fact]
    public void TutorialPopupTurnsPages()
    {
        StartInMainMenu();
        Do("call PopupManager.ShowPopup TutorialPopup");
        var p = Find<TutorialPopup>();
        Assert.Equal("Front hand: 3 cards, the weakest.", p.Pages[3].TutorialLabel.text);
        string[] titles = { "How to play", "Hand rankings", "Scoring", "Special hands", "Special hands" };
        for (int i = 1; i <= 5; i++)
        {
            Do("call TutorialPopup.RightButton_Click");
            EngineHost.RunFor(0.6f);
            Assert.Equal(titles[i - 1], p.Title.text);
        }
        Assert.Equal(4, p.CurrentPage.PageNumber);
        Do("call TutorialPopup.LeftButton_Click");
        EngineHost.RunFor(0.6f);
        Assert.Equal("Scoring", p.Title.text);
    }

    // Settings: sound, vibration and the two blocks are kept and shown again; cancel rolls them
    // back; a new language is saved and the game reloads in it; the tutorial opens from here.
    [Fact]
    public void SettingsAreKeptAndLanguageReloads()
    {
        StartInMainMenu();
        Do("call MainMenuScene.ShowSettingsPopup");
        var settings = PopupManager.Instance.GetPopup("SettingsPopup");
        Slider Slider(string name) => settings.transform.Find(name).GetComponent<Slider>();
        Assert.Equal(1, Slider("_blockRoomInvitationSlider").value);
        Do("call SettingsPopup.OnVolumeValueChange 0.25");
        Do("call SettingsPopup.OnVibrationValueChange 0.6");
        Do("call SettingsPopup.OnBlockRoomInvitationValueChange 0");
        Do("call SettingsPopup.OnBlockFriendRequestValueChange 0");
        Do("call SettingsPopup.OnSaveButton");
        Assert.Equal((0.25f, 1, 0, 0), (PlayerPrefs.GetFloat("GameVolume"), PlayerPrefs.GetInt("GameVibration"), PlayerPrefs.GetInt("BlockInvite"), PlayerPrefs.GetInt("BlockRequest")));
        Assert.Equal("MainMenuScene", EngineHost.ActiveScene);

        Do("call MainMenuScene.ShowSettingsPopup");
        Assert.Equal((0.25f, 0f, 0f), (Slider("_volumeSlider").value, Slider("_blockRoomInvitationSlider").value, Slider("_blockFriendRequest").value));
        Do("call SettingsPopup.OnBlockRoomInvitationValueChange 1");
        Do("call SettingsPopup.OnVolumeValueChange 1");
        Do("call SettingsPopup.CancelChange");
        Assert.Equal((0.25f, 0), (SoundManager.instance.volume, PlayerPrefs.GetInt("BlockInvite")));

        Do("call MainMenuScene.ShowSettingsPopup");
        Do("call LanguageControl.OpenItemList");
        Do("call LanguageControl.SwitchLanguage 2");
        Assert.Equal("中文", settings.transform.Find("_languageOption/CurrentSelection").GetComponent<Text>().text);
        Do("call SettingsPopup.OnSaveButton");
        WaitFor("LoadingScene");
        WaitFor("MainMenuScene");
        Assert.Equal(Languages.CN, StringDataManager.ActiveLanguages);
        Assert.Equal(2, PlayerPrefs.GetInt("GameLanguage"));

        Do("call MainMenuScene.ShowSettingsPopup");
        Do("call SettingsPopup.OnTutorialButton");
        WaitFor("TutorialScene");
    }
}

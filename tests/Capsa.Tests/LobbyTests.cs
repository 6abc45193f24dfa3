/*
 * Drives the lobby from end to end: each test starts the game, waits for MainMenuScene, then
 * clicks through scenes and popups and asserts on both the on-screen text and the server's state.
 * The constructor starts the server host and points the game at it through CAPSA_SERVER_URL and a
 * fresh CAPSA_DATA_DIR. Dispose resets the engine, removes the ServerManager, stops the host and
 * restores the earlier URL. Every test calls Lobby first, which sets me to the server's record of
 * the signed-in player and can seed that record through a callback. Reads and writes of host.State
 * are done under State.Lock.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The lobby, what the servers push to it, ProfileScene and the message popups, through the
// game's own scenes and popups on the engine stand-in against the server stand-in in-process.
[Collection("Engine")]
public class LobbyTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own host and ports.
    /// </summary>
    readonly GameServerHost host = new GameServerHost();
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so each test writes to its own folder,
    /// which Dispose deletes.
    /// </summary>
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "capsa-lobby-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The value from before the test, which Dispose puts back; if it was unset, this is null and
    /// the variable is cleared again.
    /// </summary>
    readonly string serverUrl = Environment.GetEnvironmentVariable("CAPSA_SERVER_URL");
    /// <summary>
    /// Set by Lobby to the server-side player, so asserts on me.Coins, me.Nick or me.Diamonds read
    /// what the server holds, not what the game shows.
    /// </summary>
    Player me;

    public LobbyTests()
    {
        var ports = host.Start();
        // The game reaches the host only through the HTTP port set here; the socket port is read
        // later from host.SfsPort.
        Environment.SetEnvironmentVariable("CAPSA_SERVER_URL", "http://127.0.0.1:" + ports.http + "/");
        Environment.SetEnvironmentVariable("CAPSA_DATA_DIR", dataDir);
    }

    public void Dispose()
    {
        // Leaving the lobby's scenes asks ServerManager.Instance again while they are destroyed,
        // which makes a new one with this test's address: it goes too (at the next frame's end).
        EngineHost.Reset();
        ServerManager.RemoveGameObject();
        host.Stop();
        Environment.SetEnvironmentVariable("CAPSA_SERVER_URL", serverUrl);
        // An IOException while deleting is ignored, so a file still held open does not fail the
        // test; any other exception still propagates.
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    // A later start (tutorial done) signs in and opens the lobby with its event panel, as the
    // lobby scene holds one.
    SpecialEventView Lobby(Action<Player> before = null)
    {
        // Clearing prefs keeps an earlier test's saved values from carrying into this start; the
        // two prefs below are set after the clear so that PlayerStart reads them.
        EngineHost.Reset(clearPrefs: true);
        ServerManager.RemoveGameObject();   // one made while an earlier test's scenes were destroyed
        PlayerPrefs.SetInt("LanguageSelect", 999);
        PlayerPrefs.SetInt("TutorialPage", 999);
        PlayerStart.Start();
        // On a timeout the message holds the active scene, the logged exceptions and the screen
        // dump, to show where the start stopped.
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "MainMenuScene", 20), EngineHost.ActiveScene + string.Join("\n", EngineHost.Exceptions) + EngineHost.Screen());
        // The callback runs under the lock once sign-in is done; the game sees its changes only
        // through data it requests later, which is why some tests refresh the user data again.
        lock (host.State.Lock) { me = host.State.ById(ServerManager.Instance.PlayerID); before?.Invoke(me); }
        var view = Object.FindObjectOfType<SpecialEventView>();
        // The league rank stays empty until the league answer arrives, so this waits up to 10
        // seconds for it before any test looks at the panel.
        Assert.True(EngineHost.RunUntil(() => view.leagueRank.text != "", 10));
        return view;
    }

    /// <summary>
    /// The as cast gives null when the popup under that name is not a T.
    /// </summary>
    static T Shown<T>(string name) where T : Popup => PopupManager.Instance.GetPopup(name, false) as T;
    static bool IsShown(string name) => PopupManager.Instance.IsShowPopups(name);

    // Turns the signed-in guest into an e-mail account, as a sign-up does, and refreshes PlayerData.
    void SignedUp()
    {
        // Only the server record changes here; GetUserData brings it into PlayerData, and the wait
        // proves that the new login type arrived.
        lock (host.State.Lock) me.LoginType = "Email";
        ServerManager.Instance.GetUserData();
        Assert.True(EngineHost.RunUntil(() => ServerManager.Instance.PlayerData.LoginType == "Email", 10));
    }

    [Fact]
    public void LobbyShowsCoinsLeagueBadgeUnreadMessagesAndHotTime()
    {
        // Seeds one message from the server's seeded player into my inbox, so the unread badge has
        // something to count.
        var view = Lobby(p => { var budi = host.State.ByNick("Budi"); host.State.Send(p, budi, "Hi there"); });
        var scene = MainMenuScene.Instance;
        Assert.Equal("100,000", scene.PlayerProfile.InHandMoney.text);
        Assert.Equal("1st", view.leagueRank.text);
        Assert.Equal("1", view.PlayerProfile.rankText.text);
        Assert.StartsWith("ends in", view.leagueLeftTime.text);
        Assert.True(view.messageCountBG.activeSelf);
        // The badge must match the server's inbox count exactly, which is read under the lock.
        lock (host.State.Lock) Assert.Equal(me.Inbox.Count.ToString(), view.messageCountText.text);
        // The player is still a guest here, so the sign-up panel shows.
        Assert.True(scene.guestSignupPanel.activeSelf);

        // The hot time's button counts hours and minutes; its last minute still shows "1m".
        void HotTime(int seconds)
        {
            // Traced values: 3725 s is 1 h 2 min 5 s and shows "1h 2m"; 30 s shows "1m"; -10 s is
            // already over and hides the button.
            lock (host.State.Lock) host.State.HotTimeEnd = DateTime.UtcNow.AddSeconds(seconds);
            scene.GetHotTime();
            string before = scene.hotTimeBtnText.text;
            // The result is ignored, and a 5-second timeout just continues: the asserts that
            // follow check the outcome.
            EngineHost.RunUntil(() => scene.hotTimeBtnText.text != before || !scene.hotTimeObject.activeSelf, 5);
        }
        HotTime(3725);
        Assert.True(scene.hotTimeObject.activeSelf);
        Assert.Equal("1h 2m", scene.hotTimeBtnText.text);
        Assert.Equal("1h 2m left", scene.hotTimeToolText[1].text);
        HotTime(30);
        Assert.Equal("1m", scene.hotTimeBtnText.text);
        HotTime(-10);
        Assert.False(scene.hotTimeObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    // When the servers say so, the lobby opens the news page by itself, until the page's "not today".
    [Fact]
    public void LobbyOpensTheNewsUntilNotToday()
    {
        // Set before Lobby so that the very first lobby sees the news flag.
        host.State.News = true;
        Lobby();
        Assert.True(IsShown("WebViewPopup"));
        var page = Object.FindObjectOfType<UniWebView>();
        Assert.Contains("news/gonews.php", page.currentUrl);
        // Sends the page's "not today" message as the page itself would, which closes the popup
        // and stores the day.
        page.ReceiveMessageFromPage("uniwebview://todayshow");
        Assert.False(IsShown("WebViewPopup"));
        // The day is stored as month * 100 + day, which the next lobby compares against the
        // current day.
        Assert.Equal(DateTime.Now.Month * 100 + DateTime.Now.Day, PlayerPrefs.GetInt("WEBVIEWSHOW"));

        SceneManager.LoadScene("MainMenuScene");
        Assert.True(EngineHost.RunUntil(() => MainMenuScene.Instance != null && MainMenuScene.Instance.gameObject.activeInHierarchy, 5));
        // One step lets the reloaded lobby run its start logic; the page must stay closed on the
        // same day.
        EngineHost.Step();
        Assert.False(IsShown("WebViewPopup"));
        Assert.Empty(EngineHost.Exceptions);
    }

    // A guest out of coins is offered the sign-up after sign-in, and the store on play now.
    [Fact]
    public void LobbyOffersABankruptGuestTheSignUpAndTheStore()
    {
        // With 1000 coins the guest counts as out of coins, so the sign-up popup opens right after
        // sign-in.
        Lobby(p => p.Coins = 1000);
        Assert.True(IsShown("FacebookSignUpPopup"));

        // Play now with too few coins asks to visit the store instead.
        ServerManager.Instance.GetUserData();
        // The lobby loaded before the callback's coins reached it, so the user data is fetched
        // again until the game shows 1000.
        Assert.True(EngineHost.RunUntil(() => ServerManager.Instance.PlayerData.InHandMoney == 1000, 5));
        MainMenuScene.Instance.GoToPlayScene();
        var question = Shown<QuestionPopup>("QuestionPopup");
        // The text is compared with the string table rather than a literal, so it follows the
        // table's wording.
        Assert.Equal(StringDataManager.GetString("NOTIFICATION", "ROOM_NO_COIN"), question.NotificationText.text);
        question.Yes_Click();
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "StoreScene", 5));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ProfileNicknameChecksLengthTakenNameAndChargesAfterTheFreeChange()
    {
        // Seeds a second e-mail player holding "TakenName"; the later attempt with "takenname"
        // shows that the taken check ignores letter case.
        Lobby(p => host.State.NewPlayer("Email").Nick = "TakenName");
        SignedUp();
        MainMenuScene.Instance.PlayerProfile.OnClick();
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<ProfileScene>() != null, 5));
        var profile = Object.FindObjectOfType<ProfileScene>();
        EngineHost.RunFor(0.5f);
        // A guest's nickname is "Guest" followed by its server id.
        Assert.Equal("Guest" + me.Id, profile.Nickname.text);

        NicknamePopup Enter(string nick)
        {
            var popup = Shown<NicknamePopup>("NicknamePopup");
            // The popup is reopened only when it has closed, so after an error the next try reuses
            // the same open popup.
            if (popup == null || !popup.IsShow) { profile.ChangeNicknameClick(); popup = Shown<NicknamePopup>("NicknamePopup"); }
            popup.NicknameField.text = nick;
            // The edit handler is called by hand next to setting the text, so the popup's own copy
            // of the nickname is updated before OK.
            popup.OnEditNickChange(nick);
            popup.OK_Click();
            Assert.True(EngineHost.RunUntil(() => !IsShown("LoadingTransactionPopup"), 5));
            return popup;
        }

        // "abc" has 3 characters and is too short; "ABCDEFGHIJKLMNOPQ" has 17 and is too long.
        Assert.Equal("The nickname is too short.", Enter("abc").ErrorText.text);
        Assert.Equal("The nickname is too long.", Enter("ABCDEFGHIJKLMNOPQ").ErrorText.text);
        Enter("takenname");
        Assert.Equal("This nickname is already taken.", Shown<NotificationPopup>("NotificationPopup").NotificationText.text);
        // A rejected name costs nothing: the balance is still 30.
        Assert.Equal(30, me.Diamonds);

        // The first accepted change is free (diamonds stay at 30); the next one costs 10, taking
        // 30 to 20.
        var popup = Enter("CapsaKing");
        Assert.False(popup.IsShow);
        Assert.Equal("CapsaKing", profile.Nickname.text);
        Assert.Equal("CapsaKing", me.Nick);
        Assert.Equal(30, me.Diamonds);
        Assert.Equal("Changing your nickname costs diamonds.", Enter("CapsaQueen").DescriptionText.text);
        Assert.Equal("CapsaQueen", me.Nick);
        Assert.Equal(20, me.Diamonds);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ProfilePersonalMessageAndGuestGate()
    {
        Lobby();
        SceneManager.LoadScene("ProfileScene");
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<ProfileScene>() != null, 5));
        var profile = Object.FindObjectOfType<ProfileScene>();
        // As a guest the button shows only the sign-in gate; HideAllPopups clears it before the
        // sign-up.
        profile.ChangePersonalMessageClick();
        Assert.True(IsShown("NeedSignInPanel"));
        PopupManager.Instance.HideAllPopups();

        SignedUp();
        profile.ChangePersonalMessageClick();
        var popup = Shown<PersonalMessagePopup>("PersonalMessagePopup");
        // 76 characters is over the limit and gives the PM_LONG error; OnEditPMChange gets an
        // empty argument while the field holds the text.
        popup.PMField.text = new string('x', 76);
        popup.OnEditPMChange("");
        popup.OK_Click();
        Assert.Equal(StringDataManager.GetString("NOTIFICATION", "PM_LONG"), popup.ErrorText.text);
        popup.PMField.text = "Hello, I like capsa.";
        popup.OnEditPMChange("");
        popup.OK_Click();
        // The popup closes only after the server has taken the message; the text is then checked
        // on screen and on the server.
        Assert.True(EngineHost.RunUntil(() => !popup.IsShow, 5));
        Assert.Equal("Hello, I like capsa.", profile.PersonalMessage.text);
        Assert.Equal("Hello, I like capsa.", me.PersonalMessage);
        Assert.Empty(EngineHost.Exceptions);
    }

    // My properties: the tab lists them with their count; selling one pays the price it shows and
    // lowers the count, and the last one sold leaves the grid.
    [Fact]
    public void ProfilePropertiesViewAndSell()
    {
        // Ids 2, 2 and 3 show as two grid items grouped by id: (2, 2) and (3, 1).
        Lobby(p => p.Properties.AddRange(new[] { 2, 2, 3 }));
        SceneManager.LoadScene("ProfileScene");
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<ProfileScene>() != null, 5));
        var profile = Object.FindObjectOfType<ProfileScene>();
        // The first grid ("Default") sits in the property panel of the property tab, as the scene
        // holds them (the item's tooltip goes four levels up).
        profile.FirstPropertyGrid.name = "Default";
        profile.FirstPropertyGrid.transform.SetParent(profile.PropertyPanel);
        profile.PropertyPanel.SetParent(profile.PropertyContent.transform);
        // One step lets the reparenting settle before the tab builds its items.
        EngineHost.Step();
        profile.PropertyTab_Click();
        Assert.True(EngineHost.RunUntil(() => profile.FirstPropertyGrid.GetComponentsInChildren<ProfilePropertyItem>().Length == 2, 5));
        var items = profile.FirstPropertyGrid.GetComponentsInChildren<ProfilePropertyItem>();
        Assert.Equal(new[] { (2, 2), (3, 1) }, items.Select(i => (i.ID, i.Quantity)));
        Assert.False(profile.notification.gameObject.activeSelf);
        // The balance before selling, which the later sum of shown prices is added to.
        long coins = me.Coins;

        // Sells one of each id: id 2 goes from 2 to 1, and id 3 goes from 1 to 0, which hides its
        // item.
        foreach (var item in items)
        {
            item.Property_Click();
            item.OnSellButtonClick();
            Assert.True(EngineHost.RunUntil(() => !IsShown("LoadingTransactionPopup"), 5));
        }
        Assert.Equal(new[] { 1, 0 }, items.Select(i => i.Quantity));
        Assert.False(items[1].gameObject.activeSelf);
        lock (host.State.Lock) Assert.Equal(new[] { 2 }, me.Properties);
        // Each shown price has its commas stripped before parsing, so "1,500" counts as 1500.
        Assert.Equal(coins + items.Sum(i => long.Parse(i.SellingPriceText.text.Replace(",", ""))), me.Coins);
        // "{0:n0}" adds thousands separators and no decimals, matching the coin text on the
        // profile.
        Assert.Equal(string.Format("{0:n0}", me.Coins), profile.CurrentCoins.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MessagesReadBlockUnblockDeleteAndCompose()
    {
        // The inbox is cleared first, so the list holds exactly these two messages, and the first
        // one sent is listed first.
        Lobby(p => { var budi = host.State.ByNick("Budi"); p.Inbox.Clear(); host.State.Send(p, budi, "Want to play?"); host.State.Send(p, budi, "Second one"); });
        SignedUp();
        MainMenuScene.Instance.Message_Click();
        var list = Shown<MessagePopup>("MessagePopup");
        Assert.True(EngineHost.RunUntil(() => list.Grid.GetComponentsInChildren<MessageItem>().Length == 2, 5));
        Assert.False(list.LoadingCircle.activeSelf);
        var item = list.Grid.GetComponentsInChildren<MessageItem>()[0];
        Assert.Equal("Want to play?", item.Message.text);

        item.MessageItem_Click();
        var inbox = Shown<InboxPopup>("InboxPopup");
        Assert.True(EngineHost.RunUntil(() => inbox.NicknameText.text == "Budi", 5));
        Assert.False(inbox.LoadingCircle.activeSelf);
        Assert.Equal("Want to play?", inbox.Message.text);
        // The sender's id is kept here to check the server's block list after the block and
        // unblock.
        int budiId = item.SenderID;
        inbox.BlockButton_Click();
        Assert.True(EngineHost.RunUntil(() => inbox.UnblockButton.activeSelf, 5));
        Assert.False(inbox.LoadingCircle.activeSelf);
        Assert.Contains(budiId, me.BlockList);
        list.BlacklistButton_Click();
        var blacklist = Shown<BlacklistPopup>("BlacklistPopup");
        Assert.True(EngineHost.RunUntil(() => blacklist.GetComponentsInChildren<BlacklistItem>().Length == 1, 5));
        Assert.False(blacklist.LoadingCircle.activeSelf);
        // Closing the blacklist returns to the still-open inbox popup for the unblock.
        blacklist.Hide();
        inbox.UnblockButton_Click();
        Assert.True(EngineHost.RunUntil(() => inbox.BlockButton.activeSelf, 5));
        Assert.DoesNotContain(budiId, me.BlockList);
        inbox.DeleteButton_Click();
        Assert.True(EngineHost.RunUntil(() => !inbox.IsShow, 5));
        // One step lets the list rebuild after the delete, leaving only the second message.
        EngineHost.Step();
        var last = list.Grid.GetComponentsInChildren<MessageItem>().Single();
        // Both the toggle state and the click handler are set, which is what shows the list's
        // delete button.
        last.Checkbox.isOn = true;
        last.Checkbox_Click();
        Assert.True(list.DeleteButton.activeSelf);
        list.DeleteButton_Click();
        // An emptied list shows its "no message" notice and hides the delete button again.
        Assert.True(EngineHost.RunUntil(() => list.NoMessageNotification.gameObject.activeSelf, 5));
        Assert.False(list.DeleteButton.activeSelf);
        lock (host.State.Lock) Assert.Empty(me.Inbox);

        // Compose: a short text and an unknown nickname send nothing; two good ones both arrive.
        var budi = host.State.ByNick("Budi");
        // Each call opens a new compose popup and sets the receiver and content together with
        // their edit handlers before sending.
        ComposeMessagePopup Send(string to, string text)
        {
            list.ComposeButton_Click();
            var c = Shown<ComposeMessagePopup>("ComposeMessagePopup");
            c.receiver = to; c.OnEditRecChange(to);
            c.content = text; c.RemoveReturnCharacter(text);
            c.OnSend();
            return c;
        }
        // "Hi" is below the minimum length, so the popup stays open and a notification explains
        // why.
        Assert.True(Send("Budi", "Hi").IsShow);
        Assert.Equal(StringDataManager.GetString("NOTIFICATION", "MESSAGE_MINIMUM_CHAR"), Shown<NotificationPopup>("NotificationPopup").NotificationText.text);
        // The unknown nickname also closes the popup, but the final check shows that only the two
        // messages to the seeded player arrived, in order.
        foreach (var (to, text) in new[] { ("NoSuchPlayer", "Anyone there?"), ("Budi", "Good game!"), ("Budi", "Another round?") })
        {
            var c = Send(to, text);
            Assert.True(EngineHost.RunUntil(() => !c.IsShow, 5), to);
        }
        lock (host.State.Lock) Assert.Equal(new[] { "Good game!", "Another round?" }, budi.Inbox.Select(m => m.Text));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PushedAnnouncementDuplicateSignInAndReconnect()
    {
        Lobby();
        // The announcement is pushed over the socket connection, not asked for by the game.
        host.Sfs.Announce("Maintenance at midnight");
        Assert.True(EngineHost.RunUntil(() => IsShown("ServerAnnouncementPopup"), 5));
        Assert.Equal("Maintenance at midnight", Shown<ServerAnnouncementPopup>("ServerAnnouncementPopup").AnnouncementText.text);

        // A dropped lobby connection is opened again.
        var first = ServerManager.Instance.MasterServer;
        first.Disconnect();
        Assert.True(EngineHost.RunUntil(() => ServerManager.Instance.MasterServer != first && ServerManager.Instance.MasterServer.MySelf != null, 5));
        // The condition is never true, so this always runs the full half second; its result is
        // ignored.
        EngineHost.RunUntil(() => false, 0.5f);   // its first lobby request reaches the server

        // The same account signs in elsewhere: this one is told and quits after its countdown.
        using var other = new TcpClient("127.0.0.1", host.SfsPort);
        var w = new StreamWriter(other.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
        // Logs in as the same user with the password the game saved in the CapsaSaveData pref,
        // then sends a KeepAlive command with room -1.
        w.Write("{\"t\":\"login\",\"zone\":\"Capsa\",\"user\":\"" + me.Id + "\",\"pass\":\"" + PlayerPrefs.GetString("CapsaSaveData") + "\",\"params\":{}}\n");
        w.Write("{\"t\":\"ext\",\"cmd\":\"KeepAlive\",\"params\":{},\"room\":-1}\n");
        Assert.True(EngineHost.RunUntil(() => IsShown("LoggedOnAnotherDevicePopup"), 5));
        // The game's connection is already closed when the popup shows; the quit request follows
        // within 8 seconds.
        Assert.False(ServerManager.Instance.MasterServer.IsConnected);
        Assert.True(EngineHost.RunUntil(() => EngineHost.QuitRequested, 8));
        // Pausing that popup brings up the iOS connection popup with the disconnect text from the
        // string table.
        Shown<LoggedOnAnotherDevicePopup>("LoggedOnAnotherDevicePopup").IOSPause();
        Assert.Equal(StringDataManager.GetString("POPUPS", "IOS_DISCONNECT_POPUP"), Shown<iOSConnectPopup>("iOSConnectPopup").info.text);

        // Coming back to the app without a lobby connection starts the loading again, which signs in anew.
        EngineHost.SendApplicationMessage("OnApplicationFocus", true);
        // With no lobby connection, focus goes to LoadingScene, then back to MainMenuScene on a
        // new connection.
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "LoadingScene", 5));
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "MainMenuScene", 20));
        Assert.True(ServerManager.Instance.MasterServer.IsConnected);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NewsPageBridgeContactUsAndAnotherPlayersProfile()
    {
        Lobby();
        var etc = EngineHost.Open("ETCMenuListView").GetComponent<ETCMenuListView>();
        // One step lets the opened menu start before its buttons are used.
        EngineHost.Step();
        etc.OnNewsButtonClick();
        Assert.True(IsShown("NewWebViewPopup"));
        // The page's "msgbox" call closes the news page and opens the message list.
        Object.FindObjectOfType<WebViewObject>().CallFromJS("msgbox");
        Assert.False(IsShown("NewWebViewPopup"));
        Assert.True(IsShown("MessagePopup"));

        etc.OnContactUs();
        var contact = Shown<ContactUsPopup>("ContactUsPopup");
        // The contact details come from the server's answer; the web text is the host and HTTP
        // port with no scheme.
        Assert.True(EngineHost.RunUntil(() => contact.mailText.text == "support@localhost", 5));
        Assert.Equal("127.0.0.1:" + host.HttpPort, contact.webText.text);

        int budi;
        lock (host.State.Lock) budi = host.State.ByNick("Budi").Id;
        // The profile is opened straight from PopupManager with the seeded player's server id.
        var popup = PopupManager.Instance.ShowPlayerProfilePopup(budi, null) as PlayerProfilePopup;
        Assert.True(EngineHost.RunUntil(() => popup.Nickname.text == "Budi", 5));
        popup.Report_Click();
        var report = Shown<ReportPlayerPopup>("ReportPlayerPopup");
        Assert.True(report.IsShow);
        // A picture report closes the popup, and the server then adds the id to tryedPhotoReport.
        report.ReportPicture_Click();
        Assert.False(report.IsShow);
        // Once the server has taken it, the same report again only shows the "once" tooltip.
        Assert.True(EngineHost.RunUntil(() => GlobalVariables.tryedPhotoReport.Contains(budi), 5));
        popup.Report_Click();
        report.ReportPicture_Click();
        // A second report of the same player leaves the popup open with its photo tooltip showing.
        Assert.True(report.IsShow && report.photoTooltip.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }
}

using System.Linq;
using Facebook.Unity;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;
using StandInPlayer = GameServerStandIn.Player;

// FriendsScene and the friend popups, gifts between players, Facebook invitations and
// mystery boxes, referral and redeem codes, through the game's scenes and popups as the Player
// drives them.
[Collection("Engine")]
public class FriendsTests : StandInTest
{
    static void Do(string command) => Assert.Null(EngineHost.Command(command));
    static bool Shown(string popup) => PopupManager.Instance.IsShowPopups(popup);
    static T Popup<T>(string name) where T : Popup => (T)PopupManager.Instance.GetPopup(name, false);
    static void Wait(System.Func<bool> condition, string what) => Assert.True(EngineHost.RunUntil(condition, 20), what);
    static FriendsScene Scene => FriendsScene.Instance;
    static string Fade => Popup<FadeMessagePopup>("FadeMessagePopup")?.Message.text;

    StandInPlayer Me { get { lock (host.State.Lock) return host.State.ById(ServerManager.Instance.PlayerID); } }
    StandInPlayer Bot(string nick) { lock (host.State.Lock) return host.State.ByNick(nick); }

    public override void Dispose()
    {
        FB.LogOut();
        base.Dispose();
    }

    // A new guest, signed in, past the tutorial, in the main menu; Facebook signed out.
    static void StartInMainMenu()
    {
        FB.LogOut();
        EngineHost.Reset(clearPrefs: true);
        ServerManager.RemoveGameObject();
        PlayerPrefs.SetInt("LanguageSelect", 999);
        PlayerPrefs.SetInt("TutorialPage", 999);
        // The saved invitations and gifts live in a plain singleton, as long as the process.
        SaveDataManager.Instance.InviteSaveDic.Clear();
        SaveDataManager.Instance.GiftBoxSaveDataDic.Clear();
        PlayerStart.Start();
        Wait(() => EngineHost.ActiveScene == "MainMenuScene" && ServerManager.Instance.MasterServer.IsConnected, "no main menu");
    }

    static void OpenFriendsScene()
    {
        Do("call MainMenuScene.GoToFriendsScene MyFriends");
        Wait(() => EngineHost.ActiveScene == "FriendsScene" && Scene != null, "no friends scene");
    }

    static string[] Rows(Component grid) =>
        grid.GetComponentsInChildren<FriendStatus>().Select(f => f.nickname).ToArray();

    static void Search(string nick)
    {
        Do("type SearchPlayerField " + nick);
        Scene.ProccessSearchFriendChange(nick);
        Scene.ProcessSearchFriend(nick);
    }

    // Facebook sign-in through NeedFacebookSignInPopup; the lobby connection comes back after it.
    static void SignInWithFacebook()
    {
        Wait(() => Shown("NeedFacebookSignInPopup"), "no Facebook sign-in popup");
        Do("call NeedFacebookSignInPopup.OnFacebookLoginButtonClick");
        Wait(() => !Shown("NeedFacebookSignInPopup") && ServerManager.Instance.MasterServer.IsConnected, "Facebook sign-in did not end");
    }

    // My friends, online first; a friend's profile; back to the lobby.
    [Fact]
    public void FriendListShowsOnlineFriendsFirstAndOpensAProfile()
    {
        StartInMainMenu();
        lock (host.State.Lock)
        {
            var away = host.State.NewPlayer("Guest");
            away.Nick = "Alice";
            away.Properties.Add(1);                      // a Watch
            host.State.ByNick("Budi").Properties.Add(2); // a Car
            foreach (var f in new[] { away, host.State.ByNick("Budi") }) { Me.Friends.Add(f.Id); f.Friends.Add(Me.Id); }
        }
        OpenFriendsScene();
        var window = Scene.friendsWindow;
        Wait(() => Rows(window.FriendListGrid).Length == 2, "no friend rows");
        Assert.Equal(new[] { "Budi", "Alice" }, Rows(window.FriendListGrid));
        Assert.Equal("Friends: 2", window.FriendCount.text);

        // Budi's profile lists his Car; Alice's after it lists her Watch alone.
        string[] Owned() => Popup<PlayerProfilePopup>("PlayerProfilePopup").FirstPropertyGrid.GetComponentsInChildren<ProfilePropertyItem>().Select(p => p.TooltipName.text).ToArray();
        window.FriendListGrid.GetComponentsInChildren<FriendStatus>()[0].On_Click();
        Wait(() => Owned().SequenceEqual(new[] { "Car" }), "no Car in Budi's profile");
        Do("call PlayerProfilePopup.OnCloseClick");
        Do("call FriendStatus.On_Click");   // the last row made: Alice
        Wait(() => Popup<PlayerProfilePopup>("PlayerProfilePopup").Nickname.text == "Alice", "no profile");
        Wait(() => Owned().SequenceEqual(new[] { "Watch" }), "Alice's profile lists more than her Watch");
        // One back key press closes the profile and leaves the scene open, even in a frame long
        // enough for two fixed steps.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.05f);
        Assert.False(Popup<PlayerProfilePopup>("PlayerProfilePopup").IsShow);
        Assert.Equal("FriendsScene", EngineHost.ActiveScene);
        // The list's own filter: any part of the nickname, in any case; no match says so.
        window.SearchField.text = "LIC";
        window.OnSearchChangeValue("LIC");
        Assert.Equal(new[] { "Alice" }, window.FriendListGrid.GetComponentsInChildren<FriendStatus>().Where(f => f.gameObject.activeSelf).Select(f => f.nickname));
        window.SearchField.text = "zz";
        window.OnSearchChangeValue("zz");
        Assert.True(window.EmptyFriendList.gameObject.activeSelf);
        Do("call FriendsScene.GoToMainMenuScene");
        Wait(() => EngineHost.ActiveScene == "MainMenuScene", "stayed in friends");
        Assert.Empty(EngineHost.Exceptions);
    }

    // Search by nickname (found in any case, not found, nothing typed); a computer player found
    // asks to be friends; the requests tab lists requests, one is rejected through
    // FriendRequestPopup, one accepted from the pushed GetFriendRequestPopup, the rest all at once.
    [Fact]
    public void SearchAndFriendRequests()
    {
        StartInMainMenu();
        OpenFriendsScene();
        Do("call FriendsScene.OnSearchPlayerTabClick");
        Search("");
        Assert.Equal("Search for friends by nickname.", Scene.SearchErrorMessage.text);
        Search("Nobody");
        Wait(() => Scene.SearchErrorMessage.text == "No player found.", "no not-found notice");
        Assert.False(Scene.SearchFriendStatus.gameObject.activeSelf);

        foreach (var nick in new[] { "Sari", "Ming", "budi" })
        {
            Search(nick);
            Wait(() => Scene.SearchFriendStatus.gameObject.activeSelf && Scene.SearchFriendStatus.nickname.ToLower() == nick.ToLower()
                && Shown("GetFriendRequestPopup") && Popup<GetFriendRequestPopup>("GetFriendRequestPopup").Nickname.text.ToLower() == nick.ToLower(), "no result for " + nick);
            if (nick == "budi") Do("call GetFriendRequestPopup.Accept_Click");
            else Do("call GetFriendRequestPopup.CloseButton_Click");
        }
        // Once the server has taken the acceptance, the requests tab lists the other two.
        Wait(() => Me.Friends.Contains(Bot("Budi").Id), "not accepted");
        Scene.ShowFriendRequestWindow(true);
        Wait(() => Rows(Scene.FriendRequestListGrid).OrderBy(n => n).SequenceEqual(new[] { "Ming", "Sari" })
            && Scene.FriendRequestCount.text == "Friend requests: 2", "no request rows");
        var sari = Scene.FriendRequestListGrid.GetComponentsInChildren<FriendStatus>().First(f => f.nickname == "Sari");
        sari.On_Click();
        Wait(() => Popup<FriendRequestPopup>("FriendRequestPopup").Nickname.text == "Sari", "no request popup");
        Do("call FriendRequestPopup.Reject_Click");
        Wait(() => Rows(Scene.FriendRequestListGrid).SequenceEqual(new[] { "Ming" }), "Sari still asks");
        Assert.DoesNotContain(Bot("Sari").Id, Me.Friends);

        Do("call FriendsScene.AcceptAll_Click");
        Wait(() => Me.FriendRequests.Count == 0 && Scene.FriendRequestCount.text == "Friend requests: 0", "requests left");
        Assert.Equal(new[] { Bot("Budi").Id, Bot("Ming").Id }, Me.Friends);
        Assert.Equal(0, SpecialEventController.Instance.specialEventData.TotalFriendRequest);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Invite Facebook friends for the daily reward (through NeedFacebookSignInPopup and
    // NewFaceBookInvitePopup), the invite window's progress, then the Facebook friends tab marks
    // nothing invited among players and sends a mystery box to one of them.
    [Fact]
    public void FacebookInvitesAndMysteryBoxes()
    {
        StartInMainMenu();
        OpenFriendsScene();
        Do("call FriendsScene.OnInviteFromFacebook");
        SignInWithFacebook();
        var invite = Popup<NewFaceBookInvitePopup>("NewFaceBookInvitePopup");
        Wait(() => invite.IsShow && invite.Grid.childCount == 3, "no invitable friends");
        long coins = Me.Coins;

        Do("call NewFaceBookInvitePopup.OnInviteBtn");   // nobody chosen
        Wait(() => Shown("FadeMessagePopup") && Fade == "Choose the friends to invite.", "no choice accepted");
        var items = invite.Grid.GetComponentsInChildren<FBFriendItem>();
        items[0].Checkbox.isOn = items[2].Checkbox.isOn = true;
        Do("call NewFaceBookInvitePopup.OnInviteBtn");
        Wait(() => Me.FbInvited.Count == 2 && Fade == "Invitations sent. Reward: 2000 coins.", "no invitation");
        Assert.Equal(new[] { items[0].id, items[2].id }, Me.FbInvited.OrderBy(i => i == items[0].id ? 0 : 1));
        Assert.Equal(coins + 2000, Me.Coins);
        Wait(() => invite.Grid.childCount == 1, "invited friends still listed");

        Do("call NewFaceBookInvitePopup.OnClose");
        Do("call FriendsScene.OnInviteFriendTabClick");
        Wait(() => Scene.inviteWindow.progressText.text == "2/10", "no invite progress");
        Assert.Equal("Invite friends: 10K coins", Scene.inviteWindow.titleText.text);

        Scene.ShowFriendListWindow(true);
        var window = Scene.friendsWindow;
        // The friend list's reply fills the same grid: it comes before the Facebook tab, as a person's click would.
        Wait(() => !window.loadingCircle.activeSelf, "no friend list");
        Do("call FriendsWindow.OnFBFriendsClick");
        Wait(() => window.FriendListGrid.GetComponentsInChildren<FBFriendStatus>().Length == 3, "no Facebook friends");
        var rows = window.FriendListGrid.GetComponentsInChildren<FBFriendStatus>();
        Assert.All(rows, r => Assert.False(r.InviteImage.activeSelf));
        rows[1].SelectToggle.isOn = true;
        Do("call FriendsWindow.OnSendGiftClick");
        Wait(() => Me.FbGifted.Count == 1 && !rows[1].SelectToggle.enabled, "no mystery box");
        Assert.Equal(rows[1].data.id, Me.FbGifted[0]);
        Assert.True(SaveDataManager.Instance.GiftBoxSaveDataDic.ContainsKey(rows[1].data.id));
        Assert.Empty(EngineHost.Exceptions);
    }

    // Another player accepts my friend request while I am in the lobby: RequestAcceptedPopup
    // names them, and they are my friend.
    [Fact]
    public void AcceptedRequestIsAnnounced()
    {
        StartInMainMenu();
        StandInPlayer rina;
        lock (host.State.Lock) { rina = host.State.NewPlayer("Guest"); rina.Nick = "Rina"; rina.FriendRequests.Add(Me.Id); }
        var other = new SmartFox();
        other.Connect("127.0.0.1", host.SfsPort);
        Wait(() => other.IsConnected, "no second connection");
        other.Send(new LoginRequest(rina.Id.ToString(), rina.Token, "Capsa", new SFSObject()));
        var answer = new SFSObject();
        answer.PutInt("user_id", Me.Id);
        answer.PutBool("IsApproved", true);
        other.Send(new ExtensionRequest("ResultFriendRequest", answer));
        Wait(() => Shown("RequestAcceptedPopup"), "no notice");
        other.Disconnect();
        Assert.Equal("Rina", Popup<RequestAcceptedPopup>("RequestAcceptedPopup").Nickname.text);
        Assert.Contains(rina.Id, Me.Friends);
        Assert.Empty(EngineHost.Exceptions);
    }

    // The older invite popup (prefab "FaceBookInvitePopup") signs in to Facebook, lists the
    // friends to invite all chosen, and reports the invitations through SendFacebookInviteData.
    [Fact]
    public void OlderInvitePopupInvitesEveryoneChosen()
    {
        StartInMainMenu();
        Do("open ETCMenuListView");
        Do("call ETCMenuListView.OnInvitePopup");
        var popup = Popup<FacebookInvitePopup>("FaceBookInvitePopup");
        Wait(() => popup.IsShow, "no invite popup");
        Do("call FacebookInvitePopup.OnFacebookLoginButtonClick");
        Wait(() => FB.IsLoggedIn && Me.LoginType == "Facebook" && !popup.circleObj.activeSelf, "no Facebook sign-in");
        Do("call FacebookInvitePopup.OnClose");
        Do("call ETCMenuListView.OnInvitePopup");
        Wait(() => popup.Grid.GetComponentsInChildren<FBFriendItem>().Count(f => f.Checkbox.isOn) == 3, "no friends chosen");
        long coins = Me.Coins;
        Do("call FacebookInvitePopup.OnInviteBtn");
        Wait(() => ServerManager.Instance.totalInvite == 3, "invitations not counted");
        Assert.Equal(3, Me.FbInvited.Count);
        Assert.Equal(coins + 3000, Me.Coins);
        EngineHost.Step();
        Assert.Equal(0, popup.Grid.childCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Copy my referral code; ReferralPopup takes another player's code once (a wrong code and
    // a second code show the server's E5xx message in the popup); RedeemCodePopup shows the reply.
    [Fact]
    public void ReferralCodes()
    {
        StartInMainMenu();
        OpenFriendsScene();
        Do("call FriendsScene.OnCopyReferralCodeToClipboard");
        Assert.Equal(Me.ReferralCode, CapsaUtilities.clipboard);

        var popup = (ReferralPopup)PopupManager.Instance.ShowPopup("ReferralPopup");
        void Enter(string code)
        {
            popup.ErrorText.text = "";
            Do("type ReferralCodeInputField " + code);
            Do("call ReferralPopup.SendReferralCode");
        }
        Enter(Me.ReferralCode);
        Wait(() => popup.ErrorText.text == "This referral code is not valid.", "own code taken");
        Assert.True(popup.IsShow);
        long coins = Me.Coins;
        Enter(Bot("Dewi").ReferralCode.ToLower());
        Wait(() => !popup.IsShow && Fade == "Referral code saved.", "good code refused");
        Assert.Equal(coins + 10000, Me.Coins);

        var redeem = (RedeemCodePopup)PopupManager.Instance.ShowPopup("RedeemCodePopup");
        redeem.inputField.text = Bot("Sari").ReferralCode;
        Do("call RedeemCodePopup.OnClickOK");
        Wait(() => !redeem.IsShow && Fade == "You have already entered a referral code.", "no redeem reply");
        Assert.Equal(coins + 10000, Me.Coins);
        Assert.Empty(EngineHost.Exceptions);
    }

    // GiftToFriendPopup buys a property for a chosen friend (none chosen: a notice);
    // SendGiftPopup gives one of my properties to a player; TransferCoinsPopup's amounts stay
    // inside a third of the balance and it sends nothing.
    [Fact]
    public void GiftsBetweenPlayers()
    {
        StartInMainMenu();
        var budi = Bot("Budi");
        lock (host.State.Lock) { Me.LoginType = "Facebook"; Me.Friends.Add(budi.Id); budi.Friends.Add(Me.Id); Me.Properties.Add(5); }
        ServerManager.Instance.GetUserData();
        Wait(() => ServerManager.Instance.PlayerData.LoginType == "Facebook", "still a guest");

        GiftToFriendPopup OpenGift()
        {
            ((PropertyPopup)PopupManager.Instance.ShowPopup("PropertyPopup")).Show(1);
            Do("call PropertyPopup.GiftPropertyToFriends");
            var popup = Popup<GiftToFriendPopup>("GiftToFriendPopup");
            Wait(() => popup.IsShow && popup.friendsScroller.GetComponentsInChildren<GiftFriendObject>().Length == 1, "no friend to choose");
            return popup;
        }
        var gift = OpenGift();
        Do("call GiftToFriendPopup.BuyToFriend_Click");
        Assert.Equal("Please choose a friend.", Popup<NotificationPopup>("NotificationPopup").NotificationText.text);
        Do("call NotificationPopup.OnClick");
        gift = OpenGift();
        Do("call GiftFriendObject.SelectFriends");
        Do("call GiftToFriendPopup.BuyToFriend_Click");
        Do("call QuestionPopup.Yes_Click");
        Wait(() => budi.Properties.Contains(1), "no property bought for the friend");
        Assert.Equal(20, Me.Diamonds);
        Assert.False(gift.IsShow);

        FB.LogInWithReadPermissions();
        var send = (SendGiftPopup)PopupManager.Instance.ShowSendGiftPopup(budi.Id, "Budi");
        Wait(() => send.GiftButton.activeSelf, "no property to give");
        Do("call SendGiftPopup.GiftButton_Click");
        Wait(() => Fade == "Gift sent.", "no gift sent");
        Assert.Empty(Me.Properties);
        Assert.Contains(budi.Gifts, g => g.Type == (int)GiftType.Property && g.Value == 5);

        var transfer = (TransferCoinsPopup)PopupManager.Instance.ShowTransferCoinPopup(budi.Id, "Budi", 100000);
        Assert.Equal(9, transfer.AmountSlider.maxValue);   // 20K, the last amount within 30K
        Assert.Equal(4000, transfer.GetAmount());
        for (int i = 0; i < 12; i++) transfer.PlusButton_Click();
        Assert.Equal(20000, transfer.GetAmount());
        long coins = Me.Coins;
        transfer.SendButton_Click();
        EngineHost.RunFor(0.5f);
        Assert.Equal(coins, Me.Coins);
        Assert.Empty(EngineHost.Exceptions);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The lobby's rewards (daily spin, daily login, missions, gift box, coupons, welcome-back,
// level-up, free coins and the rewarded video, hot time, the event badges), through the game's
// popups, ServerManager and the servers' stand-in, from a new user in the main menu.
[Collection("Engine")]
public class RewardTests : GameSession, IDisposable
{
    readonly Player me;

    public RewardTests()
    {
        me = ReachMainMenu();
        // The lobby's event badges, which the main menu scene holds (found only through
        // SpecialEventController.Instance.view).
        Until(() => SpecialEventController.Instance.view != null && SpecialEventController.Instance.view.nameText.text != "");
    }

    void IDisposable.Dispose()
    {
        Facebook.Unity.FB.LogOut();
        Dispose();
    }

    static void Until(Func<bool> condition) => Assert.True(EngineHost.RunUntil(condition, 10));
    static void Call(string line) => Assert.Null(EngineHost.Command(line));
    static T Popup<T>(string name) where T : Popup => (T)PopupManager.Instance.GetPopup(name, false);
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    void OnServer(Action<Player> change) { lock (server.State.Lock) change(me); }
    long Coins { get { lock (server.State.Lock) return me.Coins; } }

    /// <summary>Guests are sent to sign in; the rewards are for signed-up players.</summary>
    void SignedUp()
    {
        OnServer(p => p.LoginType = "Email");
        ServerManager.Instance.GetUserData();
        Until(() => ServerManager.Instance.PlayerData.LoginType == "Email");
    }

    // The free spin: the server decides the prize, the indicator waits for that prize's handle
    // (its 2D contact raises WheelRotator.StartStopSpinProcess), the result shows and the streak
    // grows; then a premium spin for diamonds, and one without enough diamonds puts the wheel back.
    [Fact]
    public void DailySpinFreeThenPremiumAndWithoutDiamonds()
    {
        Call("call MainMenuScene.DailySpin_Click");
        Assert.True(PopupManager.Instance.IsShowPopups("NeedSignInPanel"));
        SignedUp();
        Call("call MainMenuScene.DailySpin_Click");
        var spin = Popup<SpinPopup>("SpinPopup");
        Until(() => spin.spinInfo != null && !spin.loadingCircle.activeSelf);
        Assert.Equal(1, spin.spinInfo.FreeStatus);
        Assert.False(spin.gradeList[0].activeSelf);

        for (int round = 0; round < 2; round++)
        {
            spin.spinResultdata = null;
            Call("call SpinPopup.OnSpinButtonClick");
            Until(() => spin.spinResultdata != null);
            Assert.Equal(spin.spinResultdata.ResultValue, Field<SpinIndicator>(spin, "indicator").stopPrizeIndex);
            Call("call WheelRotator.StartStopSpinProcess");
            Until(() => spin.resultPopup.resultData == spin.spinResultdata);
            long won = spin.spinResultdata.TotalReward;
            Assert.Equal(Coins, spin.spinResultdata.NewBalance);
            Assert.Equal(won == 0, spin.resultPopup.blankBG.activeSelf);
            if (won != 0) Assert.Equal(CapsaUtilities.ConvertDisplayNumberForComma(won), spin.resultPopup.getCoinsText.text);
            Until(() => ServerManager.Instance.PlayerData.InHandMoney == Coins);
            Call("call SpinResultPopup.OnGetCoinOKButtonClick");
            Until(() => spin.spinInfo.FreeStatus == 0 && !spin.resultPopup.gameObject.activeSelf);
            Assert.Equal("5", spin.spinCostText.text);
            Assert.True(spin.gradeList[0].activeSelf);
            Assert.False(spin.gradeList[1].activeSelf);
        }
        lock (server.State.Lock) Assert.Equal(25, me.Diamonds);

        OnServer(p => p.Diamonds = 0);
        long coins = Coins;
        spin.spinResultdata = null;
        Call("call SpinPopup.OnSpinButtonClick");
        Until(() => spin.spinButton.gameObject.activeSelf && !spin.stopButton.gameObject.activeSelf && spin.closeButton.gameObject.activeSelf);
        Assert.Null(spin.spinResultdata);
        Assert.Equal(coins, Coins);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DailyLoginStampsShowTheDaysSoFar()
    {
        SignedUp();
        OnServer(p => p.DailyLoginDay = 3);
        Call("call MainMenuScene.DailyLogin_Click");
        var popup = Popup<DailyLoginRewardPopup>("DailyLoginRewardPopup");
        var stamps = Field<List<GameObject>>(popup, "dlyStamp");
        Until(() => stamps[2].activeSelf);
        Assert.Equal(new[] { true, true, true, false }, stamps.Take(4).Select(s => s.activeSelf));
        Assert.Equal(new[] { false, false, true }, Field<List<Animator>>(popup, "dlyStampAni").Take(3).Select(a => a.enabled));
        Assert.Empty(EngineHost.Exceptions);
    }

    // A finished mission lights the lobby's badge, is claimed for its coins, and a second claim of
    // the same mission is refused.
    [Fact]
    public void AFinishedMissionIsClaimedOnce()
    {
        SignedUp();
        OnServer(p => p.Played = 1);
        var view = SpecialEventController.Instance.view;
        SpecialEventController.Instance.GetSpecialEventData();
        Until(() => view.missionCountBG.activeSelf);
        Call("open ETCMenuListView");
        Call("call ETCMenuListView.OnMissionButtonClick");
        var popup = Popup<DailyMissionPopup>("DailyMissionPopup");
        var buttons = Field<List<GameObject>>(popup, "slotBtn");
        Until(() => buttons[0].activeSelf);
        Assert.False(buttons[1].activeSelf);
        Assert.Equal("<color=#FFFFFFFF>1</color>/3", Field<List<Text>>(popup, "slotResultText")[1].text);

        long coins = Coins;
        Call("call DailyMissionPopup.clickRecieveBtn 1");
        Until(() => ServerManager.Instance.PlayerData.InHandMoney == coins + 1000);
        Assert.True(Field<List<Text>>(popup, "slotRecviedText")[0].gameObject.activeSelf);
        Assert.False(view.missionCountBG.activeSelf);

        Call("call DailyMissionPopup.clickRecieveBtn 1");
        Until(() => EngineHost.Screen().Contains("This mission cannot be claimed."));
        Assert.Equal(coins + 1000, Coins);
        Assert.Empty(EngineHost.Exceptions);
    }

    // The lobby shows the hot time and the special (superball) event, whose page opens in the web
    // view; gifts are received one by one or all at once, but "receive all" leaves the hot-time
    // box, which opens on its own to show the item won.
    [Fact]
    public void LobbyEventsAndGiftsReceivedOneOrAll()
    {
        var lobby = (MainMenuScene)SceneManager.CurrentScene;
        Until(() => lobby.hotTimeBtnText.text != "");
        Assert.Equal("1h 59m", lobby.hotTimeBtnText.text);
        Assert.True(lobby.hotTimeObject.activeSelf);
        var view = SpecialEventController.Instance.view;
        Until(() => view.nameText.text == "Superball");
        Assert.Equal("6 d left", view.superballText.text);
        Call("call SpecialEventView.ClickSuper");
        Assert.True(PopupManager.Instance.IsShowPopups("NewWebViewPopup"));

        OnServer(p =>
        {
            p.Gifts.Clear();   // a newcomer's welcome gift
            var budi = server.State.ByNick("Budi");
            server.State.GiveGift(p, budi, 0, 5000);
            server.State.GiveGift(p, budi, 1, 2);
            server.State.GiveGift(p, budi, 0, 700);
            server.State.GiveGift(p, null, 4, State.HotTimeProperty, "Hot time box");
        });
        long coins = Coins, diamonds = me.Diamonds;
        Call("call MainMenuScene.Gift_Click");
        var popup = Popup<GiftBoxPopup>("GiftBoxPopup");
        Until(() => popup.Grid.childCount == 4);
        var items = popup.Grid.GetComponentsInChildren<GiftBoxItem>();

        items.First(i => i.Value == 5000).Receive_Click();
        Until(() => ServerManager.Instance.PlayerData.InHandMoney == coins + 5000);
        Call("call GiftBoxPopup.ReceiveAll_Click");
        Until(() => ServerManager.Instance.PlayerData.InHandMoney == coins + 5700);
        lock (server.State.Lock) Assert.Equal(diamonds + 2, me.Diamonds);
        Until(() => popup.Grid.childCount == 1);

        popup.Grid.GetComponentInChildren<GiftBoxItem>().Receive_Click();
        Until(() => popup.hotTimeRewardBox.itemName.text != "");
        Assert.True(popup.hotTimeRewardBox.gameObject.activeSelf);
        Assert.Equal(StringDataManager.GetString("PROPERTY", "PROP" + State.HotTimeProperty + "_NAME"), popup.hotTimeRewardBox.itemName.text);
        lock (server.State.Lock) Assert.Contains(State.HotTimeProperty, me.Properties);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A hand played at the table in hot time: the banner shows the hands played toward the next
    // hot-time box and the hand counts one. Its achievement reward (the first hand played) comes to
    // the gift box and can be shared on Facebook for a bonus: without a Facebook sign-in the game
    // asks for one first; signed in, the share (stand-in) brings the bonus and the gift.
    [Fact]
    public void AHandCountsForHotTimeAndItsAchievementRewardIsSharedForABonus()
    {
        OnServer(p => p.Gifts.Clear());
        Until(() => RoomTypeManager.Data != null && RoomTypeManager.Data.Count > 0);
        var room = TableTests.PlayNow();
        var hot = room.hotTimeEventView;
        Assert.True(EngineHost.RunUntil(() => room.arrangeCard._cardGroup.Sum(g => g.Count) == 13, 30));
        Assert.Equal("0/" + State.HotTimeTarget, hot.playCountText.text);   // asked when the cards are dealt
        Assert.True(hot.banner.activeSelf);
        room.arrangeCard.Done();
        Assert.True(EngineHost.RunUntil(() => hot.playCountText.text == "1/" + State.HotTimeTarget, 40));
        lock (server.State.Lock) Assert.Equal(1, me.HotTimePlays);
        Call("call RoomScene.OnExitRoomButtonClick");
        Assert.True(EngineHost.RunUntil(() => Scene == "MainMenuScene", 60));
        Until(() => UnityEngine.Object.FindObjectOfType<ProfileObject>().InHandMoney.text != "");   // the lobby's user data hides every popup
        long coins = Coins;
        Call("call MainMenuScene.Gift_Click");
        var popup = Popup<GiftBoxPopup>("GiftBoxPopup");
        Until(() => popup.Grid.childCount == 1);
        var item = popup.Grid.GetComponentInChildren<GiftBoxItem>();
        Assert.True(item.ShareButton.activeSelf);
        item.OnShareButtonClick();
        Assert.True(PopupManager.Instance.IsShowPopups("NeedFacebookSignInPopup"));
        Assert.False(popup.IsShow);

        Facebook.Unity.FB.LogInWithReadPermissions();
        Call("call MainMenuScene.Gift_Click");
        Until(() => popup.Grid.childCount == 1 && popup.Grid.GetComponentInChildren<GiftBoxItem>() != item);
        popup.Grid.GetComponentInChildren<GiftBoxItem>().OnShareButtonClick();
        Until(() => ServerManager.Instance.PlayerData.InHandMoney == coins + 2000);
        Assert.Equal(coins + 2000, Coins);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CouponsGoodWrongAndUsedTwice()
    {
        Call("open ETCMenuListView");
        Call("call ETCMenuListView.OnCoupon");
        long coins = Coins;
        foreach (var (code, message, gain) in new[] { ("NOSUCHCODE", "This coupon is not valid.", 0L),
            ("capsa10k", "Coupon used: 10000 coins.", 10000L), ("CAPSA10K", "You have already used this coupon.", 10000L) })
        {
            Call("type PopupManager(Clone)/CouponPopup(Clone)/inputField " + code);
            Call("call CouponPopup.OnClickOK");
            Until(() => EngineHost.Screen().Contains(message));
            Assert.Equal(coins + gain, ServerManager.Instance.PlayerData.InHandMoney);
            Assert.Equal(coins + gain, Coins);
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    // Automatic notices: one a refresh; the welcome-back bonus first, the level-up kept for the
    // next refresh (its reward went to the gift box).
    [Fact]
    public void WelcomeBackBonusThenTheLevelUpOnTheNextRefresh()
    {
        OnServer(p => { p.WelcomeBack = 50000; p.LeveledUp = true; p.Level = 2; });
        long coins = Coins;
        SpecialEventController.Instance.GetSpecialEventData();
        Until(() => PopupManager.Instance.IsShowPopups("WelcomeBackBonus"));
        var welcome = Popup<WelcomeBackBonus>("WelcomeBackBonus");
        Assert.Equal("50K", welcome.rewardText.text);
        Assert.False(PopupManager.Instance.IsShowPopups("LevelUpPopup"));
        Call("call WelcomeBackBonus.OnGetRewardClick");
        Until(() => !welcome.IsShow);
        Assert.Equal(coins + 50000, ServerManager.Instance.PlayerData.InHandMoney);
        Assert.Equal(coins + 50000, Coins);

        SpecialEventController.Instance.GetSpecialEventData();
        Until(() => PopupManager.Instance.IsShowPopups("LevelUpPopup"));
        var levelUp = Popup<LevelUpPopup>("LevelUpPopup");
        Assert.Equal("Level up Reward: 2,000", levelUp.rewardText.text);
        Assert.Equal("2", levelUp.levelText.text);
        Assert.False(welcome.IsShow);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Free coins: a rewarded video through the ad stand-in pays and counts down the views left; the
    // bankrupt help is offered only when out of coins, pays once and is refused when no longer broke.
    [Fact]
    public void RewardedVideoAndBankruptHelp()
    {
        SignedUp();
        Call("call MainMenuScene.FreeCoin_Click");
        var free = Popup<FreeCoinsPopup>("FreeCoinsPopup");
        // A second passes before the reply: the timer waits for it.
        EngineHost.Step(1.1f);
        Assert.Empty(EngineHost.Exceptions);
        // The popup's Update reads the reply from its first second on, as the reply comes on a
        // phone: short frames until it is here, so the stepped clock does not outrun it.
        var end = DateTime.UtcNow.AddSeconds(10);
        while (free.videoLeft.text != "LEFT 5" && DateTime.UtcNow < end) { EngineHost.Step(0.001f); System.Threading.Thread.Sleep(2); }
        Assert.Equal("LEFT 5", free.videoLeft.text);
        Assert.False(free.bankruptButton.interactable);
        long coins = Coins;
        Call("call FreeCoinsPopup.OnVideoButtonClick");
        // A video plays a while (the stand-in's ends on the next frame): the reward request lands first.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { lock (server.State.Lock) return me.AdViews == 1; }, 5000));
        Until(() => free.videoLeft.text == "LEFT 4");
        Assert.Equal(coins + 500, Coins);
        Assert.Equal(coins + 500, ServerManager.Instance.PlayerData.InHandMoney);
        Call("call TapjoyVideoPopup.OnCloseClick");

        OnServer(p => p.Coins = 1000);
        Call("call FreeCoinsPopup.GetFreeCoinInfo");
        Until(() => free.bankruptButton.interactable);
        Call("call FreeCoinsPopup.OnGetCoinButtonClick");
        Until(() => PopupManager.Instance.IsShowPopups("GetFreeCoinPopup"));
        Assert.Equal("10,000", Popup<GetFreeCoinPopup>("GetFreeCoinPopup").coin.text);
        Until(() => free.bankruptLeft.text == "LEFT 2" && !free.bankruptButton.interactable);
        Assert.Equal(11000, Coins);

        free.OnGetCoinButtonClick();
        Until(() => EngineHost.Screen().Contains("You can get help only when you are out of coins."));
        Assert.Equal(11000, Coins);
        Assert.Empty(EngineHost.Exceptions);
    }
}

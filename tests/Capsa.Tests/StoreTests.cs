using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The store, money purchases (unpaid unless the test pays), card packs, the limited
// offer, the VIP lounge and payback and the Ayam bank, through the game's scenes and popups as the
// Player drives them, against the server stand-in.
[Collection("Engine")]
public class StoreTests : IDisposable
{
    readonly GameServerHost host = new GameServerHost();
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "capsa-store-" + Guid.NewGuid().ToString("N"));

    public StoreTests()
    {
        var (http, _) = host.Start();
        Environment.SetEnvironmentVariable("CAPSA_SERVER_URL", "http://127.0.0.1:" + http + "/");
        Environment.SetEnvironmentVariable("CAPSA_DATA_DIR", dataDir);
        EngineHost.Reset(clearPrefs: true);
        // Billing is set up once a process; each test starts it afresh on its new objects.
        typeof(BillingManager).GetField("ListnersAdded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        PlayerPrefs.SetInt("TutorialPage", 999);
        PlayerPrefs.SetInt("LanguageSelect", 999);
        PlayerStart.Start();
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "MainMenuScene", 20));
        Assert.True(EngineHost.RunUntil(() => SpecialEventController.Instance.specialEventData.StoreAllOpen, 5));
    }

    public void Dispose()
    {
        AndroidInAppPurchaseManager.TestPaid = false;
        EngineHost.Reset();
        host.Stop();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    GameServerStandIn.Player Me => host.State.ById(ServerManager.Instance.PlayerID);

    static void Do(string command) => Assert.Null(EngineHost.Command(command));

    static T Popup<T>(string name) where T : global::Popup
    {
        Assert.True(EngineHost.RunUntil(() => PopupManager.Instance.IsShowPopups(name), 5), name + " not shown");
        return (T)PopupManager.Instance.GetPopup(name);
    }

    static void Run(float seconds = 1f) => EngineHost.RunFor(seconds, 0.1f);

    static string Notice() => Popup<NotificationPopup>("NotificationPopup").NotificationText.text;

    static void Until(Func<bool> condition) => Assert.True(EngineHost.RunUntil(condition, 10));

    // Goes on past the guest warning, as a guest who chooses to continue does.
    static void AsGuest(string command)
    {
        Do(command);
        Popup<GuestAccountPopup>("GuestAccountPopup");
        Do("call GuestAccountPopup.OnContinueClick");
    }

    StoreScene OpenStore()
    {
        Do("call MainMenuScene.GoToStoreScene");
        Until(() => UnityEngine.Object.FindObjectOfType<StoreScene>() is StoreScene s && s.coinItemRoot.childCount == 4 && s.diamondDisplay._text.text == "30");
        return UnityEngine.Object.FindObjectOfType<StoreScene>();
    }

    // Coins bought with diamonds: confirmed, paid from the diamonds, shown at once; converting
    // diamonds needs a hundred, and the server's refusal is shown.
    [Fact]
    public void CoinsAreBoughtWithDiamondsAndConvertingTooFewIsRefused()
    {
        StoreScene store = OpenStore();
        AsGuest("call CoinItemNew.ClickBuyCoin");
        Popup<QuestionPopup>("QuestionPopup");
        Do("call QuestionPopup.Yes_Click");
        Until(() => store.diamondDisplay._text.text == "20");
        Assert.Equal("200K", store.coinText.text);
        Assert.Equal((200000L, 20L), (Me.Coins, Me.Diamonds));

        Assert.False(store.convertButton.interactable);
        Do("call StoreScene.ConvertCoinClick");
        Until(() => store.convertCoinPopup.consumeDiaText.text == "0");
        Do("call ConvertCoinPopup.ConvertClick");
        Assert.Equal("You do not have enough diamonds.", Notice());
        Assert.Equal(20L, Me.Diamonds);

        // An error reply (here a blocked account) shows 0 diamonds.
        lock (host.State.Lock) Me.Blocked = true;
        store.diamondDisplay.UpdateValue();
        Until(() => store.diamondDisplay._text.text == "0");
        Assert.Empty(EngineHost.Exceptions);
    }

    // Diamonds for money: the payment methods are listed; the app store's billing answers unpaid
    // and nothing is credited; once the test pays, the order reaches the server, is credited once
    // and the balance is shown.
    [Fact]
    public void DiamondsForMoneyAreCreditedOnlyWhenPaid()
    {
        StoreScene store = OpenStore();
        Do("call StoreScene.BuyDiamondClick");
        Popup<BuyDiamondPopup>("BuyDiamondPopup");
        Do("call BuyDiamondPopup.BuyClick");
        Until(() => store.thirdPartyListView.itemRoot.childCount == 3);
        Assert.Equal(new[] { "Google", "Telkomsel", "GudangVoucher" },
            store.thirdPartyListView.itemRoot.GetComponentsInChildren<ThirdPartyItem>().Select(i => i.nameText.text));
        ThirdPartyItem google = store.thirdPartyListView.itemRoot.GetChild(0).GetComponent<ThirdPartyItem>();

        google.OnItemClick();
        Assert.Equal("Billing service unavailable on device.", Notice());
        Assert.False(store.loadingScreen.activeSelf);
        Assert.Equal(30L, Me.Diamonds);

        PopupManager.Instance.HideAllPopups();
        AndroidInAppPurchaseManager.TestPaid = true;
        google.OnItemClick();
        Until(() => store.diamondDisplay._text.text == "40");
        Assert.Equal((40L, 10), (Me.Diamonds, Me.VipGrade));
        Assert.Equal(0, AndroidInAppPurchaseManager.instance.inventory.GetConsumeCount());

        // Back in the lobby, the new VIP grade is told once.
        Do("call StoreScene.GoToMainMenuScene");
        Until(() => EngineHost.ActiveScene == "MainMenuScene");
        Assert.Equal("You've achieved VIP Bronze", Popup<VIPLevelUpPopup>("VIPLevelUpPopup").infoText.text);
        Assert.False(PopupManager.Instance.IsShowPopups("UnfinishedPurchasePopup"));
    }

    // A paid order the server refuses stays on the device; the lobby offers to send it again, and
    // a second refusal drops it and reports it.
    [Fact]
    public void RefusedPaidOrderIsOfferedAgainInTheLobby()
    {
        AndroidInAppPurchaseManager.TestPaid = true;
        PurchaseManager.Instance.BuyPurchase(new PurchaseData { productCode = "dia_9", productKey = 109 });
        Assert.Equal("Purchase failed.", Notice());
        Assert.Equal(TempleteType.Consumed, AndroidInAppPurchaseManager.instance.inventory.consume.Single().type);

        Do("call MainMenuScene.GoToStoreScene");
        Until(() => EngineHost.ActiveScene == "StoreScene");
        Do("call StoreScene.GoToMainMenuScene");
        Popup<UnfinishedPurchasePopup>("UnfinishedPurchasePopup");
        Do("call UnfinishedPurchasePopup.OnButtonClick");
        Until(() => !PopupManager.Instance.IsShowPopups("UnfinishedPurchasePopup"));
        Assert.Equal(0, AndroidInAppPurchaseManager.instance.inventory.GetConsumeCount());
        Assert.Equal(30L, Me.Diamonds);
    }

    // A property from the store's property window (its first, the Watch) is bought with diamonds
    // for oneself; a guest is sent to sign in to gift one, a signed-in player buys one for a friend.
    [Fact]
    public void PropertyIsBoughtWithDiamondsForMeOrAFriend()
    {
        StoreScene store = OpenStore();
        PropertyInStoreObject shelf = store.propertyItemRoot.GetChild(0).GetComponent<PropertyInStoreObject>();
        shelf.ShowPropertyPopup();
        PropertyPopup popup = Popup<PropertyPopup>("PropertyPopup");
        Assert.Equal(("Watch", "10"), (popup.txtName.text, popup.txtPrice.text));
        AsGuest("call PropertyPopup.BuyProperty");
        Popup<QuestionPopup>("QuestionPopup");
        Do("call QuestionPopup.Yes_Click");
        Until(() => Me.Properties.Contains(1) && store.diamondDisplay._text.text == "20");

        shelf.ShowPropertyPopup();
        Do("call PropertyPopup.GiftPropertyToFriends");
        Popup<NeedSignInPanel>("NeedSignInPanel");
        Assert.False(popup.IsShow);

        // Signed in, with a friend: no friend picked is refused; the picked friend gets it.
        var friend = host.State.Bots.First();
        Me.Friends.Add(friend.Id);
        Me.LoginType = "Email";
        ServerManager.Instance.GetUserData();
        Until(() => ServerManager.Instance.PlayerData.LoginType == "Email");
        PopupManager.Instance.HideAllPopups();
        shelf.ShowPropertyPopup();
        Do("call PropertyPopup.GiftPropertyToFriends");
        GiftToFriendPopup gift = Popup<GiftToFriendPopup>("GiftToFriendPopup");
        Do("call GiftToFriendPopup.BuyToFriend_Click");
        Assert.Equal("Please choose a friend.", Notice());
        PopupManager.Instance.HidePopups("NotificationPopup");
        Until(() => gift.GetComponentInChildren<GiftFriendObject>() != null);
        GiftFriendObject row = gift.GetComponentInChildren<GiftFriendObject>();
        Assert.Equal(friend.Nick, row.friendsName.text);
        row.giftCheckMark.isOn = true;
        row.SelectFriends();
        Do("call GiftToFriendPopup.BuyToFriend_Click");
        Do("call QuestionPopup.Yes_Click");
        Until(() => friend.Properties.Contains(1));
        Assert.Equal(10L, Me.Diamonds);
    }

    // The property tab shows what the shop sells at its price; the last tile (the Ring,
    // 30) takes all the diamonds and shows in the profile's property tab; a second is refused.
    [Fact]
    public void PropertyTabSellsAtItsPriceAndTheProfileListsIt()
    {
        StoreScene store = OpenStore();
        Do("call StoreScene.OnClickTab propertyTab");
        Assert.True(store.propertyTab.storeWindow.activeSelf && !store.coinTab.storeWindow.activeSelf);
        Assert.Equal(new[] { "10", "20", "50", "100", "30" }, store.propertyItemRoot.GetComponentsInChildren<PropertyInStoreObject>().Select(p => p.propertyPrice.text));
        void Buy()
        {
            Do("call PropertyInStoreObject.ShowPropertyPopup");
            AsGuest("call PropertyPopup.BuyProperty");
            Do("call QuestionPopup.Yes_Click");
        }
        Buy();
        Until(() => store.diamondDisplay._text.text == "0");
        Buy();
        Assert.Equal("You do not have enough diamonds.", Notice());
        Assert.Equal(new[] { 5 }, Me.Properties);

        Do("call StoreScene.GoToMainMenuScene");
        Until(() => EngineHost.ActiveScene == "MainMenuScene");
        Do("call ProfileObject.OnClick");
        Until(() => UnityEngine.Object.FindObjectOfType<ProfileScene>() != null);
        Do("call ProfileScene.PropertyTab_Click");
        Until(() => UnityEngine.Object.FindObjectOfType<ProfileScene>().FirstPropertyGrid.GetComponentInChildren<ProfilePropertyItem>()?.ID == 5);
    }

    // The limited offer is shown, unpaid first, then bought; bought, it is gone. The purchase made
    // the player a VIP with payback to open once in the lounge.
    [Fact]
    public void LimitedOfferBoughtMakesAVipWhoOpensThePaybackOnce()
    {
        Do("call MainMenuScene.OnLimitedOfferClick");
        LimitedOfferPopup offer = Popup<LimitedOfferPopup>("LimitedOfferPopup");
        Assert.Equal("Buy for IDR 30,000", offer.priceText.text);
        AsGuest("call LimitedOfferPopup.OnBuyClick");
        Assert.Equal("Billing service unavailable on device.", Notice());

        AndroidInAppPurchaseManager.TestPaid = true;
        AsGuest("call LimitedOfferPopup.OnBuyClick");
        Until(() => Me.Coins == 700000 && ServerManager.Instance.PlayerData.InHandMoney == 700000);
        Do("call MainMenuScene.OnLimitedOfferClick");
        Assert.Equal("There is no available limited offer now.", Popup<FadeMessagePopup>("FadeMessagePopup").GetComponentInChildren<UnityEngine.UI.Text>().text);

        Do("call MainMenuScene.OnVIPLoungeClick");
        VIPLounge lounge = Popup<VIPLounge>("VIPLounge");
        Assert.True(lounge.openNowTabTip.activeSelf);
        Do("call VIPLounge.OnClickTab VIP_Payback");
        Assert.True(lounge.vipPayback.openNowButton.activeSelf);
        Do("call VIPPayback.OnGetPaybackClick");
        Until(() => lounge.vipPayback.paybackResultPopup.coinsText.text != "");
        Assert.Equal("3,000 Coins", lounge.vipPayback.paybackResultPopup.coinsText.text);
        Assert.Equal(703000L, Me.Coins);
        Assert.False(lounge.vipPayback.openNowButton.activeSelf);
    }

    // Card packs: a pack not owned opens its preview; bought, it is owned for 30 days and
    // selecting it makes it the active pack.
    [Fact]
    public void CardPackIsPreviewedBoughtAndActivated()
    {
        Do("call MainMenuScene.OnClickCardPack");
        CardPackPopup popup = Popup<CardPackPopup>("CardPackPopup");
        Until(() => popup.itemList[3].titleText.text == "FANTASY");
        CardPackItem animal = popup.itemList[1];
        animal.OnSelectItem();
        Assert.True(popup.preview.activeSelf);
        Assert.Equal(("ANIMAL", "IDR 15,000"), (popup.cardPackName.text, popup.priceText.text));

        AndroidInAppPurchaseManager.TestPaid = true;
        AsGuest("call CardPackPopup.BuyPurchase");
        Until(() => animal.buyText.text == "Buy again");
        Assert.False(popup.preview.activeSelf);
        animal.OnSelectItem();
        Until(() => Me.ActiveCardPack == 236);
        Assert.Equal(150000L, Me.Coins);
    }

    // The Ayam bank shows its level; a reset at the first level is refused; breaking it open with
    // a paid purchase pays out its savings and raises its level, which can then be reset.
    [Fact]
    public void AyamBankPaysOutItsSavingsAndResets()
    {
        Me.AyamBalance = 50000;
        Do("call MainMenuScene.OnAyamClick");
        AyamBankPopup bank = Popup<AyamBankPopup>("AyamBankPopup");
        Until(() => bank.curBalance.text == "50K");
        Assert.Equal("LV.1", bank.curLevel.text);
        Assert.False(bank.resetInfo.activeSelf);
        Do("call AyamBankPopup.OnResetYesClick");
        Assert.Equal("The Ayam bank is at its first level.", Notice());

        PopupManager.Instance.HideAllPopups();
        Do("call MainMenuScene.OnAyamClick");
        Until(() => bank.curBalance.text == "50K");
        AndroidInAppPurchaseManager.TestPaid = true;
        AsGuest("call AyamBankPopup.buyCoinClick");
        Assert.Equal("You got 50000 coins!", Notice());
        Assert.Equal((1, 0L, 150000L), (Me.AyamGrade, Me.AyamBalance, Me.Coins));
        Do("call NotificationPopup.OnClick");
        Assert.False(bank.IsShow);

        Do("call MainMenuScene.OnAyamClick");
        Until(() => bank.curLevel.text == "LV.2" && bank.resetInfo.activeSelf);
        Do("call AyamBankPopup.OnResetYesClick");
        Until(() => bank.curLevel.text == "LV.1");
        Assert.Equal(0, Me.AyamGrade);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// The outside libraries' stand-ins (stubs/Plugins) under the game's own classes: SmartFox data over
// the wire into the lobby's handler, and DOTween moving the game's own objects over the frames.
[Collection("Engine")]
public class PluginsTests : IDisposable
{
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "capsa-plugins-" + Guid.NewGuid().ToString("N"));

    public PluginsTests()
    {
        Environment.SetEnvironmentVariable("CAPSA_DATA_DIR", dataDir);
        _ = BillingManager.instance;
        BillingManager.RemoveGameObject();   // its listeners' flag is static: as on a fresh start
        global::SceneManager.CurrentScene = null;   // static too: no scene yet, as on a fresh start
        EngineHost.Reset(clearPrefs: true);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    static SFSArray Rooms(params (int id, long bet, long min)[] rooms)
    {
        var a = new SFSArray();
        foreach (var r in rooms)
        {
            var o = new SFSObject();
            o.PutInt("Id", r.id);
            o.PutLong("BaseBet", r.bet);
            o.PutLong("MinHandCoin", r.min);
            a.AddSFSObject(o);
        }
        return a;
    }

    // The lobby's room list, as the server writes it on the wire, read back by MasterServerResponse:
    // the tiers, the stakes and the rooms a player with 5000 coins can afford.
    [Fact]
    public void LobbyRoomListCrossesTheWireIntoTheRoomTiers()
    {
        ServerManager.Instance.PlayerData = new UserProfileData { InHandMoney = 5000 };
        var sent = new SFSObject();
        sent.PutSFSArray("BeginnerRoom", Rooms((1, 100, 1000), (2, 500, 4000)));
        sent.PutSFSArray("ExpertRoom", Rooms((3, 1000, 10000)));
        sent.PutSFSArray("MasterRoom", Rooms((4, 100000, 1000000)));
        sent.PutInt("RecomandedRoom", 2);
        string line = Wire.Write(sent).ToString(Formatting.None);

        var received = Wire.Read(JObject.Parse(line));
        MasterServerResponse.Instance.OnMasterServerResponse(new SFSEvent(SFSEvent.EXTENSION_RESPONSE,
            new Dictionary<string, object> { { "cmd", "GetAllRoomParams" }, { "params", received } }));

        Assert.Equal(2, RoomTypeManager.RecomandedRoom);
        Assert.Equal(new[] { "1", "2", "3", "4" }, RoomTypeManager.Data.Select(r => r.Id));
        Assert.Equal(new long[] { 100, 500, 1000, 100000 }, RoomTypeManager.Data.Select(r => r.BaseBet));
        Assert.Equal(new long[] { 1000, 4000, 10000, 1000000 }, RoomTypeManager.Data.Select(r => r.MinHandCoin));
        Assert.Equal((2, 2, 2, 1), (RoomTypeManager.beginnerBarValue, RoomTypeManager.expertBarValue, RoomTypeManager.masterBarValue, RoomTypeManager.maxBetIdx));
        Assert.Empty(EngineHost.Exceptions);
    }

    // The in-room chat window slides in from one width to the left over its show time.
    [Fact]
    public void ChatWindowSlidesInWhenShown()
    {
        var popup = (ChatPopup)PopupManager.Instance.GetPopup("ChatPopup");
        popup._windowRectTransform.sizeDelta = new Vector2(400, 600);

        popup.Show();
        Assert.Equal(-400f, popup._windowRectTransform.anchoredPosition.x);
        EngineHost.RunFor(0.25f, 0.05f);
        float halfway = popup._windowRectTransform.anchoredPosition.x;
        Assert.InRange(halfway, -399f, -1f);
        EngineHost.RunFor(0.3f, 0.05f);
        Assert.Equal(Vector2.zero, popup._windowRectTransform.anchoredPosition);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A delayed call waits its delay out, then runs once.
    [Fact]
    public void DelayedMethodRunsOnceAfterItsDelay()
    {
        int calls = 0;
        CapsaUtilities.CallDelayedMethod(1f, () => calls++);
        EngineHost.RunFor(0.9f, 0.1f);
        Assert.Equal(0, calls);
        EngineHost.RunFor(0.5f, 0.1f);
        Assert.Equal(1, calls);
    }

    // Buying diamonds on Android: the store stand-in answers that billing is unavailable, and the
    // purchase ends with the store's message; no purchase record is kept.
    [Fact]
    public void DiamondPurchaseEndsWithTheStoresMessageWhenBillingIsUnavailable()
    {
        BillingManager.instance.init();
        PurchaseManager.Instance.BuyPurchase(new PurchaseData { productCode = "diamond_100", productKey = 7 });
        EngineHost.RunFor(0.2f);

        var popup = (NotificationPopup)PopupManager.Instance.GetPopup("NotificationPopup");
        Assert.True(PopupManager.Instance.IsShowPopups("NotificationPopup"));
        Assert.Equal("Billing service unavailable on device.", popup.NotificationText.text);
        Assert.Equal(0, AndroidInAppPurchaseManager.instance.inventory.GetConsumeCount());
        Assert.Empty(EngineHost.Exceptions);
    }

    // With a paying store (a test's own switch), the order is recorded as purchased, then marked
    // consumed once the store consumes it, and the record outlives a restart (saved in PlayerPrefs).
    [Fact]
    public void PaidPurchaseKeepsItsConsumeRecordAcrossARestart()
    {
        AndroidInAppPurchaseManager.TestPaid = true;
        try
        {
            BillingManager.instance.init();
            PurchaseManager.Instance.BuyPurchase(new PurchaseData { productCode = "diamond_100", productKey = 7 });
            EngineHost.RunFor(0.2f);
        }
        finally
        {
            AndroidInAppPurchaseManager.TestPaid = false;
        }
        var record = AndroidInAppPurchaseManager.instance.inventory.consume.Single();
        Assert.Equal(("diamond_100", "7", TempleteType.Consumed), (record.SKU, record.productkey, record.type));
        Assert.Empty(AndroidInAppPurchaseManager.instance.inventory.purchases);

        // Paused (Scene.OnApplicationPause saves the records), then started afresh.
        SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.saveConsumeData();
        BillingManager.RemoveGameObject();
        EngineHost.Reset();
        BillingManager.instance.init();
        Assert.Equal(record.orderId, AndroidInAppPurchaseManager.instance.inventory.consume.Single().orderId);
    }

    // The news page: the web view shows the news address, and the page's "don't show today" message
    // closes the popup and keeps today's date.
    [Fact]
    public void NewsPageDontShowTodayClosesAndKeepsTheDate()
    {
        WebViewPopup.OpenNewsPopup();
        EngineHost.RunFor(0.2f);
        var webView = PopupManager.Instance.GetPopup("WebViewPopup").GetComponent<UniWebView>();
        Assert.Equal(WebViewPopup._webURL, webView.currentUrl);
        Assert.True(webView.Shown);

        webView.ReceiveMessageFromPage("uniwebview://todayshow");
        EngineHost.Step();
        Assert.False(PopupManager.Instance.IsShowPopups("WebViewPopup"));
        Assert.Equal(DateTime.Now.Month * 100 + DateTime.Now.Day, PlayerPrefs.GetInt("WEBVIEWSHOW"));
        Assert.Empty(EngineHost.Exceptions);
    }

    // Facebook sign-in from the loading screen: the stand-in user's data and friends arrive through
    // the Graph replies, and the listener is told once, when the last friends page is in.
    [Fact]
    public void FacebookSignInLoadsTheUserAndItsFriends()
    {
        var fb = FacebookManager.instance;
        int loaded = 0;
        fb.onLoadMyFacebookInfo += () => loaded++;
        fb.LoginFromLoading();
        Assert.True(fb.IsAuth);

        fb.LoadMyFacebookData(true);
        Assert.Equal(1, loaded);
        Assert.True(fb.IsLoadedUserInfo);
        Assert.False(string.IsNullOrEmpty(fb.myFacebookInfo.id));
        Assert.Equal(3, fb.myFacebookInfo.friends.data.Count);
        Assert.All(fb.myFacebookInfo.friends.data, f => Assert.StartsWith("http", f.picture.data.url));
        fb.Logout();
        Assert.False(fb.IsAuth);
    }
}

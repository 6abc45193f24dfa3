using System;
using System.IO;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The own classes the game rests on: the store screen, popups through PopupManager, card codes to
// card pictures, the round result's scores, and the profile picture's resize.
[Collection("Engine")]
public class OwnTests : IDisposable
{
    readonly GameServerHost server = new GameServerHost();
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "capsa-own-" + Guid.NewGuid().ToString("N"));

    public OwnTests()
    {
        var (http, _) = server.Start();
        Environment.SetEnvironmentVariable("CAPSA_SERVER_URL", "http://127.0.0.1:" + http + "/");
        Environment.SetEnvironmentVariable("CAPSA_DATA_DIR", dataDir);
        EngineHost.Reset(clearPrefs: true);
    }

    public void Dispose()
    {
        // The scene goes first, while ServerManager still lives: Reset destroys ServerManager
        // before the scene, whose OnLeaveScene would then make a new one that outlives the Reset.
        Scene scene = UnityEngine.Object.FindObjectOfType<Scene>();
        if (scene != null) UnityEngine.Object.DestroyImmediate(scene.gameObject);
        EngineHost.Reset();
        server.Stop();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    static void SignIn()
    {
        EngineHost.LoadFirstScene("LoadingScene");
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "TutorialScene" || EngineHost.ActiveScene == "MainMenuScene", 20));
    }

    // The store, loaded by name as the lobby does, lists the products of getStoreInformation.
    [Fact]
    public void StoreSceneListsTheStoreProducts()
    {
        SignIn();
        global::SceneManager.LoadScene("StoreScene");
        Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<StoreScene>() != null, 5));
        StoreScene store = UnityEngine.Object.FindObjectOfType<StoreScene>();
        Assert.True(EngineHost.RunUntil(() => store.storeItemRoot.childCount > 0 && !store.loadingScreen.activeSelf, 10));

        Assert.Same(store, global::SceneManager.CurrentScene);
        StoreItem first = store.storeItemRoot.GetChild(0).GetComponent<StoreItem>();
        Assert.StartsWith("IDR ", first.priceText.text);

        // A refresh rebuilds the list instead of adding to it.
        int count = store.storeItemRoot.childCount;
        store.Refresh();
        Assert.True(EngineHost.RunUntil(() => !store.loadingScreen.activeSelf, 10));
        EngineHost.Step();
        Assert.Equal(count, store.storeItemRoot.childCount);
    }

    // A player's profile popup fills from the player's data and properties, and its close hands
    // control back to the caller (the ranking popups reopen themselves this way).
    [Fact]
    public void PlayerProfilePopupShowsThePlayerAndCallsBackOnClose()
    {
        SignIn();
        bool closed = false;
        var popup = (PlayerProfilePopup)PopupManager.Instance.ShowPlayerProfilePopup(ServerManager.Instance.PlayerID, null, () => closed = true);
        Assert.True(EngineHost.RunUntil(() => popup.Nickname.text != "" && !popup.LoadingCircle.activeSelf, 10));
        Assert.Equal(ServerManager.Instance.PlayerData.Nickname, popup.Nickname.text);
        Assert.Same(SpriteResourceManager.Instance.profileManImage, popup.Photo.texture);

        popup.OnCloseClick();
        Assert.True(closed);
        Assert.False(popup.IsShow);
        Assert.Empty(EngineHost.Exceptions);
    }

    // PopupManager keeps one instance per popup: Show makes it shown, hiding all hides it, and the
    // next ShowPopup shows the same object again.
    [Fact]
    public void PopupsShowAndHideThroughPopupManager()
    {
        Popup popup = PopupManager.Instance.ShowPopup("ExitPopup");
        Assert.True(popup.IsShow);
        Assert.True(PopupManager.Instance.IsShowPopups("ExitPopup"));

        PopupManager.Instance.HideAllPopups();
        Assert.False(popup.IsShow);
        Assert.False(popup.gameObject.activeSelf);

        Assert.Same(popup, PopupManager.Instance.ShowPopup("ExitPopup"));
        Assert.True(popup.IsShow);
    }

    // The card sent to the server (ArrangeCard: (int)PlayingCards) and the picture shown
    // (CardManager: the sheet's sprite at that index) both follow CapsaUtilities' card order.
    [Fact]
    public void CardCodesPickTheirSpriteInTheCardSheet()
    {
        var manager = new CardManager();
        Image image = new GameObject("card").AddComponent<Image>();
        foreach (string suit in new[] { "D", "C", "H", "S" })
        {
            for (int rank = 1; rank <= 13; rank++)
            {
                string code = suit + rank;
                int index = CapsaUtilities.GetCardEnum(code);
                Assert.Equal(index, (int)Enum.Parse(typeof(PlayingCards), code, true));
                manager.AssignCardSprite(image, code);
                Assert.Equal(GlobalVariables.cardImageName + "_" + index, image.sprite.name);
            }
        }
        Assert.Equal(0, (int)PlayingCards.D2);
        Assert.Equal(51, (int)PlayingCards.S1);
    }

    // After the drop a normal result shows each player's money with its sign (the popup in the
    // table's scene, whose seats take the coins after the round).
    [Fact]
    public void NormalResultShowsSignedScoresAfterTheDrop()
    {
        EngineHost.LoadFirstScene("RoomScene");
        ServerManager.Instance.PlayerData = new UserProfileData();
        ResultSusunPopup popup = RoomScene.Instance.resultPopup;
        popup.Show();
        GlobalVariables.curResultType = GameResultType.Normal;
        popup.ArrPidx = new[] { 7, 8, -3, -3 };
        popup.userMoney = new long[] { 12000, -500, 0, 0 };

        popup.StartRstDropAni(0.1f);
        EngineHost.RunFor(1.5f);

        Assert.Equal(Vector3.zero, popup.transform.localPosition);
        Assert.Equal("+12K", popup.Score[0].text);
        Assert.Equal("-500", popup.Score[1].text);
        Assert.Equal(string.Empty, popup.Score[2].text);
    }

    // The cropped profile picture is scaled to its upload size by bilinear filtering.
    [Fact]
    public void TextureScaleBlendsNeighbouringPixels()
    {
        var tex = new Texture2D(2, 1);
        tex.SetPixels(new[] { Color.black, Color.white });
        tex.Apply();

        TextureScale.Bilinear(tex, 3, 2);

        Assert.Equal(3, tex.width);
        Assert.Equal(2, tex.height);
        Color[] pixels = tex.GetPixels();
        Assert.Equal(Color.black, pixels[0]);
        Assert.Equal(0.5f, pixels[1].r, 3);
        Assert.Equal(Color.white, pixels[5]);
    }
}

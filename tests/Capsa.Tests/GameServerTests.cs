using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game's own scenes on the engine stand-in, the servers' stand-in host in this process on free
// ports (shared by the tests that play the game from its start).
public class GameSession : IDisposable
{
    protected readonly GameServerHost server = new GameServerHost();
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "capsa-server-" + Guid.NewGuid().ToString("N"));

    public GameSession()
    {
        var (http, _) = server.Start();
        Environment.SetEnvironmentVariable("CAPSA_SERVER_URL", "http://127.0.0.1:" + http + "/");
        Environment.SetEnvironmentVariable("CAPSA_DATA_DIR", dataDir);
        EngineHost.Reset(clearPrefs: true);
        // An object's OnDestroy during an earlier Reset can make a new ServerManager (reading the
        // earlier server's address) after the engine's object list was emptied; the game's own
        // relaunch path removes it.
        ServerManager.RemoveGameObject();
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        server.Stop();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>A new user: language, registration, lobby sign-in, the tutorial left, the main menu.</summary>
    protected Player ReachMainMenu()
    {
        PlayerStart.Start();
        Assert.True(EngineHost.RunUntil(() => Scene == "LanguageScene", 10));
        Assert.Null(EngineHost.Command("call LanguageScene.SelectLanguage EN"));
        Assert.Null(EngineHost.Command("call LanguageScene.ClickOk"));
        Assert.True(EngineHost.RunUntil(() => Scene == "TutorialScene", 20));
        Assert.Null(EngineHost.Command("call TutorialScene.OnClickFinishexit"));
        Assert.True(EngineHost.RunUntil(() => Scene == "MainMenuScene" && ServerManager.Instance.PlayerData != null
            && ServerManager.Instance.MasterServer.IsConnected, 20));
        lock (server.State.Lock) return server.State.ById(ServerManager.Instance.PlayerID);
    }
}

// The servers' stand-in as the game meets it.
[Collection("Engine")]
public class GameServerTests : GameSession
{
    [Fact]
    public void NewUserReachesTheMainMenuWithTheStandInsData()
    {
        var me = ReachMainMenu();

        Assert.NotNull(me);
        Assert.Equal(me.Token, PlayerPrefs.GetString("CapsaSaveData"));
        Assert.True(me.Online);
        Assert.Equal(me.Nick, ServerManager.Instance.PlayerData.Nickname);
        Assert.Equal(me.Coins, ServerManager.Instance.PlayerData.InHandMoney);
        Assert.True(EngineHost.RunUntil(() => EngineHost.Screen().Contains("InHandMoney \"100,000\""), 5));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ANicknameAlreadyTakenIsRefusedInTheActiveLanguage()
    {
        var me = ReachMainMenu();
        string before = me.Nick;

        ServerManager.Instance.ChangeNickname("Budi");

        Assert.True(EngineHost.RunUntil(() => EngineHost.Screen().Contains("This nickname is already taken."), 10));
        Assert.Equal(before, me.Nick);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PlayNowSeatsComputerPlayersBesideTheNewUserAndDealsThirteenCards()
    {
        var me = ReachMainMenu();

        GameServerResponse.isGetShuffle = false;
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToPlayScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene" && GameServerResponse.isGetCurrentRoomInfo, 10));
        // The scene holds its exit reservation off; the blank one starts on, so it is pressed off once.
        if (RoomScene.Instance._exitActive.activeSelf) Assert.Null(EngineHost.Command("call RoomScene.OnExitRoomButtonClick"));

        Assert.True(EngineHost.RunUntil(() => GameServerResponse.isGetShuffle, 30));
        Assert.Equal(3, Enumerable.Range(1, 3).Count(i => !RoomScene.Instance.Players[i].IsEmpty));
        Assert.Equal(me.Id, RoomScene.Instance.Players[0].PlayerID);
        Assert.Equal("RoomScene", Scene);
    }

    [Fact]
    public void ABlockedAccountIsStoppedAtLoadingWithTheServersMessage()
    {
        var me = ReachMainMenu();
        lock (server.State.Lock) me.Blocked = true;

        EngineHost.Reset();
        ServerManager.RemoveGameObject();
        PlayerStart.Start();

        Assert.True(EngineHost.RunUntil(() => EngineHost.Screen().Contains("This account is blocked."), 15));
        Assert.Equal("LoadingScene", Scene);
        Assert.False(ServerManager.Instance.MasterServer.IsConnected);
    }
}

using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// GameSession (GameServerTests.cs) with the loading scene's start, for the tests that begin there.
public abstract class StandInTest : GameSession
{
    protected GameServerHost host => server;

    protected static void StartLoadingScene(bool firstStart)
    {
        EngineHost.Reset(clearPrefs: firstStart);
        EngineHost.LoadFirstScene("LoadingScene");
    }

    protected static bool LeftLoadingScene()
    {
        return EngineHost.ActiveScene == "TutorialScene" || EngineHost.ActiveScene == "MainMenuScene";
    }
}

// The sign-in chain that LoadingScene drives through ServerManager.
[Collection("Engine")]
public class ServerManagerTests : StandInTest
{

    // First start: GetVersion, RegisterUser, master server login, GetUserData, league, next scene.
    // A later start signs the same player in again with the saved token (LoginUserWithAuthToken).
    [Fact]
    public void SignInRegistersThenLogsInWithTheSavedToken()
    {
        StartLoadingScene(firstStart: true);
        Assert.True(EngineHost.RunUntil(LeftLoadingScene, 20), "first start stayed in " + EngineHost.ActiveScene);
        Assert.True(ServerManager.Instance.MasterServer.IsConnected);
        int registered = ServerManager.Instance.PlayerData.PlayerID;
        Assert.Equal(registered, ServerManager.Instance.PlayerID);
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("CapsaSaveData")));

        StartLoadingScene(firstStart: false);
        Assert.True(EngineHost.RunUntil(LeftLoadingScene, 20), "later start stayed in " + EngineHost.ActiveScene);
        Assert.Equal(registered, ServerManager.Instance.PlayerData.PlayerID);
        Assert.True(ServerManager.Instance.MasterServer.IsConnected);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A blocked account's login reply carries ErrorCode E207: it reaches OnServerError, and
    // LoadingScene shows the block notice in the active language instead of going on.
    [Fact]
    public void BlockedAccountGetsTheBlockNotice()
    {
        StartLoadingScene(firstStart: true);
        Assert.True(EngineHost.RunUntil(LeftLoadingScene, 20));
        host.State.ById(ServerManager.Instance.PlayerID).Blocked = true;

        StartLoadingScene(firstStart: false);
        LoadingScene scene = UnityEngine.Object.FindObjectOfType<LoadingScene>();
        Assert.True(EngineHost.RunUntil(() => scene.blockAccountPopup.contentText.text != "", 20));
        Assert.True(scene.blockAccountPopup.gameObject.activeSelf);
        string[] messages = { "This account is blocked.", "Akun ini diblokir.", "此账号已被封停。" };
        Assert.Equal(messages[(int)StringDataManager.ActiveLanguages], scene.blockAccountPopup.contentText.text);
        EngineHost.RunFor(1);
        Assert.Equal("LoadingScene", EngineHost.ActiveScene);
    }
}

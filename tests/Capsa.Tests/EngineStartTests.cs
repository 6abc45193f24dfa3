using System;
using System.IO;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Every test that runs the game through UnityEngine.EngineHost (one engine per process) joins this
// collection, so they run one at a time.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

// The start, through the game's own scenes on the engine stand-in and the servers' stand-in:
// the first start asks for the language, the choice is kept and the loading follows; the next start
// goes straight to the loading.
[Collection("Engine")]
public class EngineStartTests : IDisposable
{
    readonly GameServerHost server = new GameServerHost();
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "capsa-engine-" + Guid.NewGuid().ToString("N"));

    public EngineStartTests()
    {
        var (http, _) = server.Start();
        Environment.SetEnvironmentVariable("CAPSA_SERVER_URL", "http://127.0.0.1:" + http + "/");
        Environment.SetEnvironmentVariable("CAPSA_DATA_DIR", dataDir);
        EngineHost.Reset(clearPrefs: true);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        server.Stop();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void FirstStartAsksTheLanguageAndTheNextStartLoadsStraightAway()
    {
        PlayerStart.Start();
        Assert.True(EngineHost.RunUntil(() => Scene == "LanguageScene", 10));

        Assert.Null(EngineHost.Command("call LanguageScene.SelectLanguage ID"));
        Assert.Null(EngineHost.Command("call LanguageScene.ClickOk"));
        Assert.True(EngineHost.RunUntil(() => Scene == "LoadingScene", 10));
        Assert.Equal(1, PlayerPrefs.GetInt("GameLanguage"));   // Languages.ID
        Assert.Equal(999, PlayerPrefs.GetInt("LanguageSelect"));
        Assert.Empty(EngineHost.Exceptions);

        EngineHost.Reset();
        PlayerStart.Start();
        EngineHost.Step();
        EngineHost.Step();
        Assert.Equal("LoadingScene", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("GameLanguage"));
        Assert.Empty(EngineHost.Exceptions);
    }
}

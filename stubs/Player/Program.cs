// The start (stand-in for the engine's player): loads StartScene (or the scene named as the first
// argument), runs frames at about 30 per second in real time, and reads commands from standard input
// on a separate thread; they run between frames (see UnityEngine.EngineHost.Command and ScreenTree),
// the first once the first scene has handed over (a frame has run within one scene):
//   screen | click PATH | drag PATH [TARGET] | call [PATH] Component.Method [ARG] | type PATH TEXT |
//   open NAME | key NAME | wait SECONDS | quit
// Anything else prints an error and the Player goes on. When standard input ends, the Player quits.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class PlayerStart
{
    const float FrameTime = 1 / 30f;

    /// <summary>What the game's scenes hold beside their root that the code finds only through a
    /// static Instance (no field, no prefab, no AddComponent makes them): the first scene's
    /// DontDestroyOnLoad singletons, the lobby's event panel and the room's result animation (its state machine is RoomAnimation's field).</summary>
    public static readonly Dictionary<string, string[]> SceneObjects = new Dictionary<string, string[]>
    {
        ["StartScene"] = new[] { "FCMManager", "ReferrerReceiver", "WeltanixManager", "XimPayManager" },
        ["MainMenuScene"] = new[] { "SpecialEventView" },
        ["RoomScene"] = new[] { "CardResultAni" },
    };

    /// <summary>Starts the game as the Player does (tests use it too): the scenes' objects, then the first scene.</summary>
    public static void Start(string firstScene = "StartScene")
    {
        foreach (var pair in SceneObjects) EngineHost.SceneObjects[pair.Key] = pair.Value;
        EngineHost.LoadFirstScene(firstScene);
    }

    public static void Main(string[] args)
    {
        var commands = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true };

        Start(args.Length > 0 ? args[0] : "StartScene");
        reader.Start();

        var clock = Stopwatch.StartNew();
        double waitUntil = 0, next = 0;
        bool handedOver = false;
        while (!EngineHost.QuitRequested)
        {
            if (handedOver && clock.Elapsed.TotalSeconds >= waitUntil)
            {
                while (commands.TryTake(out string line))
                {
                    string cmd = line.Trim();
                    if (cmd.Length == 0 || cmd.StartsWith("#")) continue;
                    Console.WriteLine("> " + cmd);
                    if (cmd == "quit") { Quit(); return; }
                    if (cmd.StartsWith("wait"))
                    {
                        if (double.TryParse(cmd.Substring(4).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double s))
                        {
                            waitUntil = clock.Elapsed.TotalSeconds + s;
                            break;
                        }
                        Console.WriteLine("error: wait SECONDS");
                        continue;
                    }
                    string output;
                    try { output = EngineHost.Command(cmd); }
                    catch (Exception e) { output = "error: " + e.Message; }
                    if (output != null) Console.WriteLine(output);
                }
                if (commands.IsCompleted && clock.Elapsed.TotalSeconds >= waitUntil) break;
            }
            string scene = EngineHost.ActiveScene;
            try { EngineHost.Step(FrameTime); }
            catch (Exception e) { Console.Error.WriteLine("[Error] " + e); }
            handedOver |= EngineHost.ActiveScene == scene;
            next += FrameTime;
            double sleep = next - clock.Elapsed.TotalSeconds;
            if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            else next = clock.Elapsed.TotalSeconds;
        }
        Quit();
    }

    static void Quit()
    {
        if (EngineHost.QuitRequested) Console.WriteLine("[Quit] the game quit (Application.Quit)");
        EngineHost.SendApplicationMessage("OnApplicationQuit");
        Console.Out.Flush();
    }
}

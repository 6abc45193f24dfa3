// Stand-in for the Unity engine's player: the runtime entry points that the Player (stubs/Player)
// and the tests use to run the game's code: Reset, LoadFirstScene, Step (one frame), RunFor,
// RunUntil, Screen (the `screen` tree), and the hooks for libraries (FrameUpdate for tweens, Keyboard).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<Exception> exceptions = new List<Exception>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static string pendingScene;
        static AsyncOperation pendingOp;
        static GameObject sceneRoot;

        /// <summary>Runs once per frame after Update and the coroutines, before LateUpdate.</summary>
        public static event Action FrameUpdate;
        /// <summary>A library's network says a reply is under way: RunUntil holds the frame clock.</summary>
        public static event Func<bool> ReplyAwaited;
        /// <summary>Exceptions thrown by the game's code during messages, coroutines and invokes.</summary>
        public static IReadOnlyList<Exception> Exceptions => exceptions;
        public static string ActiveScene { get; private set; }
        /// <summary>Objects a scene holds beside its root (scene name -> the game's component names),
        /// placed as roots when the scene is built; the start (Player) fills it with the game's.</summary>
        public static readonly Dictionary<string, string[]> SceneObjects = new Dictionary<string, string[]>();
        /// <summary>The device keyboard's stand-in (a library's) takes `type keyboard TEXT`: false when none is open.</summary>
        public static Func<string, bool> Keyboard;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static void RaiseFrameUpdate()
        {
            try { FrameUpdate?.Invoke(); } catch (Exception e) { Life.Report(e); }
        }

        /// <summary>Destroys every object and clears the scenes, coroutines, invokes and the clock;
        /// PlayerPrefs are kept unless clearPrefs (then the file is deleted too).</summary>
        public static void Reset(bool clearPrefs = false)
        {
            Life.Clear();
            Resources.ClearCache();
            Input.EndFrame();
            Time.Reset();
            exceptions.Clear();
            pendingScene = null;
            pendingOp = null;
            ActiveScene = null;
            QuitRequested = false;
            PlayerPrefs.Reload();
            if (clearPrefs) PlayerPrefs.DeleteAll();
        }

        public static void LoadFirstScene(string name) => BuildScene(name);

        /// <summary>One frame: Start, FixedUpdate, Update, Invokes, coroutines, FrameUpdate, LateUpdate,
        /// end-of-frame coroutines, destroys, then a scene load asked for during the frame.</summary>
        public static void Step(float seconds = 1 / 30f)
        {
            Time.Advance(seconds);
            Life.Frame();
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingOp;
                pendingScene = null;
                pendingOp = null;
                BuildScene(name);
                if (op != null) op.isDone = true;
            }
        }

        public static void RunFor(float seconds, float step = 1 / 30f)
        {
            for (float t = 0; t < seconds - step / 2; t += step) Step(step);
        }

        /// <summary>Steps frames until the condition holds, sleeping a little between frames so that
        /// network replies arrive; false on timeout (measured on the frame clock and the wall clock).</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            float clockEnd = Time.time + timeoutSeconds;
            while (!condition())
            {
                if (DateTime.UtcNow > end && Time.time > clockEnd) return false;
                // The clock waits for a web reply under way, as a reply is quick next to the game's timers.
                bool awaited = WWW.pending > 0 || (ReplyAwaited?.GetInvocationList().Any(f => ((Func<bool>)f)()) ?? false);
                Step(awaited ? 0f : 1 / 30f);
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>Presses a key for the next frame (Escape is Android's back key).</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>Sends OnApplicationPause/OnApplicationFocus/OnApplicationQuit to every active component.</summary>
        public static void SendApplicationMessage(string message, object arg = null) => Life.SendToAll(message, arg);

        internal static void RequestScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOp = op;
        }

        static void BuildScene(string name)
        {
            foreach (GameObject g in Life.objects.ToArray())
                if (!g.destroyed && g.transform.parentT == null && !g.dontDestroy && !g.IsAsset) Life.DestroyNow(g);
            ActiveScene = name;
            var root = sceneRoot = new GameObject(name) { placeholder = true };
            root.activeFlag = false;
            Type t = FindComponentType(name);
            if (t == null) Debug.LogError("Scene " + name + ": no component type of that name");
            else Blanks.Fill(root.AddInternal(t));
            root.SetActive(true);
            if (SceneObjects.TryGetValue(name, out string[] extra))
                foreach (string e in extra)
                    if (Open(e) == null) Debug.LogError("Scene " + name + ": no component type " + e);
        }

        /// <summary>A component type by its name: the game's own first, then the engine's.</summary>
        public static Type FindComponentType(string name)
        {
            if (typeCache.TryGetValue(name, out Type hit)) return hit;
            try { Assembly.Load("Capsa"); } catch (Exception) { }
            Assembly engine = typeof(Object).Assembly;
            Type found = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == engine ? 1 : 0))
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                found = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
                if (found != null) break;
            }
            return typeCache[name] = found;
        }

        /// <summary>The `screen` tree (see ScreenTree.cs).</summary>
        public static string Screen() => ScreenTree.Print();

        /// <summary>Puts an object carrying the game's component of that name into the current scene
        /// (a root beside the scene's root, filled with blanks as a scene's root is, R1 Shared with it).</summary>
        public static GameObject Open(string name)
        {
            Type t = FindComponentType(name);
            if (t == null) return null;
            var g = new GameObject(name) { placeholder = true, besideRoot = sceneRoot };
            g.activeFlag = false;
            Blanks.Fill(g.AddInternal(t));
            g.SetActive(true);
            return g;
        }

        /// <summary>Runs one Player command between frames (see ScreenTree.cs for PATH); returns what to
        /// print, or null. `wait` and `quit` are the caller's (they pace the frames).</summary>
        public static string Command(string line)
        {
            line = line.Trim();
            int sp = line.IndexOf(' ');
            string verb = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (verb)
            {
                case "screen": return ScreenTree.Print().TrimEnd('\n');
                case "click": return rest.Length == 0 ? "error: click PATH" : ScreenTree.Click(rest);
                case "drag":
                {
                    string[] w = rest.Split(' ');
                    return rest.Length == 0 || w.Length > 2 ? "error: drag PATH [TARGET]" : ScreenTree.Drag(w[0], w.Length > 1 ? w[1] : null);
                }
                case "type":
                {
                    int s2 = rest.IndexOf(' ');
                    return s2 < 0 ? ScreenTree.Type(rest, "") : ScreenTree.Type(rest.Substring(0, s2), rest.Substring(s2 + 1));
                }
                case "call": return ScreenTree.Call(rest);
                case "open": return Open(rest) == null ? "error: no component type " + rest : null;
                case "key":
                    if (!Enum.TryParse(rest, true, out KeyCode k)) return "error: no key " + rest;
                    PressKey(k);
                    return null;
                default: return "error: unknown command: " + line;
            }
        }
    }
}

// Stand-in for the Unity engine's player loop: keeps every object, sends the messages by reflection in
// Unity's order (Awake and OnEnable when a component becomes active, Start before its first Update,
// FixedUpdate every 0.02 s of game time, Update, LateUpdate, OnDisable, OnDestroy), steps coroutines and Invokes on the frame
// clock, and destroys at the end of the frame. An exception in a message is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Life
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static long nextOrder;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        class InvokeEntry { public MonoBehaviour mb; public string name; public float at, rate; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject g) { g.order = nextOrder++; objects.Add(g); }

        internal static void Clear()
        {
            // A teardown may make new objects (an OnDestroy asking a singleton's Instance): repeat until none is left.
            for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
                foreach (GameObject g in objects.ToArray()) if (g.transform.parentT == null) DestroyNow(g);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
        }

        // ---------------- messages ----------------
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition);
            methods[(t, name)] = m;
            return m;
        }

        /// <summary>Calls the method by name if the object has one; false when it has none.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            Invoke(mb, m, args);
            return true;
        }

        internal static object CallByName(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) { Debug.LogError(mb.GetType().Name + " has no method " + name); return null; }
            return Invoke(mb, m, args);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            if ((args?.Length ?? 0) != ps.Length)
            {
                var a = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    a[i] = args != null && i < args.Length ? args[i] : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                args = a;
            }
            for (int i = 0; i < ps.Length; i++)
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]) && args[i] is IConvertible)
                    args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
            try
            {
                object r = m.Invoke(mb, args);
                // Awake and OnEnable methods that return an IEnumerator are run as coroutines
                // here, where Unity does so for Start but not for Awake or OnEnable.
                if (r is IEnumerator e && (m.Name == "Start" || m.Name == "Awake" || m.Name == "OnEnable"))
                    StartCoroutine(mb, e, null);
                return r;
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); return null; }
        }

        internal static void Report(Exception ex)
        {
            EngineHost.exceptions.Add(ex);
            Debug.LogError(ex.ToString());
        }

        // ---------------- activation ----------------
        internal static void Activate(Component c)
        {
            if (c.destroyed || !(c is MonoBehaviour mb)) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake", null); }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.go.Live) { mb.enableSent = true; Send(mb, "OnEnable", null); }
        }

        static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            StopCoroutines(mb, x => true);
            if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable", null); }
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (Transform ch in g.transform.children.ToArray())
                foreach (GameObject d in Tree(ch.go)) yield return d;
        }

        /// <summary>After a change of active state or parent: sends Awake/OnEnable or OnDisable down the tree.</summary>
        internal static void LiveChanged(GameObject g, bool was)
        {
            bool now = g.Live;
            if (was == now) return;
            foreach (GameObject d in Tree(g).ToArray())
            {
                if (now && !d.Live) continue;
                foreach (Component c in d.components.ToArray())
                    if (now) Activate(c); else Deactivate(c);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.go == null || !b.go.Live) return;
            if (b.enabled) Activate(mb);
            else if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable", null); }
        }

        // ---------------- destroy ----------------
        internal static void QueueDestroy(Object o, float delay) => destroyQueue.Add((o, Time.time + delay));

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is GameObject g)
            {
                GameObject[] tree = Tree(g).ToArray();
                if (g.Live) foreach (GameObject d in tree) if (d.Live || d == g) foreach (Component c in d.components) Deactivate(c);
                foreach (GameObject d in tree)
                    foreach (Component c in d.components.ToArray()) DestroyComponent(c);
                foreach (GameObject d in tree) { d.destroyed = true; objects.Remove(d); }
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
            }
            else if (o is Component c)
            {
                // Destroying a Transform does nothing here, where Unity logs an error and keeps
                // it.
                if (c is Transform) return;
                if (c.go.Live) Deactivate(c);
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => i.mb == mb);
                if (mb.awoken) Send(mb, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        internal static IEnumerable<Object> FindAll(Type type) =>
            objects.Where(g => g.Live).SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>());

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (mb.go == null || !mb.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == mb && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Report(ex); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.waiting = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        enum Phase { Fixed, Update, End }

        static bool Ready(Coroutine co, Phase p)
        {
            object w = co.waiting;
            switch (w)
            {
                case WaitForFixedUpdate _: return p == Phase.Fixed;
                case WaitForEndOfFrame _: return p == Phase.End;
                default: if (p != Phase.Update) return false; break;
            }
            if (co.yieldFrame >= Time.frameCount) return false;
            switch (w)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation a: return a.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void StepCoroutines(Phase p)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !Ready(co, p)) continue;
                if (co.owner.destroyed || !co.owner.go.Live) { Finish(co); continue; }
                Advance(co);
            }
        }

        // ---------------- invokes ----------------
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate) =>
            invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour mb, string name) =>
            invokes.RemoveAll(i => i.mb == mb && (name == null || i.name == name));
        internal static bool IsInvoking(MonoBehaviour mb, string name) =>
            invokes.Any(i => i.mb == mb && (name == null || i.name == name));

        static void StepInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.rate > 0) i.at += Math.Max(i.rate, 0.001f); else invokes.Remove(i);
                if (!i.mb.destroyed) CallByName(i.mb, i.name, null);
            }
        }

        // ---------------- the frame ----------------
        static MonoBehaviour[] LiveBehaviours() =>
            objects.Where(g => g.Live).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        static void SendAll(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour mb in all)
                if (FindMethod(mb.GetType(), message) != null && mb.started && mb.enableSent && !mb.destroyed && mb.go.Live)
                    Send(mb, message, null);
        }

        internal static void Frame()
        {
            MonoBehaviour[] all = LiveBehaviours();
            foreach (MonoBehaviour mb in all)
                if (!mb.started && mb.enableSent && !mb.destroyed && mb.go.Live) { mb.started = true; Send(mb, "Start", null); }
            // FixedUpdate every fixed step of game time the frame covers (0, 1 or more, as in Unity).
            int steps = 0;
            for (; Time.fixedTime + Time.FixedStep <= Time.time + 1e-4f && steps < Time.MaxFixedSteps; steps++)
            {
                Time.fixedTime += Time.FixedStep;
                Time.inFixed = true;
                SendAll(all, "FixedUpdate");
                StepCoroutines(Phase.Fixed);
                Time.inFixed = false;
            }
            if (steps == Time.MaxFixedSteps) Time.fixedTime = Time.time;
            SendAll(all, "Update");
            StepInvokes();
            StepCoroutines(Phase.Update);
            EngineHost.RaiseFrameUpdate();
            SendAll(all, "LateUpdate");
            StepCoroutines(Phase.End);
            foreach (var d in destroyQueue.ToArray())
                if (Time.time >= d.at) { destroyQueue.Remove(d); DestroyNow(d.obj); }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                Send(mb, message, arg == null ? null : new[] { arg });
        }
    }
}

// Stand-in for looking at and touching the screen (the Player's commands, also usable by tests).
// The `screen` tree lists the active roots (the scene's and the DontDestroyOnLoad ones) and, indented,
// their active children that show something: a Text's text ("..."), an InputField's text
// (input="..."), a Toggle's state ([on]/[off]), `*` on what can be clicked (a Button, a Toggle or
// another IPointerClickHandler; `(off)` when not interactable), `~drag` on what can be dragged and
// `~drop` on what can be dropped on (with a card's CardCode, else its Image's sprite name, as
// `(H13)`). Subtrees that show nothing are left out (roots too, but the scene's). Under the scene's
// root and under each shown popup (a game class derived from `Popup`) a line `= Type: Method,
// Method(arg)` names the public handlers that `call` can reach (the scene's button wiring is not
// written).
// PATH rule: object names from the root joined by '/'; among active siblings of the same name the
// first is `Name`, the next ones `Name[1]`, `Name[2]`, ... (as the tree prints them). A path that is not
// found from a root is looked for as the end of any active object's path (so `OkButton` alone works
// when only one object has that name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class ScreenTree
    {
        static IEnumerable<GameObject> Roots() => Life.objects.Where(o => o.Live && o.transform.parentT == null).ToArray();

        static IEnumerable<(GameObject go, string seg)> Children(IEnumerable<GameObject> objs)
        {
            var seen = new Dictionary<string, int>();
            foreach (GameObject g in objs)
            {
                seen.TryGetValue(g.objName, out int n);
                seen[g.objName] = n + 1;
                yield return (g, n == 0 ? g.objName : g.objName + "[" + n + "]");
            }
        }
        static IEnumerable<GameObject> ActiveChildren(GameObject g) => g.transform.children.Where(c => !c.destroyed && c.go.activeFlag).Select(c => c.go).ToArray();

        internal static string Print()
        {
            var sb = new StringBuilder();
            foreach (var (g, seg) in Children(Roots())) Node(sb, g, seg, 0, g.objName == EngineHost.ActiveScene);
            return sb.ToString();
        }

        static bool Node(StringBuilder sb, GameObject g, string seg, int depth, bool always)
        {
            string info = Info(g);
            var sub = new StringBuilder();
            bool any = false;
            foreach (var (c, s) in Children(ActiveChildren(g))) any |= Node(sub, c, s, depth + 1, false);
            string calls = always || depth <= 1 ? Calls(g, always) : "";
            if (!always && info.Length == 0 && !any && calls.Length == 0) return false;
            sb.Append(' ', depth * 2).Append(seg).Append(info).Append('\n');
            if (calls.Length > 0) sb.Append(' ', depth * 2 + 2).Append(calls).Append('\n');
            sb.Append(sub);
            return true;
        }

        static readonly HashSet<string> messages = new HashSet<string> { "Awake", "Start", "Update", "LateUpdate", "FixedUpdate",
            "OnEnable", "OnDisable", "OnDestroy", "OnGUI", "OnApplicationPause", "OnApplicationFocus", "OnApplicationQuit" };

        static string Calls(GameObject g, bool sceneRoot)
        {
            Assembly engine = typeof(Object).Assembly;
            var sb = new StringBuilder();
            foreach (Component c in g.components)
            {
                if (c.destroyed || c.GetType().Assembly == engine) continue;
                bool popup = false;
                for (System.Type k = c.GetType(); k != null; k = k.BaseType) popup |= k.Name == "Popup";
                if (!sceneRoot && !popup) continue;
                var names = new List<string>();
                for (System.Type k = c.GetType(); k != null && k.Assembly != engine; k = k.BaseType)
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (m.IsSpecialName || messages.Contains(m.Name) || m.GetParameters().Length > 1) continue;
                        string n = m.GetParameters().Length == 1 ? m.Name + "(" + m.GetParameters()[0].ParameterType.Name + ")" : m.Name;
                        if (!names.Contains(n)) names.Add(n);
                    }
                if (names.Count > 0) sb.Append(sb.Length > 0 ? "; " : "= ").Append(c.GetType().Name).Append(": ").Append(string.Join(", ", names));
            }
            return sb.ToString();
        }

        static string Quote(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

        static string Info(GameObject g)
        {
            var sb = new StringBuilder();
            foreach (Component c in g.components)
            {
                if (c.destroyed || (c is Behaviour b && !b.enabled)) continue;
                if (c is Text t && !string.IsNullOrEmpty(t.text)) sb.Append(' ').Append(Quote(t.text));
                else if (c is InputField f) sb.Append(" input=").Append(Quote(f.text));
                if (c is Toggle tg) sb.Append(tg.isOn ? " [on]" : " [off]");
            }
            IPointerClickHandler h = Live<IPointerClickHandler>(g).FirstOrDefault();
            if (h != null) sb.Append(h is Selectable s && !s.IsInteractable() ? " *(off)" : " *");
            bool drag = Live<IDragHandler>(g).Any(), drop = Live<IDropHandler>(g).Any();
            string card = g.components.Select(c => c.GetType().GetField("CardCode")?.GetValue(c) as string).FirstOrDefault(n => !string.IsNullOrEmpty(n))
                ?? g.components.OfType<Image>().FirstOrDefault()?.sprite?.name;
            if ((drag || drop) && !string.IsNullOrEmpty(card)) sb.Append(" (").Append(card).Append(')');
            if (drag) sb.Append(" ~drag");
            if (drop) sb.Append(" ~drop");
            return sb.ToString();
        }

        internal static GameObject Find(string path)
        {
            string[] segs = path.Split('/');
            foreach (var (g, seg) in Children(Roots()))
            {
                GameObject hit = Walk(g, seg, segs, 0);
                if (hit != null) return hit;
            }
            // anywhere: the path's end
            var stack = new Stack<GameObject>(Roots().Reverse());
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                foreach (var (c, seg) in Children(ActiveChildren(g)))
                {
                    GameObject hit = Walk(c, seg, segs, 0);
                    if (hit != null) return hit;
                }
                foreach (GameObject c in ActiveChildren(g).Reverse()) stack.Push(c);
            }
            return null;
        }

        static GameObject Walk(GameObject g, string seg, string[] segs, int i)
        {
            if (seg != segs[i]) return null;
            if (i == segs.Length - 1) return g;
            foreach (var (c, s) in Children(ActiveChildren(g)))
            {
                GameObject hit = Walk(c, s, segs, i + 1);
                if (hit != null) return hit;
            }
            return null;
        }

        /// <summary>A click: the object's (or its nearest parent's) IPointerClickHandlers.</summary>
        internal static string Click(string path)
        {
            GameObject g = Find(path);
            if (g == null) return "error: no active object " + path;
            GameObject at = Nearest<IPointerClickHandler>(g);
            if (at == null) return "error: nothing to click on " + path;
            var data = new PointerEventData(null) { pointerPress = at, pointerEnter = g };
            Send<IPointerClickHandler>(at, h => h.OnPointerClick(data));
            return null;
        }

        static T[] Live<T>(GameObject g) => g == null ? new T[0] : g.components.OfType<T>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).ToArray();
        static GameObject Nearest<T>(GameObject g)
        {
            for (Transform t = g?.transform; t != null; t = t.parentT) if (Live<T>(t.go).Length > 0) return t.go;
            return null;
        }
        static void Send<T>(GameObject g, Action<T> send)
        {
            foreach (T h in Live<T>(g))
                try { send(h); } catch (Exception e) { Life.Report(e); }
        }

        /// <summary>A drag, as a pointer sends it: begin-drag and drag to the object's (or its nearest
        /// parent's) drag handlers, pointer-enter, drop and pointer-up to the target's (or its nearest
        /// parent's), then end-drag; the pointer moves from the object's position to the target's.</summary>
        internal static string Drag(string path, string target)
        {
            GameObject g = Find(path), to = target == null ? null : Find(target);
            if (g == null || (target != null && to == null)) return "error: no active object " + (g == null ? path : target);
            GameObject from = Nearest<IDragHandler>(g);
            if (from == null) return "error: nothing to drag on " + path;
            var data = new PointerEventData(null) { pointerDrag = from, pointerEnter = to, pressPosition = from.transform.position, position = (to ?? from).transform.position };
            data.delta = data.position - data.pressPosition;
            Send<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
            Send<IDragHandler>(from, h => h.OnDrag(data));
            Send<IPointerEnterHandler>(Nearest<IPointerEnterHandler>(to), h => h.OnPointerEnter(data));
            Send<IDropHandler>(Nearest<IDropHandler>(to), h => h.OnDrop(data));
            Send<IPointerUpHandler>(Nearest<IPointerUpHandler>(to), h => h.OnPointerUp(data));
            Send<IEndDragHandler>(from, h => h.OnEndDrag(data));
            return null;
        }

        /// <summary>`type PATH TEXT` sets an InputField's text and ends the edit; `type keyboard TEXT` types
        /// into the open device keyboard and presses done.</summary>
        internal static string Type(string path, string text)
        {
            if (path == "keyboard") return EngineHost.Keyboard != null && EngineHost.Keyboard(text) ? null : "error: no open keyboard";
            GameObject g = Find(path);
            InputField f = g?.components.OfType<InputField>().FirstOrDefault(c => !c.destroyed);
            if (f == null) return "error: no active input field " + path;
            try { f.text = text; f.onEndEdit.Invoke(f.text); } catch (Exception e) { Life.Report(e); }
            return null;
        }

        /// <summary>`call [PATH] Component.Method [ARG]`: the component of that type name on the object at
        /// PATH (or its nearest parent), or without PATH the last made active one.</summary>
        internal static string Call(string line)
        {
            string[] words = line.Split(' ');
            int at = Array.FindIndex(words, w => System.Text.RegularExpressions.Regex.IsMatch(w, @"^[A-Za-z_]\w*\.[A-Za-z_]\w*$"));
            if (at < 0) return "error: call [PATH] Component.Method [ARG]";
            string path = string.Join(" ", words.Take(at)), arg = at + 1 < words.Length ? string.Join(" ", words.Skip(at + 1)) : null;
            int dot = words[at].IndexOf('.');
            string typeName = words[at].Substring(0, dot), method = words[at].Substring(dot + 1);
            GameObject g = path.Length == 0 ? null : Find(path);
            if (path.Length > 0 && g == null) return "error: no active object " + path;
            Func<Component, bool> usable = c => !c.destroyed && c.GetType().Name == typeName && (!(c is Behaviour b) || b.enabled);
            Component comp = g == null ? Life.objects.Where(o => o.Live).SelectMany(o => o.components).LastOrDefault(usable) : null;
            for (Transform t = g?.transform; t != null && comp == null; t = t.parentT) comp = t.go.components.FirstOrDefault(usable);
            if (comp == null) return "error: no active " + typeName + (g == null ? "" : " at " + path);
            int argc = arg == null ? 0 : 1;
            MethodInfo m = comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name == method && x.GetParameters().Length >= argc && x.GetParameters().Skip(argc).All(p => p.IsOptional))
                .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            if (m == null) return "error: " + typeName + " has no public " + method + " taking " + argc + " argument(s)";
            ParameterInfo[] ps = m.GetParameters();
            var args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) args[i] = ps[i].DefaultValue;
            try { if (argc == 1) args[0] = Convert(arg, ps[0].ParameterType); }
            catch (Exception e) { return "error: argument " + arg + ": " + e.Message; }
            try
            {
                object r = m.Invoke(comp, args);
                if (r is System.Collections.IEnumerator e && comp is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Life.Report(e.InnerException); }
            catch (Exception e) { return "error: " + e.Message; }
            return null;
        }

        static object Convert(string arg, System.Type t)
        {
            if (t == typeof(string)) return arg;
            if (t.IsEnum) return Enum.Parse(t, arg, true);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject g = Find(arg);
                if (g == null) { g = new GameObject(arg); Object.Destroy(g); }
                return t == typeof(GameObject) ? g : (object)g.GetComponent(t);
            }
            return System.Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

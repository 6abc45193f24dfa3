// Stand-in for the scene and prefab data of the Unity project, which is not shipped: blank
// placeholders. The rules, used everywhere in the stand-in:
//
// R1 Fields. When the stand-in builds a scene's root component, loads a prefab, or makes a blank
//    component, every serialized field (public or [SerializeField], not [NonSerialized]) that is
//    null gets a blank (a child already named after the field, from a prefab file, is used first; the
//    nearest such descendant when no direct child has the name, not looking inside children that
//    carry a game component):
//    - GameObject: a child object named after the field; Transform/RectTransform: that child's transform;
//    - a component type of the game: the one on the same object or its nearest parent carrying that
//      type (a child that points back at its scene), else the shared one (below), else a child named
//      after the field carrying it;
//    - an engine component type (Text, Image, Button, ...): a child named after the field carrying it;
//    - Sprite, Texture/Texture2D, AudioClip, Material: a blank asset named after the field;
//    - arrays and List<T> of these, null or empty: the shared one (below), else ArrayCount (14: a hand
//      of 13 cards, the card pack's 14 previews) elements (children field_0, field_1, ...); of
//      assets: AssetCount (64).
//    Shared: a scene wires one object to every script that names it. A game component field, or an
//    array/list of objects, transforms or game components, that a prefab file does not give takes the
//    value that a field of the same type and name of a component of ANOTHER type already holds in the
//    same tree (scene root or prefab; an object the scene holds beside its root, EngineHost.Open, also
//    looks in the root's tree), when exactly one such value exists (two copies of one script
//    keep their own). An array/list's name compares as the inspector shows it (a leading "m_" or "_"
//    dropped, any case: `cardRoot` rows are `_cardRoot` rows); a single one's exactly (a panel's
//    `_timer` is not the room's `timer`).
//    On the stand-in's own engine components (Image, ScrollRect, Toggle, ...) only object, transform
//    and asset fields get blanks (a ScrollRect's content, an Image's sprite), never component fields
//    (a Toggle's group, a target graphic): those are wiring the scene would make.
//    A field whose name contains "prefab" (any case) holds a prefab: its blank is not a child but a
//    prefab asset (no messages, not on screen) that Instantiate copies into the scene; the search
//    for a game component "on the nearest parent" goes on from a blank prefab to the object holding
//    it (an item template pointing back at its list, as a template kept in the scene does).
//    Abstract types, interfaces, TextAsset and plain MonoBehaviour fields stay null.
//    Data fields are left as Unity's loading of a scene leaves them: a null string is "", a null
//    array ArrayCount (14) default elements, a null List an empty one, a null [Serializable] class
//    a new one (its data fields likewise). The object, component and asset fields of a
//    [Serializable] class's object held in a field (or in an array's elements) get blanks as a
//    component's do, made under a child named after the holding field (`highest/root`, or
//    `_dragEvents_0/target` for an element).
//    Blank children are active, but for those carrying one of the game's popups (a class derived
//    from its `Popup`): these start hidden, as a scene's popups do until shown.
//    Components on blank children get blanks in turn down to MaxDepth (4) levels below the scene
//    root or prefab; deeper ones keep their nulls.
// R2 Lookups on a placeholder object (a scene root, a prefab, a blank, or a copy of one; never an
//    object the code made with `new GameObject`):
//    - Transform.Find(name or path) makes the missing children (blank, no component);
//    - GetChild(i) makes blank children up to index i;
//    - GetComponent of a GAME component type it lacks gives the one on its nearest parent carrying
//      it (R1's mirror: a blank made for a script's field stands for a component the scene puts beside
//      that script); else, and for engine types, it adds it, with its R1 blanks (a prefab held in a
//      GameObject field is asked for the game's item component);
//    - GetComponentInChildren of an ENGINE type that no object of the tree (active or not) carries
//      adds a child named after the type; GetComponentsInChildren of one makes ArrayCount such
//      children (Type_0, ...); for the game's types both stay empty (the code lists its items with
//      them); GetComponentInParent and GetComponents never make anything.
// R3 Assets (Resources): Load of a Sprite/Texture2D/AudioClip/Material path gives a blank asset
//    named after the file (one per path); LoadAll<Sprite>/<Texture2D> gives AssetCount (64) blank ones
//    named file_0.. (a card sheet needs 52+). A prefab path gives a placeholder: see Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable SYSLIB0050 // NotSerialized/Serializable: how Unity tells which fields it keeps

namespace UnityEngine
{
    internal static class Blanks
    {
        internal const int ArrayCount = 14, AssetCount = 64, MaxDepth = 4;
        static readonly Assembly engine = typeof(Object).Assembly;

        static bool IsEngine(Type t) => t.Assembly == engine;
        static bool Makeable(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface
            && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !t.ContainsGenericParameters;
        static bool IsAsset(Type t) => t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(AudioClip) || t == typeof(Material);

        internal static Object Asset(Type t, string name)
        {
            if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(64, 64) { name = name };
            if (t == typeof(AudioClip)) return new AudioClip(name);
            if (t == typeof(Material)) return new Material(name);
            return null;
        }

        /// <summary>A blank child: built inactive, its component filled (R1), then activated.</summary>
        internal static GameObject Child(Transform parent, string name, Type component)
        {
            var g = new GameObject(name) { placeholder = true, blankDepth = parent.go.blankDepth + 1 };
            g.activeFlag = false;
            g.transform.SetParent(parent, false);
            if (component != null && Makeable(component))
            {
                Component c = g.AddInternal(component);
                Fill(c);
                if (IsPopup(component)) return g;
            }
            g.SetActive(true);
            return g;
        }

        static bool IsPopup(Type t)
        {
            for (Type k = t; k != null; k = k.BaseType) if (k.Name == "Popup" && !IsEngine(k)) return true;
            return false;
        }

        static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        /// <summary>R1 on one component (called before its Awake).</summary>
        internal static void Fill(Component c)
        {
            bool deep = c.go.blankDepth < MaxDepth;
            for (Type k = c.GetType(); k != null && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || k == typeof(Transform) || k == typeof(RectTransform)) continue;
                    Type ft = f.FieldType;
                    Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    object v = f.GetValue(c);
                    if (!Blankable(et ?? ft))
                    {
                        if (v == null) f.SetValue(c, v = Data(ft, 0));
                        if (deep) Items(c, v, f.Name);
                        continue;
                    }
                    if (!deep || (IsEngine(k) && Makeable(et ?? ft) && !typeof(Transform).IsAssignableFrom(et ?? ft))) continue;
                    if (ft.IsArray && ft.GetArrayRank() == 1)
                    {
                        if (v == null || ((Array)v).Length == 0)
                        {
                            if (Shared(c, f) is object sa) { f.SetValue(c, sa); continue; }
                            int n = Count(c, et, f.Name);
                            Array a = Array.CreateInstance(et, n);
                            for (int i = 0; i < n; i++) a.SetValue(Make(c, et, f.Name + "_" + i, false), i);
                            f.SetValue(c, a);
                        }
                    }
                    else if (et != null && !ft.IsArray)
                    {
                        if (v == null || ((IList)v).Count == 0)
                        {
                            if (Shared(c, f) is object sl) { f.SetValue(c, sl); continue; }
                            var list = (IList)(v ?? Activator.CreateInstance(ft));
                            int n = Count(c, et, f.Name);
                            for (int i = 0; i < n; i++) list.Add(Make(c, et, f.Name + "_" + i, false));
                            f.SetValue(c, list);
                        }
                    }
                    else if (v == null || (v is Object o && o == null))
                        f.SetValue(c, Make(c, ft, f.Name, true, f));
                }
        }

        internal static bool SerializableClass(Type t) => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
            && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System") && !(t.Namespace ?? "").StartsWith("Newtonsoft");

        /// <summary>R1 for data fields, as Unity's loading of a scene leaves them: a string is "", an
        /// array ArrayCount default elements, a List an empty one, a [Serializable] class a new one
        /// (its own data fields likewise, 3 levels deep); anything else stays null.</summary>
        static object Data(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (depth > 3) return null;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Type et = t.GetElementType();
                if (et != typeof(string) && !et.IsValueType && !SerializableClass(et)) return null;
                Array a = Array.CreateInstance(et, ArrayCount);
                if (!et.IsValueType) for (int i = 0; i < ArrayCount; i++) a.SetValue(Data(et, depth + 1), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (!SerializableClass(t)) return null;
            object o = Activator.CreateInstance(t);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (Serialized(f) && f.GetValue(o) == null) f.SetValue(o, Data(f.FieldType, depth + 1));
            return o;
        }

        /// <summary>R1 on a [Serializable] class's object held in a component's field (or on each
        /// element of such an array): its object, component and asset fields that are null get blanks
        /// as a component's do, under a child named after the holding field (field_0, ... for elements).</summary>
        static void Items(Component c, object v, string name)
        {
            if (v is Array a && SerializableClass(a.GetType().GetElementType()))
                for (int i = 0; i < a.Length; i++) Items(c, a.GetValue(i), name + "_" + i);
            if (v == null || !SerializableClass(v.GetType())) return;
            Transform holder = null;
            foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (Serialized(f) && Blankable(f.FieldType) && f.GetValue(v) as Object == null)
                    f.SetValue(v, Make(holder ??= Named(c.transform, name) ?? Child(c.transform, name, null).transform, f.FieldType, f.Name, true, f));
        }

        static bool Blankable(Type t) => t == typeof(GameObject) || IsAsset(t) || Makeable(t);

        static object Make(Component owner, Type t, string name, bool single, FieldInfo field = null)
        {
            if (IsAsset(t)) return Asset(t, name);
            if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var p = new GameObject(name) { placeholder = true, assetFlag = true, blankDepth = owner.go.blankDepth + 1, heldBy = owner.go };
                if (t == typeof(GameObject)) return p;
                if (t == typeof(Transform) || t == typeof(RectTransform)) return p.transform;
                Component pc = p.AddInternal(t);
                Fill(pc);
                return pc;
            }
            Transform named = Named(owner.transform, name);
            if (named != null)
            {
                if (t == typeof(GameObject)) return named.go;
                if (t == typeof(Transform) || t == typeof(RectTransform)) return named;
                Component have = named.go.GetComponentRaw(t);
                if (have != null) return have;
                if (named.go.placeholder) { Component add = named.go.AddInternal(t); Fill(add); if (named.go.Live) Life.Activate(add); return add; }
            }
            if (t == typeof(GameObject)) return Child(owner.transform, name, null);
            if (t == typeof(Transform) || t == typeof(RectTransform)) return Child(owner.transform, name, null).transform;
            if (single && !IsEngine(t))
                for (Transform p = owner.transform; p != null; p = p.parentT ?? p.go.heldBy?.transform)
                {
                    Component near = p.go.GetComponentRaw(t);
                    if (near != null) return near;
                }
            if (single && !IsEngine(t) && Shared(owner, field) is Component shared) return shared;
            return Child(owner.transform, name, t).GetComponentRaw(t);
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static string Nice(string n) => (n.StartsWith("m_") ? n.Substring(2) : n).TrimStart('_').ToLowerInvariant();

        /// <summary>R1 Shared: the value another script's like-named field of the same type holds in
        /// the same tree, when exactly one exists.</summary>
        static object Shared(Component owner, FieldInfo field)
        {
            Type ft = field.FieldType, et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType ? ft.GetGenericArguments()[0] : ft;
            if (et != ft && !(et == typeof(GameObject) || typeof(Transform).IsAssignableFrom(et) || (Makeable(et) && !IsEngine(et)))) return null;
            if (Named(owner.transform, field.Name) != null || Named(owner.transform, field.Name + "_0") != null) return null;
            Transform root = owner.transform.root;
            Func<string, string> key = et != ft ? Nice : n => n;
            string nice = key(field.Name);
            var found = new HashSet<object>();
            var all = new List<Component>();
            var roots = new List<Transform> { root };
            if (root.go.besideRoot != null) roots.Add(root.go.besideRoot.transform);
            for (var level = roots; level.Count > 0; level = level.SelectMany(t => t.children).ToList())
                all.AddRange(level.Where(t => !t.destroyed).SelectMany(t => t.go.components));
            foreach (Component c in all)
            {
                if (c.GetType() == owner.GetType() || IsEngine(c.GetType())) continue;
                if (!fieldCache.TryGetValue(c.GetType(), out FieldInfo[] fs))
                    fieldCache[c.GetType()] = fs = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(Serialized).ToArray();
                foreach (FieldInfo f in fs)
                    if (f.FieldType == ft && key(f.Name) == nice && f.GetValue(c) is object v && !(v is Object o && o == null) && !(v is ICollection l && l.Count == 0))
                        found.Add(v);
            }
            return found.Count == 1 ? found.First() : null;
        }

        /// <summary>How many elements a blank array or list gets: as many as a prefab file names
        /// (children field_0, field_1, ...), else AssetCount or ArrayCount.</summary>
        static int Count(Component owner, Type et, string field)
        {
            int n = 0;
            while (Named(owner.transform, field + "_" + n) != null) n++;
            return n > 0 ? n : IsAsset(et) ? AssetCount : ArrayCount;
        }

        /// <summary>The child named so, else the nearest deeper one (a prefab file may nest it in a row),
        /// never inside a child carrying a game component (that one's children are its own fields').</summary>
        static Transform Named(Transform root, string name)
        {
            var level = root.children.Where(ch => !ch.destroyed).ToList();
            while (level.Count > 0)
            {
                Transform hit = level.FirstOrDefault(ch => ch.go.objName == name);
                if (hit != null) return hit;
                level = level.Where(ch => ch.go.components.All(c => IsEngine(c.GetType()))).SelectMany(ch => ch.children).Where(ch => !ch.destroyed).ToList();
            }
            return null;
        }

        /// <summary>R2: GetComponent of a type a placeholder lacks.</summary>
        internal static Component OnDemand(GameObject g, Type t)
        {
            if (!Makeable(t)) return null;
            if (!IsEngine(t))
                for (Transform p = g.transform.parentT; p != null; p = p.parentT)
                    if (p.go.GetComponentRaw(t) is Component near) return near;
            Component c = g.AddInternal(t);
            Fill(c);
            if (g.Live) Life.Activate(c);
            return c;
        }

        /// <summary>R2: GetComponent(s)InChildren of an engine type none carries.</summary>
        internal static IEnumerable<Component> OnDemandInChildren(GameObject g, Type t, int count)
        {
            if (!IsEngine(t) || !Makeable(t)) return Array.Empty<Component>();
            var made = new List<Component>();
            for (int i = 0; i < count; i++)
                made.Add(Child(g.transform, count == 1 ? t.Name : t.Name + "_" + i, t).GetComponentRaw(t));
            return made;
        }
    }
}

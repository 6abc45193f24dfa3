// Stand-in for the scene and prefab data of the Unity project, which is not shipped: blank
// placeholders. The rules, used everywhere in the stand-in:
//
// R1 Fields. When the stand-in builds a scene's root component, loads a prefab, or makes a blank
//    component, every serialized field (public or [SerializeField], not [NonSerialized]) that is
//    null gets a blank (a child already named after the field, from a prefab file, is used first):
//    - GameObject: a child object named after the field; Transform/RectTransform: that child's transform;
//    - a component type of the game: the one on the same object or its nearest parent carrying that
//      type (a child that points back at its scene), else a child named after the field carrying it;
//    - an engine component type (Text, Image, Button, ...): a child named after the field carrying it;
//    - Sprite, Texture/Texture2D, AudioClip, Material: a blank asset named after the field;
//    - arrays and List<T> of these, null or empty: ArrayCount (13, a hand of cards) elements
//      (children named field_0, field_1, ...); of assets: AssetCount (64) blank assets.
//    On the stand-in's own engine components (Image, ScrollRect, Toggle, ...) only object, transform
//    and asset fields get blanks (a ScrollRect's content, an Image's sprite), never component fields
//    (a Toggle's group, a target graphic): those are wiring the scene would make.
//    A field whose name contains "prefab" (any case) holds a prefab: its blank is not a child but a
//    prefab asset (no messages, not on screen) that Instantiate copies into the scene.
//    Abstract types, interfaces, TextAsset and plain MonoBehaviour fields stay null.
//    Blank children are active, but for those carrying one of the game's popups (a class derived
//    from its `Popup`): these start hidden, as a scene's popups do until shown.
//    Components on blank children get blanks in turn down to MaxDepth (4) levels below the scene
//    root or prefab; deeper ones keep their nulls.
// R2 Lookups on a placeholder object (a scene root, a prefab, a blank, or a copy of one; never an
//    object the code made with `new GameObject`):
//    - Transform.Find(name or path) makes the missing children (blank, no component);
//    - GetChild(i) makes blank children up to index i;
//    - GetComponent of a component type it lacks (engine or game; not abstract) adds it, with its
//      R1 blanks (a prefab held in a GameObject field is asked for the game's item component);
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
        internal const int ArrayCount = 13, AssetCount = 64, MaxDepth = 4;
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
            if (c.go.blankDepth >= MaxDepth) return;
            for (Type k = c.GetType(); k != null && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || k == typeof(Transform) || k == typeof(RectTransform)) continue;
                    Type ft = f.FieldType;
                    if (IsEngine(k) && Makeable(ft.IsArray ? ft.GetElementType() : ft) && !typeof(Transform).IsAssignableFrom(ft)) continue;
                    object v = f.GetValue(c);
                    if (ft.IsArray && ft.GetArrayRank() == 1)
                    {
                        Type et = ft.GetElementType();
                        if ((v == null || ((Array)v).Length == 0) && Blankable(et))
                        {
                            int n = IsAsset(et) ? AssetCount : ArrayCount;
                            Array a = Array.CreateInstance(et, n);
                            for (int i = 0; i < n; i++) a.SetValue(Make(c, et, f.Name + "_" + i, false), i);
                            f.SetValue(c, a);
                        }
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        Type et = ft.GetGenericArguments()[0];
                        if ((v == null || ((IList)v).Count == 0) && Blankable(et))
                        {
                            var list = (IList)(v ?? Activator.CreateInstance(ft));
                            int n = IsAsset(et) ? AssetCount : ArrayCount;
                            for (int i = 0; i < n; i++) list.Add(Make(c, et, f.Name + "_" + i, false));
                            f.SetValue(c, list);
                        }
                    }
                    else if ((v == null || (v is Object o && o == null)) && Blankable(ft))
                        f.SetValue(c, Make(c, ft, f.Name, true));
                }
        }

        static bool Blankable(Type t) => t == typeof(GameObject) || IsAsset(t) || Makeable(t);

        static object Make(Component owner, Type t, string name, bool single)
        {
            if (IsAsset(t)) return Asset(t, name);
            if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var p = new GameObject(name) { placeholder = true, assetFlag = true, blankDepth = owner.go.blankDepth + 1 };
                if (t == typeof(GameObject)) return p;
                if (t == typeof(Transform) || t == typeof(RectTransform)) return p.transform;
                Component pc = p.AddInternal(t);
                Fill(pc);
                return pc;
            }
            Transform named = owner.transform.children.FirstOrDefault(ch => !ch.destroyed && ch.go.objName == name);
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
                for (Transform p = owner.transform; p != null; p = p.parentT)
                {
                    Component near = p.go.GetComponentRaw(t);
                    if (near != null) return near;
                }
            return Child(owner.transform, name, t).GetComponentRaw(t);
        }

        /// <summary>R2: GetComponent of a type a placeholder lacks.</summary>
        internal static Component OnDemand(GameObject g, Type t)
        {
            if (!Makeable(t)) return null;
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

// Stand-in for the Unity engine's Instantiate: copies a whole hierarchy with its components.
// Fields copied (as Unity's serialization would): on the game's components the public and
// [SerializeField] fields; on the stand-in's own engine types every field; never [NonSerialized],
// static, readonly or delegate fields, nor dictionaries and other collections than arrays and List<T>.
// Copies are shallow, but references to objects inside the copied hierarchy point to their copies,
// arrays and lists are new ones, [Serializable] class objects are new ones copied likewise (Unity
// keeps them by value), and event holders of the stand-in (UnityEvent and the like) are new
// empty ones (listeners added at run time are not copied, as in Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // NotSerialized/Serializable: how Unity tells which fields it keeps

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, null, map);
            copy.objName = src.objName + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.SetActive(src.activeFlag);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.objName) { placeholder = src.placeholder, blankDepth = src.blankDepth, tag = src.tag, layer = src.layer };
            g.activeFlag = parent == null ? false : src.activeFlag;
            if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in src.transform.children)
                if (!ch.destroyed) CopyTree(ch.go, g.transform, map);
            return g;
        }

        static Object CloneAsset(Object o)
        {
            var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
            copy.objName = o.objName + "(Clone)";
            return copy;
        }

        internal static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out FieldInfo[] f)) return f;
            var list = new List<FieldInfo>();
            for (Type k = t; k != null && k != typeof(Object); k = k.BaseType)
                foreach (FieldInfo fi in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsInitOnly || (fi.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                    if (k.Assembly != engine && !fi.IsPublic && !fi.IsDefined(typeof(SerializeField), true)) continue;
                    Type ft = fi.FieldType;
                    bool ok = ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray
                        || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        || (ft.IsClass && !ft.IsAbstract && (ft.Assembly == engine || (ft.Attributes & TypeAttributes.Serializable) != 0) && !typeof(IEnumerable).IsAssignableFrom(ft));
                    if (ok) list.Add(fi);
                }
            return fieldCache[t] = list.ToArray();
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo fi in Fields(from.GetType()))
                fi.SetValue(to, CopyValue(fi.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object n) ? n : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) if (arr.GetValue(i) is object e && !(e is ValueType)) arr.SetValue(CopyValue(e, map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) list.Add(CopyValue(e, map));
                    return list;
            }
            Type t = v.GetType();
            if (t.IsClass && t != typeof(string) && t.Assembly == engine && t.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(t);
            if (Blanks.SerializableClass(t))
            {
                object n = Activator.CreateInstance(t);
                foreach (FieldInfo fi in Fields(t)) fi.SetValue(n, CopyValue(fi.GetValue(v), map));
                return n;
            }
            return v;
        }
    }
}

// Stand-in for the Unity engine's GameObject: a named object with components (the first is always
// its transform, a RectTransform: every object here is a UI object), active state, tag, lookups of
// components in itself, its children and parents, SendMessage by name. Messages are sent by Life.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true;
        [NonSerialized] internal bool assetFlag;      // a loaded prefab (root): never sent messages
        [NonSerialized] internal bool dontDestroy;    // root kept across scene loads
        /// <summary>Made by the stand-in (scene root, prefab, blank, or a clone of one): lookups on
        /// it make blanks when asked (see Blanks).</summary>
        [NonSerialized] internal bool placeholder;
        [NonSerialized] internal int blankDepth;
        [NonSerialized] internal GameObject heldBy;   // a blank prefab: the object whose field holds it
        [NonSerialized] internal GameObject besideRoot; // an object the scene holds beside its root: that root
        [NonSerialized] internal long order;          // creation order (message order)
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            objName = name ?? "";
            var t = new RectTransform();
            t.go = this;
            components.Add(t);
            Life.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                    if (!t.go.activeFlag) return false;
                return true;
            }
        }
        internal bool IsAsset
        {
            get
            {
                Transform t = transform;
                while (t.parentT != null) t = t.parentT;
                return t.go.assetFlag;
            }
        }
        /// <summary>Active in the hierarchy of the running scene (not a prefab asset, not destroyed).</summary>
        internal bool Live => !destroyed && activeInHierarchy && !IsAsset;

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = Live;
            activeFlag = value;
            Life.LiveChanged(this, was);
        }

        public bool CompareTag(string t) => tag == t;

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = AddInternal(type);
            if (c != null && Live) Life.Activate(c);
            return c;
        }

        /// <summary>Adds the component (and its [RequireComponent]s) without sending messages.</summary>
        internal Component AddInternal(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in rc.Types)
                    if (r != null && !r.IsAbstract && GetComponentRaw(r) == null) AddInternal(r);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        internal Component GetComponentRaw(Type t)
        {
            foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(Type t)
        {
            Component c = GetComponentRaw(t);
            if (c == null && placeholder) c = Blanks.OnDemand(this, t);
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform ch in transform.children.ToArray())
                if (!ch.destroyed && (includeInactive || ch.go.activeFlag))
                    foreach (GameObject g in ch.go.SelfAndDescendants(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject g in SelfAndDescendants(includeInactive))
            {
                Component c = g.GetComponentRaw(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return placeholder && !HasInTree(typeof(T)) ? (T)(object)Blanks.OnDemandInChildren(this, typeof(T), 1).FirstOrDefault() : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            T[] found = SelfAndDescendants(includeInactive).SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
            if (found.Length == 0 && placeholder && !HasInTree(typeof(T))) found = Blanks.OnDemandInChildren(this, typeof(T), Blanks.ArrayCount).Cast<T>().ToArray();
            return found;
        }
        /// <summary>Any (even inactive) object of the tree carries one: then nothing is made.</summary>
        bool HasInTree(Type t) => SelfAndDescendants(true).Any(g => g.GetComponentRaw(t) != null);

        public void GetComponentsInChildren<T>(List<T> result) => GetComponentsInChildren(false, result);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(GetComponentsInChildren<T>(includeInactive));
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                Component c = t.go.GetComponentRaw(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parentT)
                list.AddRange(t.go.components.Where(c => !c.destroyed).OfType<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed)
                    any |= Life.Send(mb, methodName, value == null ? null : new[] { value });
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}

// Stand-in for the Unity engine's Transform and RectTransform: parent and children in sibling order,
// Find by path, and the stored positions, sizes, anchors. No layout maths: world position is the sum
// of the local positions up the parents; rotation is kept as Euler angles (read back in [0, 360), as Unity does).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }

        public Vector3 position
        {
            // Parent rotation and scale are ignored here, unlike Unity, which applies them before
            // adding the local position.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        public Vector3 eulerAngles
        {
            get { Vector3 e = parentT == null ? localEulerAngles : parentT.eulerAngles + localEulerAngles; return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)); }
            set => localEulerAngles = parentT == null ? value : value - parentT.eulerAngles;
        }
        /// <summary>Unity reads world angles back in [0, 360).</summary>
        static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.euler; }
        public Quaternion localRotation { get => Quaternion.Euler(localEulerAngles); set => localEulerAngles = value.euler; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || p == parentT) return;
            bool was = go.Live;
            Vector3 world = position;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (p != null) go.dontDestroy = false;
            if (worldPositionStays) position = world;
            Life.LiveChanged(go, was);
        }

        /// <summary>Child by name or by a path of names joined by '/'. A placeholder makes a missing one.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform ch in t.children) if (!ch.destroyed && ch.go.objName == part) { next = ch; break; }
                if (next == null && t.go.placeholder) next = Blanks.Child(t, part, null).transform;
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);

        /// <summary>A placeholder makes blank children up to the index asked for.</summary>
        public Transform GetChild(int index)
        {
            if (index >= children.Count && go.placeholder && index < 256)
                while (children.Count <= index) Blanks.Child(this, "Child" + children.Count, null);
            return children[index];
        }
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void DetachChildren() { foreach (Transform ch in children.ToArray()) ch.SetParent(null, true); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        /// <summary>Translate takes world units; positions here are canvas units. The game's canvas is
        /// drawn by a camera of Unity's default orthographic size 5 (10 world units over the screen's
        /// height), so one world unit spans Screen.height / 10 canvas units.</summary>
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Translate(Vector3 v) => localPosition += v * (Screen.height / 10f);
        public void Rotate(Vector3 axis, float angle) => localEulerAngles += axis * angle;
        public void Rotate(Vector3 euler) => localEulerAngles += euler;
        /// <summary>
        /// Adds the world position only, whereas Unity also applies this transform's rotation and
        /// scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + p;
        public Vector3 InverseTransformPoint(Vector3 p) => p - position;

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// These are plain fields with no link to anchors or sizeDelta, unlike Unity, where
        /// offsetMin and offsetMax are derived from them.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        /// <summary>
        /// The rect is built from sizeDelta and pivot alone, whereas in Unity, with stretched
        /// anchors, its size also depends on the parent's rect.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size);
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // Returns the screen point unchanged and always true, ignoring the rectangle and
            // camera, unlike Unity, which projects onto the rectangle's plane.
            worldPoint = screenPoint;
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Subtracts the world position only, with no camera, rotation or scale, unlike Unity.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}

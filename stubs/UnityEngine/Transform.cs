// Stand-in for Unity: Transform (hierarchy, local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentTr == null ? lp : parentTr.position + parentTr.rotation * Vector3.Scale(parentTr.lossyScale, lp);
            set
            {
                if (parentTr == null) { lp = value; return; }
                Vector3 v = Quaternion.Inverse(parentTr.rotation) * (value - parentTr.position);
                lp = Div(v, parentTr.lossyScale);
            }
        }
        public Quaternion rotation
        {
            get => parentTr == null ? lr : parentTr.rotation * lr;
            set => lr = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTr == null ? ls : Vector3.Scale(parentTr.lossyScale, ls);

        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Transform parent { get => parentTr; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr) return;
            if ((object)p != null && p.destroyed) p = null;
            for (Transform t = p; t != null; t = t.parentTr)
                if (t == this) { Debug.LogError("SetParent: cannot parent '" + name + "' under its own child"); return; }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            SceneData oldScene = root.go.sceneData;
            parentTr?.children.Remove(this);
            parentTr = p;
            if (p != null) { p.children.Add(this); go.sceneData = null; }
            else go.sceneData = oldScene;
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                ls = p == null ? ws : Div(ws, p.lossyScale);
            }
            if (go.live) Engine.RefreshTree(go);
        }

        public Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Root objects always report 0, and the two sibling setters below leave them where they
        /// are. Unity keeps an order for root objects within their scene, and it reports and
        /// changes that order too.
        /// </summary>
        public int GetSiblingIndex() => parentTr != null ? parentTr.children.IndexOf(this) : 0;
        public void SetAsLastSibling() { if (parentTr != null) { parentTr.children.Remove(this); parentTr.children.Add(this); } }
        public void SetAsFirstSibling() { if (parentTr != null) { parentTr.children.Remove(this); parentTr.children.Insert(0, this); } }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }

        // Finds a descendant by name or by path "a/b/c" relative to this transform.
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.children) if (!c.destroyed && c.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) lr = lr * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal void CopyLocal(Transform from) { lp = from.lp; lr = from.lr; ls = from.ls; }
    }
}

// Stand-in for UnityEngine.Transform and RectTransform (headless engine stand-in).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        internal void moveTo(Transform other) {
            other.localPosition = localPosition; other.localRotation = localRotation; other.localScale = localScale;
            other._parent = _parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = other;
            other.children.AddRange(children);
            foreach (Transform c in children) c._parent = other;
            children.Clear();
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == _parent) return;
            if (!p) p = null;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            GameObject oldRoot = root.gameObject;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            else { gameObject.sceneName = oldRoot.sceneName; gameObject.isPrefab = oldRoot.isPrefab; }
            if (worldPositionStays) {
                position = pos; rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
            }
            Engine.refresh(gameObject);
        }
        static float div(float a, float b) { return b == 0 ? a : a / b; }

        /// <summary>
        /// For a root transform this stub always gives 0, while Unity gives its position among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
        /// <summary>
        /// A root transform is left where it is here, whereas Unity reorders it among the scene's
        /// root objects.
        /// </summary>
        public void SetSiblingIndex(int index) {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public bool IsChildOf(Transform p) {
            for (Transform t = this; t != null; t = t._parent) if (t == p) return true;
            return false;
        }
        /// <summary>
        /// Only a direct child with this exact name matches; Unity's Find also follows a
        /// "/"-separated path to deeper descendants.
        /// </summary>
        public Transform Find(string n) {
            foreach (Transform c in children) if (c.name == n) return c;
            return null;
        }

        public Matrix4x4 localToWorldMatrix {
            get {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position {
            get { return _parent == null ? localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale {
            get {
                Vector3 s = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }

        public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
    }

    public sealed class RectTransform : Transform {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        Vector2 parentSize { get { return parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height); } }
        public Rect rect {
            get {
                Vector2 ps = parentSize;
                var size = new Vector2(sizeDelta.x + ps.x * (anchorMax.x - anchorMin.x), sizeDelta.y + ps.y * (anchorMax.y - anchorMin.y));
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
    }
}

// Stand-in for UnityEngine's Transform, RectTransform and Space (the Unity engine can't be had here):
// a tree of local position, rotation and scale with the world pose worked out from it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum Space { World = 0, Self = 1 }

    public partial class Transform : Component, IEnumerable {
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_Pos, m_Scale = Vector3.one;
        Quaternion m_Rot = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get => m_Pos; set => m_Pos = value; }
        public Quaternion localRotation { get => m_Rot; set => m_Rot = value; }
        public Vector3 localScale { get => m_Scale; set => m_Scale = value; }

        public Vector3 position {
            get => parentRaw == null ? m_Pos : parentRaw.TransformPoint(m_Pos);
            set => m_Pos = parentRaw == null ? value : parentRaw.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentRaw == null ? m_Rot : parentRaw.rotation * m_Rot;
            set => m_Rot = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentRaw == null ? m_Scale : Vector3.Scale(parentRaw.lossyScale, m_Scale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        internal Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
        }

        public Transform parent { get => parentRaw; set => SetParent(value, true); }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            SetParentRaw(p, worldPositionStays);
            Lifecycle.RefreshTree(go);
        }

        internal void SetParentRaw(Transform p, bool worldPositionStays) {
            if (p == parentRaw) return;
            for (Transform t = p; t != null; t = t.parentRaw) if (t == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentRaw?.children.Remove(this);
            parentRaw = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            m_Scale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // A direct child by name, or a path of names ("a/b").
        public Transform Find(string n) {
            Transform t = this;
            foreach (string part in n.Split('/')) {
                Transform next = null;
                foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
                if ((t = next) == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void LookAt(Transform target) { if (target != null) LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_Rot = m_Rot * q; else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) m_Rot = m_Rot * q; else rotation = q * rotation;
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) {
            var v = new Vector3(x, y, z);
            position += relativeTo == Space.Self ? rotation * v : v;
        }

        internal virtual void CopyTo(Transform t) {
            t.m_Pos = m_Pos; t.m_Rot = m_Rot; t.m_Scale = m_Scale;
        }
    }

    public partial class RectTransform : Transform {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 anchoredPosition {
            // This reads and writes localPosition directly and ignores anchorMin, anchorMax and
            // pivot, which Unity's anchoredPosition takes into account.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        internal override void CopyTo(Transform t) {
            base.CopyTo(t);
            if (t is RectTransform r) { r.sizeDelta = sizeDelta; r.anchorMin = anchorMin; r.anchorMax = anchorMax; r.pivot = pivot; }
        }
    }
}

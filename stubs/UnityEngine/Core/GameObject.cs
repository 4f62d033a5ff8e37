// Stand-in for UnityEngine's GameObject (the Unity engine can't be had here): components, tag,
// layer, active state with OnEnable/OnDisable down the tree, AddComponent (with [RequireComponent]),
// the GetComponent family, and Find/FindWithTag over the active scene objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public partial class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        internal bool outOfScene;   // a root made by Host.MakePrefab (or a clone being built)
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components) {
            this.name = name;
            m_Transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            m_Transform.go = this;
            this.components.Add(m_Transform);
            Lifecycle.objects.Add(this);
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfRaw;
        public bool activeInHierarchy {
            get {
                for (Transform t = m_Transform; t != null; t = t.parent) if (!t.go.activeSelfRaw) return false;
                return true;
            }
        }
        internal bool InScene {
            get {
                Transform t = m_Transform;
                while (t.parent != null) t = t.parent;
                return !t.go.outOfScene && !t.go.destroyed;
            }
        }

        public void SetActive(bool value) {
            if (activeSelfRaw == value) return;
            activeSelfRaw = value;
            Lifecycle.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) {
                if (type == typeof(RectTransform)) MakeRect();
                return m_Transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = Attach(type);
            if (c is MonoBehaviour b) Lifecycle.Refresh(b);
            return c;
        }

        internal Component Attach(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b) Lifecycle.behaviours.Add(b);
            return c;
        }

        // [RequireComponent(typeof(RectTransform))] turns the plain transform into a RectTransform.
        void MakeRect() {
            if (m_Transform is RectTransform) return;
            var old = m_Transform;
            var rt = new RectTransform { go = this };
            old.CopyTo(rt);
            rt.parentRaw = old.parentRaw;
            if (old.parentRaw != null) old.parentRaw.children[old.parentRaw.children.IndexOf(old)] = rt;
            foreach (Transform c in old.children) { c.parentRaw = rt; rt.children.Add(c); }
            components[components.IndexOf(old)] = rt;
            m_Transform = rt;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }
        internal Component GetComponent(Type type) {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) {
            result.Clear();
            Collect(this, includeInactive, result, false);
        }

        static bool Collect<T>(GameObject go, bool inactive, List<T> list, bool first) {
            if (!inactive && !go.activeInHierarchy) return false;
            foreach (Component c in go.components)
                if (c is T t) { list.Add(t); if (first) return true; }
            foreach (Transform ch in go.m_Transform.children.ToArray())
                if (Collect(ch.go, inactive, list, first) && first) return true;
            return false;
        }

        /// <summary>
        /// A name containing '/' is compared whole against object names here, unlike Unity, which
        /// walks it as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Lifecycle.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy && g.InScene);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            Lifecycle.objects.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy && g.InScene);
    }
}

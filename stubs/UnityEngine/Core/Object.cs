// Stand-in for UnityEngine's Object (the Unity engine can't be had here): name, null-like when
// destroyed, Destroy at the end of the frame or DestroyImmediate at once, Instantiate (cloning the whole hierarchy) and
// FindObjectsOfType over the active scene objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public partial class Object {
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }

        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        // Destroyed at the end of the frame, after delay seconds of game time.
        public static void Destroy(Object obj, float t = 0f) {
            if (IsNull(obj)) return;
            Lifecycle.destroys.Add((obj, Time.timeD + Math.Max(0f, t)));
        }

        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, parent, true, position, rotation);

        // Only objects on active scene objects (not prefabs, not destroyed).
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type) {
            var found = new List<Object>();
            foreach (GameObject go in Lifecycle.objects)
                if (!go.destroyed && go.activeInHierarchy && go.InScene) {
                    if (type.IsInstanceOfType(go)) found.Add(go);
                    foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
                }
            Array a = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
            return (Object[])a;
        }

        // ---- Cloning (what is due to be destroyed at the end of the frame is still copied) ----
        static T Clone<T>(T original, Transform parent, bool pose, Vector3 pos, Quaternion rot) where T : Object {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) {
                // Anything that is neither a GameObject nor a Component, such as a
                // ScriptableObject, gets a shallow MemberwiseClone here. Its arrays, lists and
                // nested class instances therefore stay shared with the original. Unity instead
                // copies such an object's serialized fields, so its clone gets its own arrays and
                // nested objects.
                var o = (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return (T)o;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, c.GetType().Assembly == typeof(Object).Assembly);
            Transform t = copy.transform, st = src.transform;
            if (parent != null) t.SetParentRaw(parent, false);
            if (pose) { t.position = pos; t.rotation = rot; }
            else if (parent == null) { t.localPosition = st.position; t.localRotation = st.rotation; }
            copy.outOfScene = false;
            Lifecycle.RefreshTree(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map) {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            if (parent == null) go.outOfScene = true; else go.transform.SetParentRaw(parent.transform, false);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfRaw = src.activeSelf;
            src.transform.CopyTo(go.transform);
            map[src] = go; map[src.transform] = go.transform;
            foreach (Component c in src.components)
                if (!(c is Transform)) {
                    Component n = go.Attach(c.GetType());
                    if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                    map[c] = n;
                }
            foreach (Transform child in src.transform.children) CloneTree(child.go, go, map);
            return go;
        }

        static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();

        // Public and [SerializeField] fields of the game's types; every field of a stand-in's own type
        // (below the core base classes), since those keep their serialized state in private fields.
        static FieldInfo[] Fields(Type type, bool all) {
            if (fieldCache.TryGetValue((type, all), out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (all || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        list.Add(f);
            return fieldCache[(type, all)] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool all, int depth = 0) {
            foreach (var f in Fields(src.GetType(), all)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
            // A null field stays null in the copy. Unity's serializer instead gives the clone an
            // empty array or list, or a new default instance, for a null serialized array, list or
            // serializable class field.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsArray) {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(CopyValue(e, map, depth));
                return n;
            }
            // Serializable plain classes (and the stand-ins' own ones, e.g. UnityEvent) are copied by value.
            bool stub = t.Assembly == typeof(Object).Assembly;
            if (t.IsClass && t != typeof(string) && depth < 8 && !typeof(Delegate).IsAssignableFrom(t)
                && (stub || t.IsDefined(typeof(SerializableAttribute), false))) {
                object n;
                try { n = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, n, map, stub, depth + 1);
                return n;
            }
            return v;
        }
    }
}

// Stand-in for UnityEngine's Component, Behaviour, MonoBehaviour and ScriptableObject (the Unity
// engine can't be had here): the GetComponent family, enabled with OnEnable/OnDisable, coroutines,
// print, and CreateInstance.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public partial class Component : Object {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => go.GetComponentsInChildren(includeInactive, result);
    }

    public partial class Behaviour : Component {
        internal bool m_Enabled = true;

        public bool enabled {
            get => m_Enabled;
            set {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour b) Lifecycle.Refresh(b);
            }
        }
    }

    public partial class MonoBehaviour : Behaviour {
        internal bool awoken, live, started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        // Runs to the first yield at once. Refused (null) on an inactive object, as the engine does.
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) return null;
            if (destroyed || go == null || !go.activeInHierarchy || !go.InScene) {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            routines.Add(c);
            Lifecycle.coroutines.Add(c);
            Lifecycle.Advance(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine) {
            foreach (var c in routines) if (c.routine == routine) c.done = true;
        }

        public void StopCoroutine(Coroutine routine) {
            if (routine != null) routine.done = true;
        }
    }

    public partial class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Lifecycle.Call(so, "Awake");
            Lifecycle.Call(so, "OnEnable");
            return so;
        }
    }

    // Sends a message by name to the enabled MonoBehaviours of an object active in the scene.
    internal static class Messages {
        internal static void Send(GameObject go, string message, object arg = null) {
            if (go == null || !go.activeInHierarchy || !go.InScene) return;
            // Only live behaviours get the message in this stub, and nothing is logged when none
            // of them has the method. Unity's SendMessage by default requires a receiver and logs
            // an error when there is none.
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.live && !b.destroyed) Lifecycle.Call(b, message, arg);
        }
    }
}

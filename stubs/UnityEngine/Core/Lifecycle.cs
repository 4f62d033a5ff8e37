// Stand-in for the Unity engine's object lifecycle (the Unity engine can't be had here): the scene's
// objects, message calls found by name (cached per type), Awake/OnEnable/OnDisable as objects and
// behaviours change state, coroutines (Coroutine, WaitForSeconds, WaitForEndOfFrame), pending
// destroys and the frame loop that Host.Step runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object wait;
        internal int readyFrame;
        internal double readyTime;
        internal Coroutine() { }
    }

    public sealed partial class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    internal static class Lifecycle {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double time)> destroys = new List<(Object, double)>();
        internal static int frame;
        internal static bool inFrame, atEndOfFrame, loadPending;
        internal static string sceneName = "Main";

        static readonly Dictionary<(Type, string), (MethodInfo m, int n)> methods = new Dictionary<(Type, string), (MethodInfo, int)>();

        // A message method: on the class or its bases (not the engine's own), any access, 0 or 1 parameter.
        static (MethodInfo m, int n) Method(Type type, string name) {
            if (methods.TryGetValue((type, name), out var r)) return r;
            for (Type t = type; r.m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject)
                 && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { r = (m, m.GetParameters().Length); break; }
            return methods[(type, name)] = r;
        }

        // Calls a message; an exception is logged and the frame goes on, as the engine does.
        internal static object Call(Object target, string name, object arg = null) {
            var (m, n) = Method(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, n == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { LogException(e); }
            return null;
        }

        /// <summary>
        /// Writes the exception's type, message and stack trace straight to standard output, where
        /// Unity logs it as an error in its own console.
        /// </summary>
        internal static void LogException(Exception e) => Console.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");

        // Brings a behaviour's state in line with its object: Awake at first activation, then
        // OnEnable/OnDisable as (active in the scene and enabled) changes; deactivation stops coroutines.
        internal static void Refresh(MonoBehaviour b) {
            if (b.destroyed || b.go == null) return;
            bool act = b.go.activeInHierarchy && b.go.InScene;
            if (act && !b.awoken) {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed) return;
                act = b.go.activeInHierarchy && b.go.InScene;
            }
            bool live = act && b.m_Enabled;
            if (live && !b.live) { b.live = true; Call(b, "OnEnable"); }
            else if (!live && b.live) { b.live = false; Call(b, "OnDisable"); }
            if (!act) StopRoutines(b);
        }

        internal static void RefreshTree(GameObject go) {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour b) Refresh(b);
            foreach (Transform ch in go.transform.children.ToArray()) RefreshTree(ch.go);
        }

        static void StopRoutines(MonoBehaviour b) {
            foreach (var c in b.routines) c.done = true;
            b.routines.Clear();
        }

        // Runs a coroutine to its next yield and notes what it waits for.
        internal static void Advance(Coroutine c) {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more || c.done) { c.done = true; c.owner.routines.Remove(c); return; }
            object y = c.wait = c.routine.Current;
            c.readyFrame = frame + 1;
            if (y is WaitForSeconds w) c.readyTime = Time.timeD + w.seconds;
            else if (y is WaitForEndOfFrame && inFrame && !atEndOfFrame) c.readyFrame = frame;
        }

        static void RunRoutines(bool endOfFrame) {
            foreach (var c in coroutines.ToArray()) {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame || frame < c.readyFrame) continue;
                if (c.wait is WaitForSeconds && Time.timeD < c.readyTime - 1e-7) continue;
                if (c.wait is Coroutine w && !w.done) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void DestroyNow(Object o) {
            if (o == null) return;
            if (o is GameObject go) {
                Kill(go);
                go.transform.parentRaw?.children.RemoveAll(t => ReferenceEquals(t, go.transform));
            }
            else if (o is Transform) Debug.LogError("Can't destroy a Transform; destroy its GameObject instead.");
            else if (o is Component c) { KillComponent(c); c.go.components.RemoveAll(x => ReferenceEquals(x, c)); }
            else o.destroyed = true;
        }

        static void Kill(GameObject go) {
            foreach (Component c in go.components.ToArray()) if (!(c is Transform)) KillComponent(c);
            foreach (Transform ch in go.transform.children.ToArray()) Kill(ch.go);
            go.destroyed = go.transform.destroyed = true;
        }

        static void KillComponent(Component c) {
            if (c.destroyed) return;
            if (c is MonoBehaviour b) {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                StopRoutines(b);
            }
            c.destroyed = true;
        }

        // Due to be destroyed at the end of this frame: such a behaviour never starts.
        static bool Dying(Object obj) {
            foreach (var (o, t) in destroys)
                if (ReferenceEquals(o, obj) && t <= Time.timeD + 1e-7) return true;
            return false;
        }

        static void ForLive(string message, bool needStart = true) {
            foreach (var b in behaviours.ToArray())
                if (b.live && !b.destroyed && (b.started || !needStart)) Call(b, message);
        }

        // One frame: time, Start, physics, Update, coroutines, LateUpdate, end of frame, destroys.
        internal static void Step(float dt) {
            frame++;
            inFrame = true;
            try {
                Input.NextFrame();
                Time.Advance(dt);
                foreach (var b in behaviours.ToArray())
                    if (b.live && !b.started && !b.destroyed && !Dying(b) && !Dying(b.go)) {
                        b.started = true;
                        if (Call(b, "Start") is IEnumerator e && b.live) b.StartCoroutine(e);
                    }
                // Physics is stepped once a frame by the frame's deltaTime, unlike Unity, which
                // steps it at a fixed timestep, zero or more times a frame.
                Physics.Step(Time.deltaTime);
                ForLive("Update");
                RunRoutines(false);
                ForLive("LateUpdate");
                atEndOfFrame = true;
                RunRoutines(true);
                for (int i = 0; i < destroys.Count;)
                    if (destroys[i].time <= Time.timeD + 1e-7) { var o = destroys[i].obj; destroys.RemoveAt(i); DestroyNow(o); }
                    else i++;
                // A pending load here only destroys the root scene objects and sets Time.levelD to
                // zero; unlike Unity's scene loading, no objects of a new scene are created.
                if (loadPending) {
                    loadPending = false;
                    foreach (var go in objects.ToArray())
                        if (!go.destroyed && go.transform.parent == null && !go.outOfScene) DestroyNow(go);
                    Time.levelD = 0;
                }
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            finally { inFrame = atEndOfFrame = false; }
        }

        /// <summary>
        /// Only OnApplicationQuit is sent here, to live behaviours whether or not they have
        /// started; Unity also disables and destroys the scene's objects when quitting, which this
        /// does not do.
        /// </summary>
        internal static void Quit() => ForLive("OnApplicationQuit", false);

        // Destroys everything at once (with OnDisable/OnDestroy) and forgets it.
        internal static void Clear() {
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroys.Clear();
            frame = 0; loadPending = false; sceneName = "Main";
        }
    }
}

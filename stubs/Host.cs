// Stand-in only, not Unity API: the entries a host (the example, a test) uses to drive the
// stand-in engine: step frames, set input and screen, make prefabs, quit, read the recorded sounds,
// and reset everything between tests.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Host {
        // What the audio stand-in started, stopped and played once, in order.
        public static List<(string Action, string Path, float Volume)> Sounds { get; } = new List<(string, string, float)>();

        // Other stand-ins clear their static state here.
        internal static event Action OnReset;

        internal static void Record(string action, string path, float volume) => Sounds.Add((action, path, volume));

        // One frame of dt seconds (before timeScale).
        public static void Step(float dt = 1f / 60f) => Lifecycle.Step(dt);

        public static void Run(float seconds, float dt = 1f / 60f) {
            int n = Math.Max(1, (int)Math.Round(seconds / dt));
            for (int i = 0; i < n; i++) Step(dt);
        }

        // Held from the next frame on (Down true in exactly that frame; Up likewise after release).
        public static void SetKey(KeyCode key, bool held) {
            if (held) Input.wanted.Add(key); else Input.wanted.Remove(key);
        }
        public static void SetMouseButton(int button, bool held) => SetKey(KeyCode.Mouse0 + button, held);

        // Kept until changed.
        public static void SetMousePosition(Vector3 p) => Input.mousePosition = p;
        public static void SetScroll(Vector2 delta) => Input.mouseScrollDelta = delta;

        public static void SetScreenSize(int w, int h) { Screen.width = w; Screen.height = h; }

        // A GameObject out of the scene, as a prefab asset: it and whatever is parented under it get
        // no messages and aren't found; Instantiate of it makes active scene objects.
        public static GameObject MakePrefab(string name) {
            var go = new GameObject(name);
            go.outOfScene = true;
            return go;
        }

        public static void Quit() => Lifecycle.Quit();

        public static void Reset() {
            Lifecycle.Clear();
            Time.Reset();
            Input.Reset();
            Screen.width = 1920; Screen.height = 1080;
            Cursor.Reset();
            Debug.Lines.Clear();
            Sounds.Clear();
            OnReset?.Invoke();
        }
    }
}

// Stand-in for UnityEngine's Input, KeyCode, Time, Screen, Cursor and CursorMode (the Unity engine
// can't be had here). The host sets keys and buttons (held from the next frame on), the mouse
// position and the scroll delta (both kept until changed) and the screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static partial class Input {
        internal static readonly HashSet<KeyCode> wanted = new HashSet<KeyCode>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }

        // At the start of each frame: what the host set becomes the held state.
        internal static void NextFrame() {
            (before, now) = (now, before);
            now.Clear();
            now.UnionWith(wanted);
        }

        internal static void Reset() {
            wanted.Clear(); now.Clear(); before.Clear();
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
        public static bool GetKey(string name) => GetKey(Key(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Key(name));

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool GetButton(string buttonName) {
            if (buttonName == "Fire1") return GetKey(KeyCode.Mouse0) || GetKey(KeyCode.LeftControl);
            // Every other name throws in this stub, even buttons that Unity's default input
            // settings define, such as Fire2 or Jump.
            throw new ArgumentException($"Input Button {buttonName} is not setup.");
        }

        // Key names as the engine writes them: "e", "1", "space", "left shift", "up", "f5", "mouse 0".
        static KeyCode Key(string name) {
            string n = name.ToLowerInvariant();
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
            n = n.Replace("ctrl", "control").Replace("enter", "return");
            if (n == "up" || n == "down" || n == "left" || n == "right") n += "arrow";
            if (Enum.TryParse(n.Replace(" ", ""), true, out KeyCode k)) return k;
            throw new ArgumentException($"Input Key named: {name} is unknown");
        }
    }

    public static partial class Time {
        internal static double timeD, unscaledD, levelD;
        static float m_TimeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledD;
        public static float timeSinceLevelLoad => (float)levelD;
        public static float timeScale { get => m_TimeScale; set => m_TimeScale = Math.Max(0f, value); }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt) {
            // Not capped in this stub, unlike Unity, which limits deltaTime to
            // Time.maximumDeltaTime.
            deltaTime = dt * m_TimeScale;
            timeD += deltaTime;
            levelD += deltaTime;
            unscaledD += dt;
        }

        internal static void Reset() {
            timeD = unscaledD = levelD = 0;
            deltaTime = 0f;
            m_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static partial class Screen {
        /// <summary>
        /// Stays at 1920 by 1080 until the host sets it, unlike Unity, which reports the real
        /// window size.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static partial class Cursor {
        // Stand-in only: what was set last, for the host to read.
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }
        public static CursorMode mode { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
            mode = cursorMode;
        }

        internal static void Reset() => SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}

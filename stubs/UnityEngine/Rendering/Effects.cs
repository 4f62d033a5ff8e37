// Stand-in for UnityEngine's Light, ParticleSystem, Animator, AnimatorStateInfo and Gizmos (the Unity
// engine can't be had here). Nothing is lit, emitted, animated or drawn; they only hold values.
// ParticleSystem: Play/Stop (with its child systems) set isPlaying; main.startColor and
//   emission.rateOverTime are module structs that read and write through to the system.
// Animator: no state machine. Bool and trigger parameters are kept (SetTrigger sets the parameter
//   true until ResetTrigger; GetBool reads either); Play(state) keeps the state, which
//   GetCurrentAnimatorStateInfo(layer).IsName(state) reports; StopPlayback changes nothing; speed is kept.
// Gizmos: each shape asked for goes, with the current colour, into Gizmos.Drawn (stand-in only),
//   cleared by Host.Reset.

using System.Collections.Generic;

namespace UnityEngine {
    public partial class Light : Behaviour {
        [SerializeField] internal float m_Intensity = 1f;
        [SerializeField] internal Color m_Color = Color.white;

        public float intensity { get => m_Intensity; set => m_Intensity = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public partial class ParticleSystem : Component {
        [SerializeField] internal Color m_StartColor = Color.white;
        [SerializeField] internal float m_RateOverTime = 10f;
        [System.NonSerialized] bool playing;

        public bool isPlaying => playing;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public void Play(bool withChildren = true) => SetPlaying(true, withChildren);
        public void Stop(bool withChildren = true) => SetPlaying(false, withChildren);

        void SetPlaying(bool value, bool withChildren) {
            playing = value;
            if (!withChildren) return;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) ps.playing = value;
        }

        public partial struct MainModule {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get => system.m_StartColor; set => system.m_StartColor = value; }
        }

        public partial struct EmissionModule {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public float rateOverTime { get => system.m_RateOverTime; set => system.m_RateOverTime = value; }
        }
    }

    public partial class Animator : Behaviour {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        [System.NonSerialized] string state = "";

        [field: System.NonSerialized] public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void Play(string stateName) => state = stateName;
        public void StopPlayback() { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public partial struct AnimatorStateInfo {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public static partial class Gizmos {
        // Stand-in only: the shapes asked for. Lines and rays give From and To; spheres their centre
        // (From = To) and Radius.
        public static readonly List<(string Shape, Vector3 From, Vector3 To, float Radius, Color Color)> Drawn =
            new List<(string, Vector3, Vector3, float, Color)>();

        public static Color color { get; set; } = Color.white;

        static Gizmos() {
            Host.OnReset += () => { Drawn.Clear(); color = Color.white; };
        }

        public static void DrawLine(Vector3 from, Vector3 to) => Drawn.Add(("Line", from, to, 0f, color));
        public static void DrawRay(Vector3 from, Vector3 direction) => Drawn.Add(("Ray", from, from + direction, 0f, color));
        public static void DrawSphere(Vector3 center, float radius) => Drawn.Add(("Sphere", center, center, radius, color));
        public static void DrawWireSphere(Vector3 center, float radius) => Drawn.Add(("WireSphere", center, center, radius, color));
    }
}

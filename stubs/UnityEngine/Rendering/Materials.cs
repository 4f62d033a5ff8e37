// Stand-in for UnityEngine's Material, Shader, Renderer and MeshRenderer (the Unity engine can't be
// had here). Nothing is drawn; these only hold values.
// Material: named colours and floats (color is "_Color"); new Material(other) copies them.
// Renderer: sharedMaterial(s) are the assigned materials; material(s) give the renderer's own
// copies, made once on first access (named "<name> (Instance)") and then kept in its slots.
// Shader: Find gives a shader of that name; PropertyToID gives a stable id per name; the global
// textures are kept (GetGlobalTexture reads them back) and cleared by Host.Reset.

using System.Collections.Generic;

namespace UnityEngine {
    public partial class Material : Object {
        internal Renderer owner;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Shader shader { get; set; }

        public Material(Shader shader) {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source) {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public bool HasProperty(string name) => colors.ContainsKey(name) || floats.ContainsKey(name);
    }

    public partial class Shader : Object {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, Texture> globalTextures = new Dictionary<int, Texture>();

        static Shader() {
            Host.OnReset += () => globalTextures.Clear();
        }

        Shader() { }

        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name) {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalTexture(string name, Texture value) => globalTextures[PropertyToID(name)] = value;
        public static void SetGlobalTexture(int nameID, Texture value) => globalTextures[nameID] = value;
        public static Texture GetGlobalTexture(string name) => GetGlobalTexture(PropertyToID(name));
        public static Texture GetGlobalTexture(int nameID) => globalTextures.TryGetValue(nameID, out Texture t) ? t : null;
    }

    public partial class Renderer : Component {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal Material[] m_Materials = new Material[0];

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material sharedMaterial {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
        }

        public Material material {
            get {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                return Own(0);
            }
            set => sharedMaterial = value;
        }

        public Material[] materials {
            get {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }

        // Slot i's material, replaced by this renderer's own copy if it isn't one yet (an empty slot
        // gets a fresh default material).
        Material Own(int i) {
            Material m = m_Materials[i];
            if (m != null && m.owner == this) return m;
            m = m != null ? new Material(m) { name = m.name + " (Instance)" } : new Material((Shader)null) { name = "Default-Material (Instance)" };
            m.owner = this;
            return m_Materials[i] = m;
        }
    }

    public partial class MeshRenderer : Renderer { }
}

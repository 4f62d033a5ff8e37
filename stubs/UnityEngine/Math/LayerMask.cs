// Stand-in for UnityEngine's LayerMask (the Unity engine can't be had here): an int bit mask, and
// GetMask/NameToLayer over a fixed table of layer names (Unity's built-in layers and those src/ names;
// an unknown name gives 0 from GetMask and -1 from NameToLayer).
using System.Collections.Generic;

namespace UnityEngine {
    public partial struct LayerMask {
        int mask;

        static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "3D-text", 8 }, { "PE_RAINCAM", 9 },
        };

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        public static int NameToLayer(string layerName) =>
            layerName != null && layers.TryGetValue(layerName, out int l) ? l : -1;

        public static int GetMask(params string[] layerNames) {
            int m = 0;
            if (layerNames == null) return 0;
            foreach (string n in layerNames) {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }
}

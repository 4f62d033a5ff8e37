// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture, RenderTextureFormat, FilterMode and
// Sprite (the Unity engine can't be had here). No pixels: textures only hold their size and settings.

namespace UnityEngine {
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public partial class Texture : Object {
        public int width { get; set; }
        public int height { get; set; }
    }

    public partial class Texture2D : Texture {
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }
    }

    public partial class RenderTexture : Texture {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
    }

    public partial class Sprite : Object { }
}

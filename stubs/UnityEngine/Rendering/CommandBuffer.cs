// Stand-in for UnityEngine.Rendering's CommandBuffer, RenderTargetIdentifier, CameraEvent and
// BuiltinRenderTextureType (the Unity engine can't be had here). Nothing is rendered: a buffer only
// records its commands, one readable line each, in Commands.

using System.Collections.Generic;

namespace UnityEngine.Rendering {
    public enum CameraEvent { BeforeForwardOpaque = 10 }

    public enum BuiltinRenderTextureType { CameraTarget = 2 }

    public partial struct RenderTargetIdentifier {
        readonly string text;
        RenderTargetIdentifier(string text) { this.text = text; }
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID.ToString());
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type.ToString());
        public override string ToString() => text;
    }

    public partial class CommandBuffer {
        readonly List<string> commands = new List<string>();

        public string name { get; set; } = "";

        // Stand-in only: what was recorded, e.g. "Blit 1 -> CameraTarget".
        public IReadOnlyList<string> Commands => commands;

        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter,
            RenderTextureFormat format) {
            commands.Add($"GetTemporaryRT {nameID} {width}x{height} depth {depthBuffer} {filter} {format}");
        }

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat = null) {
            commands.Add(mat == null ? $"Blit {source} -> {dest}" : $"Blit {source} -> {dest} with {mat.name}");
        }

        public void ReleaseTemporaryRT(int nameID) => commands.Add($"ReleaseTemporaryRT {nameID}");

        public void Clear() => commands.Clear();
    }
}

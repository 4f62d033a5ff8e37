// Stand-in for TextMesh Pro (TMPro; it can't be had here): text components that keep their text,
// colour and style and draw nothing. TextMeshPro's bounds grow with the text: each character is
// CharWidth wide and each line LineHeight high, centred on the object.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [System.Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public partial class TMP_FontAsset : ScriptableObject { }

    public abstract partial class TMP_Text : Graphic
    {
        string m_text = "";
        Material renderMaterial;

        public string text {
            get => m_text;
            set => m_text = value ?? "";
        }

        public FontStyles fontStyle = FontStyles.Normal;

        // The material the text is drawn with: its own material if one is set, else one of its own.
        public Material materialForRendering =>
            material != null ? material : (renderMaterial ??= new Material((Shader)null));
    }

    public partial class TextMeshPro : TMP_Text
    {
        public const float CharWidth = 0.5f, LineHeight = 1f;

        // Local-space bounds of the text: width of the longest line, height of all lines.
        public Bounds bounds {
            get {
                if (text.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                string[] lines = text.Replace("\r", "").Split('\n');
                int longest = 0;
                foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
                return new Bounds(Vector3.zero, new Vector3(longest * CharWidth, lines.Length * LineHeight, 0f));
            }
        }
    }

    public partial class TextMeshProUGUI : TMP_Text { }
}

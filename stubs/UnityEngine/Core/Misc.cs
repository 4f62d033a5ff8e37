// Stand-in for UnityEngine's Application, Debug, Resources, TextAsset, JsonUtility, the
// SceneManagement namespace and the inspector attributes (the Unity engine can't be had here).
// Resources reads text files from the "Resources" folder beside the assemblies; JsonUtility hands
// public fields on to System.Text.Json; LoadScene destroys the scene's objects at the end of the frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine {
    public static partial class Application {
        public static string persistentDataPath {
            get {
                // This is one folder under the system temp path, created on every read. Unity's
                // path depends on the platform and the product settings.
                string p = Path.Combine(Path.GetTempPath(), "StandInPersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }

    public static partial class Debug {
        // Stand-in only: the lines asked for by DrawLine.
        public static readonly List<(Vector3 From, Vector3 To, Color Color)> Lines = new List<(Vector3, Vector3, Color)>();

        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) => Lines.Add((start, end, color));
    }

    public partial class TextAsset : Object {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text => Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public static partial class Resources {
        static readonly string[] extensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".md", "" };

        // A TextAsset of Resources/<path>.<text extension>, or null.
        public static Object Load(string path, Type systemTypeInstance) {
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || string.IsNullOrEmpty(path)) return null;
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string ext in extensions) {
                string f = Path.Combine(root, path + ext);
                if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    public static partial class JsonUtility {
        // Fields only (public ones), as the engine's serializer sees them.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver {
                Modifiers = {
                    ti => {
                        // Only public fields are kept in this stub. Unity's JsonUtility also
                        // writes private fields marked [SerializeField].
                        if (ti.Kind != JsonTypeInfoKind.Object) return;
                        for (int i = ti.Properties.Count - 1; i >= 0; i--)
                            if (!(ti.Properties[i].AttributeProvider is System.Reflection.FieldInfo)) ti.Properties.RemoveAt(i);
                    }
                }
            }
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, options);

        // Sets the fields named in the json on an existing object.
        public static void FromJsonOverwrite(string json, object objectToOverwrite) {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            Type t = objectToOverwrite.GetType();
            object fresh = JsonSerializer.Deserialize(json, t, options);
            using var doc = JsonDocument.Parse(json);
            foreach (var p in doc.RootElement.EnumerateObject()) {
                var f = t.GetField(p.Name);
                if (f != null && !f.IsInitOnly) f.SetValue(objectToOverwrite, f.GetValue(fresh));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class RangeAttribute : Attribute {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class TooltipAttribute : Attribute {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class HeaderAttribute : Attribute {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class TextAreaAttribute : Attribute {
        public readonly int minLines = 3, maxLines = 3;
        public TextAreaAttribute() { }
        public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class CreateAssetMenuAttribute : Attribute {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed partial class RequireComponent : Attribute {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
            : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement {
    public partial struct Scene {
        public string name { get; internal set; }
    }

    public static partial class SceneManager {
        public static Scene GetActiveScene() => new Scene { name = UnityEngine.Lifecycle.sceneName };

        // The scene's objects are destroyed at the end of the frame; no scene files exist to load.
        public static void LoadScene(string sceneName) {
            // Any name is accepted, and the active scene's name changes at once in this stub.
            // Unity logs an error for a scene that is not in the build, and GetActiveScene keeps
            // the old scene until the load is done.
            UnityEngine.Lifecycle.sceneName = sceneName;
            UnityEngine.Lifecycle.loadPending = true;
        }
    }
}

namespace UnityEngine.Serialization {
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed partial class FormerlySerializedAsAttribute : Attribute {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

// Namespaces the scripts import but take nothing from.
namespace UnityEngine.Video { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Playables { internal static class NamespacePlaceholder { } }

// Stand-in for the Unity engine's assets and storage: Resources (text, prefab layouts and blank
// placeholder art beside the build), JsonUtility, PlayerPrefs, Application and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        // Placeholder art has no pixels; every sprite measures the same.
        public Rect rect => new Rect(0, 0, 64, 64);
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports one second here, whatever the file holds; Unity reports the clip's
        /// real length in seconds.
        /// </summary>
        public float length => 1f;
    }

    public class Font : Object { }

    public class Material : Object { }

    internal class Prefab
    {
        public JObject layout;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        static string Root => Path.Combine(Application.dataPath, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var found)) return found;
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            return cache[(path, type)] = file == null ? null : FromFile(file, type);
        }

        /// <summary>
        /// A folder's assets in name order, or the one asset at that path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new[] { Load<T>(path) }.Where(a => a != null).ToArray();
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(path + "/" + Path.GetFileNameWithoutExtension(f))).Where(a => a != null).ToArray();
        }

        static Object FromFile(string file, Type type)
        {
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".prefab":
                    Engine.buildingAsset = true;
                    asset = new GameObject { prefab = new Prefab { layout = JObject.Parse(File.ReadAllText(file)) } };
                    Engine.buildingAsset = false;
                    break;
                case ".png": asset = new Sprite(); break;
                case ".wav": asset = new AudioClip(); break;
                case ".ttf": asset = new Font(); break;
                case ".mat": asset = new Material(); break;
                // Any extension not listed above loads as a TextAsset here; Unity imports only
                // text-like files, such as .txt, .json or .bytes, as TextAssets.
                default: asset = new TextAsset { text = File.ReadAllText(file) }; break;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public static class JsonUtility
    {
        // Public and [SerializeField] fields only, nested objects and lists (no other generic
        // collections), enums as numbers; reading over an object replaces its lists.
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))
                        && (!f.FieldType.IsGenericType || f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    .Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null || loadedFrom != File)
                {
                    loadedFrom = File;
                    values = System.IO.File.Exists(File)
                        ? JsonConvert.DeserializeObject<Dictionary<string, int>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Each SetInt rewrites the whole file at once here; Unity keeps changes in memory and
            // writes them on PlayerPrefs.Save or when the application quits.
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(values));
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The folder holding Resources/: the build output.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// Set by the host: where the save file and the prefs go.
        /// </summary>
        public static string persistentDataPath { get; set; } = "save";

        internal static void Log(string message, string stackTrace, LogType type) => logMessageReceived?.Invoke(message, stackTrace, type);
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(message, "", LogType.Log);
        public static void LogWarning(object message) => Write(message, "", LogType.Warning);
        public static void LogError(object message) => Write(message, "", LogType.Error);
        public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);

        static void Write(object message, string stackTrace, LogType type)
        {
            var text = message?.ToString() ?? "Null";
            if (type == LogType.Exception) text += "\n" + stackTrace;
            Console.WriteLine(text);
            Application.Log(text, stackTrace, type);
        }
    }
}

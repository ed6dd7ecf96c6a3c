// Stand-in for Unity's services: Debug (prints), Application, PlayerPrefs (kept in one JSON file),
// JsonUtility (public and [SerializeField] fields, on Newtonsoft.Json), Resources (the output's
// Resources folder), the clipboard that the Android plug-in and GUIUtility reach.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Unity's logging, app info, prefs, JSON, resources and clipboard are imitated with console
    /// output, local files and Newtonsoft.Json.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The context object is dropped, where the Unity Editor links the message to it.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogException(Exception e) { LogError(e); }
    }

    public static class Application
    {
        /// <summary>The app's version; the host may set it.</summary>
        public static string version = "1.0.0";
        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "userdata"); }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static bool isQuitting { get; private set; }
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
        /// <summary>
        /// This only sets the flag and prints, where Unity closes the player.
        /// </summary>
        public static void Quit() { isQuitting = true; Console.WriteLine("Application.Quit"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is long l ? (int)l : Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>
        /// Values reach the file only here, while Unity also writes them when the application
        /// quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(Values));
        }
        /// <summary>Forgets what was read, so the next read comes from the file (a new run of the app).</summary>
        public static void Reload() { values = null; }
    }

    public static class JsonUtility
    {
        class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var list = new List<MemberInfo>();
                for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
                {
                    list.AddRange(x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))));
                }
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                JsonProperty p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>
        /// The Error handler swallows parse and conversion errors, where Unity's FromJson throws an
        /// ArgumentException on malformed JSON.
        /// </summary>
        internal static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Fields(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Error = (s, e) => { e.ErrorContext.Handled = true; },
        };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) { throw new ArgumentException("JSON parse error: The document is empty."); }
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
        public static string ToJson(object obj) { return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, settings); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load<Object>(path); }
        public static T Load<T>(string path) where T : Object
        {
            if (cache.TryGetValue(path, out Object o)) { return o as T; }
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string found = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (found == null) { return null; }
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                // A ScriptableObject asset: its serialized fields, kept as JSON.
                o = (Object)JsonConvert.DeserializeObject(File.ReadAllText(found), typeof(T), JsonUtility.settings);
            }
            else { o = new TextAsset(File.ReadAllBytes(found)); }
            o.name = Path.GetFileName(path);
            cache[path] = o;
            return o as T;
        }
        /// <summary>
        /// This completes at once and keeps the load cache, where Unity frees assets no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public byte[] bytes { get { return (byte[])data.Clone(); } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public TextAsset(byte[] bytes) { data = bytes; }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// This is a plain field, not the system clipboard as in Unity.
        /// </summary>
        public static string systemCopyBuffer = string.Empty;
    }

    /// <summary>The Android plug-in bridge: the clipboard class keeps the text in the system copy buffer.</summary>
    public class AndroidJavaClass
    {
        readonly string className;
        /// <summary>
        /// The class name is ignored, so setText and getText on any class reach the copy buffer
        /// with no Java call.
        /// </summary>
        public AndroidJavaClass(string className) { this.className = className; }
        public void CallStatic(string method, params object[] args)
        {
            if (method == "setText") { GUIUtility.systemCopyBuffer = (string)args[0]; }
        }
        public T CallStatic<T>(string method, params object[] args)
        {
            return method == "getText" ? (T)(object)GUIUtility.systemCopyBuffer : default(T);
        }
    }
}

// Stand-in for Unity's runtime services (attributes, Debug, Application, SystemInfo, PlayerPrefs, JsonUtility, Resources, enums).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

public enum KeyCode { None = 0, Return = 13, Escape = 27 }
public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

public partial class Debug
{
    static string S(object m) => m == null ? "Null" : Convert.ToString(m, CultureInfo.InvariantCulture);
    public static void Log(object message) => Console.WriteLine(S(message));
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + S(message));
    public static void LogError(object message) => Console.WriteLine("Error: " + S(message));
}

public static partial class Application
{
    internal static string Env(string k) { var v = Environment.GetEnvironmentVariable(k); return string.IsNullOrEmpty(v) ? null : v; }
    /// <summary>
    /// The platform comes from the UNITY_PLATFORM variable, read case-insensitively, and is Android
    /// when unset or unparsable, not the platform actually running as in Unity.
    /// </summary>
    public static RuntimePlatform platform => Enum.TryParse(Env("UNITY_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android;
    public static NetworkReachability internetReachability => Env("UNITY_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
    public static string persistentDataPath { get { var p = Path.GetFullPath(Env("UNITY_DATA") ?? "playerdata"); Directory.CreateDirectory(p); return p; } }
    public static int targetFrameRate { get; set; } = -1;
    /// <summary>
    /// A fixed "1.0" here, where Unity returns the version set in the player settings.
    /// </summary>
    public static string version { get; } = "1.0";
    /// <summary>
    /// Only prints the URL; Unity opens it.
    /// </summary>
    public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    public static void Quit() => Console.WriteLine("Application.Quit");
}

public static partial class SystemInfo
{
    public static string deviceUniqueIdentifier
    {
        get
        {
            var env = Application.Env("UNITY_DEVICE_ID");
            if (env != null) return env;
            var f = Path.Combine(Application.persistentDataPath, "device_id");
            if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
            return File.ReadAllText(f).Trim();
        }
    }
}

public static partial class PlayerPrefs
{
    static SortedDictionary<string, object> data;
    static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
    static SortedDictionary<string, object> D
    {
        get
        {
            if (data != null) return data;
            data = new SortedDictionary<string, object>(StringComparer.Ordinal);
            if (File.Exists(FilePath))
                foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                    data[p.Name] = p.Value.Type switch { JTokenType.Integer => (int)p.Value, _ => (object)(string)p.Value };
            return data;
        }
    }
    internal static void Reload() => data = null;
    /// <summary>
    /// Each set writes the whole file at once; Unity's PlayerPrefs keep changes in memory until
    /// Save or quit.
    /// </summary>
    static void Put(string k, object v) { D[k] = v; Save(); }
    public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(D, Formatting.Indented));
    public static IEnumerable<KeyValuePair<string, object>> All => D.ToArray();
    public static bool HasKey(string key) => D.ContainsKey(key);
    public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
    public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => Put(key, value);
    public static void SetString(string key, string value) => Put(key, value ?? "");
}

public static partial class JsonUtility
{
    sealed class Fields : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type type)
        {
            var list = new List<MemberInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !IsEngineRef(f.FieldType)) list.Add(f);
            return list;
        }
        protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
        {
            var p = base.CreateProperty(m, ms); p.Readable = p.Writable = true; return p;
        }
        static bool IsEngineRef(Type t) => typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
            || (t.IsArray && IsEngineRef(t.GetElementType())) || (t.IsGenericType && t.GetGenericArguments().Any(IsEngineRef));
    }
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ContractResolver = new Fields(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        MissingMemberHandling = MissingMemberHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace,
    };
    public static T FromJson<T>(string json) => (T)(string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, typeof(T), settings));
    public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, settings);
}

public static partial class Resources
{
    static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
    internal static void Clear() => cache.Clear();
    static string FindFile(string path)
    {
        var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
        var dir = Path.GetDirectoryName(full);
        return Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
    }
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    public static Object Load(string path, Type type)
    {
        string name = Path.GetFileName(path);
        if (type == typeof(TextAsset))
        {
            var file = FindFile(path);
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { _name = name };
        }
        var key = type.FullName + ":" + path;
        if (cache.TryGetValue(key, out var o) && o) return o;
        // Loads give blank placeholders here, an empty game object or a 64 by 64 texture or
        // sprite, where Unity loads the asset stored at the path; any other type gives null.
        if (type == typeof(GameObject)) o = new GameObject(name, false);
        else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        else if (type == typeof(Texture2D)) o = new Texture2D(64, 64);
        else return null;
        o._name = name;
        return cache[key] = o;
    }
}

// Stands in for UnityEngine's platform services: PlayerPrefs, JsonUtility, Application, SystemInfo, Debug, Cursor, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store _store = new Store();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load() => _store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(_store));
        public static int GetInt(string key, int defaultValue = 0) => _store.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => _store.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => _store.strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Every Set call removes the key from all three tables and writes the whole file at once;
        /// Unity keeps changes in memory until Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); _store.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); _store.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); _store.strings[key] = value; Save(); }
        public static void DeleteAll() { _store = new Store(); Save(); }

        static void Remove(string key)
        {
            _store.ints.Remove(key);
            _store.floats.Remove(key);
            _store.strings.Remove(key);
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => obj == null ? "" : ToNode(obj, obj.GetType()).ToJsonString();

        /// <summary>
        /// A bare number, string or array at the top level is converted here; Unity's FromJson
        /// needs the text to be an object and throws otherwise.
        /// </summary>
        public static T FromJson<T>(string json) => (T)FromNode(JsonNode.Parse(json), typeof(T));

        static bool IsList(Type t, out Type element)
        {
            element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            return element != null;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
            if (IsList(t, out var e)) return !IsList(e, out _) && Serializable(e);
            return !t.IsGenericType && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static JsonNode ToNode(object v, Type t)
        {
            if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (t.IsPrimitive) return JsonSerializer.SerializeToNode(v, t);
            if (IsList(t, out var e))
            {
                var a = new JsonArray();
                if (v != null) foreach (var x in (IEnumerable)v) a.Add(ToNode(x, e));
                return a;
            }
            var o = new JsonObject();
            v = v ?? Object.New(t);
            foreach (var f in Object.SerializedFields(t))
                if (Serializable(f.FieldType)) o[f.Name] = ToNode(f.GetValue(v), f.FieldType);
            return o;
        }

        static object FromNode(JsonNode n, Type t)
        {
            if (n == null) return null;
            if (t == typeof(string)) return n.GetValue<string>();
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
            if (t.IsPrimitive) return n.Deserialize(t);
            if (IsList(t, out var e))
            {
                var items = (JsonArray)n;
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (var x in items) list.Add(FromNode(x, e));
                if (!t.IsArray) return list;
                var arr = Array.CreateInstance(e, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            object o = Object.New(t);
            var obj = (JsonObject)n;
            foreach (var f in Object.SerializedFields(t))
                if (Serializable(f.FieldType) && obj.TryGetPropertyValue(f.Name, out var fn)) f.SetValue(o, FromNode(fn, f.FieldType));
            return o;
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always reports LinuxPlayer, and isPlaying is always true, whatever the host; Unity
        /// reports the platform actually running and false in edit mode.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get; internal set; }

        public static NetworkReachability internetReachability
            => EngineHost._online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// Only logs the address; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.LogSink("OpenURL: " + url);
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.LogSink(message == null ? "Null" : message.ToString());
        public static void LogError(object message) => EngineHost.LogSink("ERROR: " + message);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}

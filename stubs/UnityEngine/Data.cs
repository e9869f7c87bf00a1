// Stand-in for UnityEngine's data services (PlayerPrefs, Resources, JsonUtility).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

#pragma warning disable SYSLIB0050 // [NonSerialized] / [Serializable] are read as Unity's serializer reads them

namespace UnityEngine
{
    /// <summary>
    /// Kept in a JSON file named by the environment variable PLAYERPREFS_FILE (default
    /// "PlayerPrefs.json" in the working directory). Every Set/Delete writes the file; a new value
    /// of the variable reloads from the file it names.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly object s_Lock = new object();
        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        static string s_Path;
        static Store s_Store;

        static Store Current()
        {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (string.IsNullOrEmpty(path)) path = "PlayerPrefs.json";
            if (s_Store == null || path != s_Path)
            {
                s_Path = path;
                s_Store = new Store();
                try
                {
                    // If the file can't be read, the store starts empty, and the next Set
                    // overwrites that file with the empty store plus the new key.
                    if (File.Exists(path)) s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_Json) ?? new Store();
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: can't read " + path + ": " + e.Message); }
            }
            return s_Store;
        }

        static void Save(Store store)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(s_Path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(s_Path, JsonSerializer.Serialize(store, s_Json));
        }

        static void Set<T>(string key, T value, Func<Store, Dictionary<string, T>> table)
        {
            lock (s_Lock)
            {
                Store store = Current();
                // A key is kept under one type only, so setting it as an int drops any float or
                // string it held.
                store.ints.Remove(key);
                store.floats.Remove(key);
                store.strings.Remove(key);
                table(store)[key] = value;
                Save(store);
            }
        }

        static T Get<T>(string key, T defaultValue, Func<Store, Dictionary<string, T>> table)
        {
            lock (s_Lock) return table(Current()).TryGetValue(key, out T value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value, s => s.ints); }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue, s => s.ints); }

        public static void SetFloat(string key, float value) { Set(key, value, s => s.floats); }

        /// <summary>0 for a missing key.</summary>
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue, s => s.floats); }

        public static void SetString(string key, string value) { Set(key, value ?? "", s => s.strings); }

        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue, s => s.strings); }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                Store store = Current();
                return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                Store store = Current();
                if (store.ints.Remove(key) | store.floats.Remove(key) | store.strings.Remove(key)) Save(store);
            }
        }

        /// <summary>Drops the cache so the next call reads the file again (Runtime.Reset).</summary>
        internal static void Forget()
        {
            lock (s_Lock) s_Store = null;
        }
    }

    public static class Resources
    {
        /// <summary>A TextAsset for &lt;app dir&gt;/Resources/&lt;path&gt;.txt; null for anything else (no other assets exist).</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public static class JsonUtility
    {
        /// <summary>Public instance fields in declaration order, compact; a null string is written as "".</summary>
        public static string ToJson(object obj)
        {
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj);
            return sb.ToString();
        }

        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            bool first = true;
            // A null nested object, or a null list or array, gets here and is written as {}. Unity
            // has no null for these: it writes a default instance with all its fields, or an empty
            // array.
            if (obj != null)
            {
                List<Type> levels = new List<Type>();
                for (Type t = obj.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) levels.Insert(0, t);
                // Only public fields are written here. Unity's JsonUtility also writes non-public
                // fields marked [SerializeField], and it writes nested classes only when they are
                // [Serializable].
                foreach (Type t in levels)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).OrderBy(f => f.MetadataToken))
                    {
                        if (f.IsNotSerialized) continue;
                        if (!first) sb.Append(',');
                        first = false;
                        WriteString(sb, f.Name);
                        sb.Append(':');
                        WriteValue(sb, f.GetValue(obj), f.FieldType);
                    }
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object value, Type type)
        {
            if (type == typeof(string)) WriteString(sb, (string)value ?? "");
            else if (type == typeof(bool)) sb.Append((bool)value ? "true" : "false");
            else if (type.IsEnum) sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            else if (type.IsPrimitive || type == typeof(decimal)) sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (value is IList list)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    WriteValue(sb, list[i], element);
                }
                sb.Append(']');
            }
            else WriteObject(sb, value);
        }

        /// <summary>A JSON string, ASCII only (MiniJSON writes its strings with this too).</summary>
        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ' || c > '~') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}

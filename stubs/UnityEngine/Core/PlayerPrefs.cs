// Stand-in for Unity's PlayerPrefs: typed keys kept in <persistentDataPath>/playerprefs.json, written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null) Load();
                return prefs;
            }
        }

        // Read again from the file on next use (after the host changes the data folder).
        internal static void Unload() => prefs = null;

        static void Load()
        {
            prefs = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var v = p.Value.GetProperty("value");
                switch (p.Value.GetProperty("type").GetString())
                {
                    case "int": prefs[p.Name] = v.GetInt32(); break;
                    case "float": prefs[p.Name] = v.GetSingle(); break;
                    default: prefs[p.Name] = v.GetString(); break;
                }
            }
        }

        public static void Save()
        {
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var kv in Prefs)
                {
                    w.WriteStartObject(kv.Key);
                    switch (kv.Value)
                    {
                        case int i: w.WriteString("type", "int"); w.WriteNumber("value", i); break;
                        case float f: w.WriteString("type", "float"); w.WriteNumber("value", f); break;
                        default: w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); break;
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(FilePath, stream.ToArray());
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }
    }
}

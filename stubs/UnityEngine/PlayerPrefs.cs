// Stand-in for Unity 4's PlayerPrefs: a dictionary of ints, floats and strings. Save writes it as
// JSON to PlayerPrefs.json under Application.persistentDataPath when the host has set one, and the
// host loads that file at start (PlayerPrefs.LoadFrom, not part of Unity's API).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_values.Remove(key); }
        public static void DeleteAll() { s_values.Clear(); }

        public static void SetInt(string key, int value) { s_values[key] = value; }
        public static void SetFloat(string key, float value) { s_values[key] = value; }
        public static void SetString(string key, string value) { s_values[key] = value ?? ""; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        // A key stored as another type reads as the default, as in Unity.
        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return s_values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return s_values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return s_values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        private static string FilePath(string folder)
        {
            return Path.Combine(folder, "PlayerPrefs.json");
        }

        public static void Save()
        {
            // With no data folder set, Save keeps the values only in memory, unlike Unity, whose
            // Save always writes them to the platform's preference store.
            if (string.IsNullOrEmpty(PlayerLoop.DataPath))
                return;
            Directory.CreateDirectory(PlayerLoop.DataPath);
            Dictionary<string, Dictionary<string, object>> file = new Dictionary<string, Dictionary<string, object>>
            {
                { "ints", new Dictionary<string, object>() },
                { "floats", new Dictionary<string, object>() },
                { "strings", new Dictionary<string, object>() }
            };
            foreach (KeyValuePair<string, object> pair in s_values)
                file[pair.Value is int ? "ints" : pair.Value is float ? "floats" : "strings"][pair.Key] = pair.Value;
            File.WriteAllText(FilePath(PlayerLoop.DataPath), JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Host side: loads what Save wrote in that folder, if anything.</summary>
        public static void LoadFrom(string folder)
        {
            string path = FilePath(folder);
            if (!File.Exists(path))
                return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty p in doc.RootElement.GetProperty("ints").EnumerateObject())
                    s_values[p.Name] = p.Value.GetInt32();
                foreach (JsonProperty p in doc.RootElement.GetProperty("floats").EnumerateObject())
                    s_values[p.Name] = p.Value.GetSingle();
                foreach (JsonProperty p in doc.RootElement.GetProperty("strings").EnumerateObject())
                    s_values[p.Name] = p.Value.GetString();
            }
        }
    }
}

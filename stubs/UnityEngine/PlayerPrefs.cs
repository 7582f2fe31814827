// Stand-in for the Unity engine: PlayerPrefs, kept in memory and mirrored to the host's JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine {

    public static class PlayerPrefs {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        // The file keeps each value's type: {"strings": {...}, "ints": {...}, "floats": {...}}.
        class Stored {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        public static string GetString(string key, string defaultValue = "") {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f) {
            return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }

        public static void DeleteKey(string key) {
            if (values.Remove(key)) Save();
        }

        /// <summary>
        /// Every change is written to the file at once in this stub, whereas Unity keeps changes in
        /// memory and writes them to disk on PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) {
            values[key] = value;
            Save();
        }

        internal static void Clear() {
            values.Clear();
        }

        internal static void Load(string file) {
            values.Clear();
            string json = File.ReadAllText(file);
            if (json.Trim().Length == 0) return;
            Stored stored;
            try {
                stored = JsonSerializer.Deserialize<Stored>(json, options) ?? new Stored();
            } catch (JsonException e) {
                Console.Error.WriteLine("PlayerPrefs: " + file + " is not a prefs file, starting empty: " + e.Message);
                return;
            }
            if (stored.strings != null) foreach (var pair in stored.strings) values[pair.Key] = pair.Value;
            if (stored.ints != null) foreach (var pair in stored.ints) values[pair.Key] = pair.Value;
            if (stored.floats != null) foreach (var pair in stored.floats) values[pair.Key] = pair.Value;
        }

        static void Save() {
            string file = Engine.PrefsFile;
            // Without a prefs file nothing outlives the process here, unlike Unity, which stores
            // preferences on disk.
            if (file == null) return;
            Stored stored = new Stored();
            foreach (var pair in values) {
                if (pair.Value is string s) stored.strings[pair.Key] = s;
                else if (pair.Value is int i) stored.ints[pair.Key] = i;
                else if (pair.Value is float f) stored.floats[pair.Key] = f;
            }
            File.WriteAllText(file, JsonSerializer.Serialize(stored, options));
        }
    }
}

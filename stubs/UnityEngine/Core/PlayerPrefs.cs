// Stand-in for UnityEngine's PlayerPrefs (engine not available here): saved in PlayerPrefs.json in $PLAYERPREFS_DIR (default: working folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace UnityEngine
{
    /// <summary>
    /// Only ints and strings are kept here; Unity's PlayerPrefs also stores floats through GetFloat
    /// and SetFloat, which this stub does not offer.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Data;   // int or string; read from the file on first use

        private static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                return Path.Combine(string.IsNullOrEmpty(dir) ? Directory.GetCurrentDirectory() : dir, FileName);
            }
        }

        private static Dictionary<string, object> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                s_Data = new Dictionary<string, object>();
                string path = FilePath;
                if (!File.Exists(path)) return s_Data;
                // { "key": ["int", "5"], "name": ["string", "abc"] }
                Dictionary<string, string[]> saved;
                try { saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)); }
                catch (JsonException) { Debug.LogWarning("PlayerPrefs: unreadable " + path + ", starting empty"); return s_Data; }
                foreach (KeyValuePair<string, string[]> e in saved)
                    s_Data[e.Key] = e.Value[0] == "int" ? (object)int.Parse(e.Value[1], CultureInfo.InvariantCulture) : e.Value[1];
                return s_Data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_Lock)
            {
                object v;
                return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (s_Lock)
            {
                object v;
                return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock) return Data.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock) Data[key] = value;
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock) Data[key] = value ?? "";
        }

        /// <summary>
        /// In this class only Save writes the file, so anything set after the last Save is dropped
        /// when Reload runs; Unity also writes PlayerPrefs when the application quits.
        /// </summary>
        public static void Save()
        {
            lock (s_Lock)
            {
                Dictionary<string, string[]> saved = new Dictionary<string, string[]>();
                foreach (KeyValuePair<string, object> e in Data)
                    saved[e.Key] = e.Value is int
                        ? new[] { "int", ((int)e.Value).ToString(CultureInfo.InvariantCulture) }
                        : new[] { "string", (string)e.Value };
                string path = FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(saved, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.Create(UnicodeRanges.All) }));
                File.Move(path + ".tmp", path, true);
            }
        }

        // Engine.Reset: forget what was not saved; the file is read again on next use.
        internal static void Reload()
        {
            lock (s_Lock) s_Data = null;
        }
    }
}

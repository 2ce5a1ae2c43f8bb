// Stand-in for the Unity engine's PlayerPrefs: keys kept in one file (playerprefs.txt under
// Application.persistentDataPath), written at every change; a null key is no key (its default).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_loadedFrom;
        static readonly object s_lock = new object();

        /// <summary>The file that holds the keys: one line per key, "kind name value" with name and value escaped.</summary>
        public static string filePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null && s_loadedFrom == filePath) return s_values;
                s_loadedFrom = filePath;
                s_values = new Dictionary<string, object>();
                if (File.Exists(filePath))
                    foreach (string line in File.ReadAllLines(filePath, Encoding.UTF8))
                    {
                        string[] parts = line.Split(new[] { ' ' }, 3);
                        if (parts.Length < 3) continue;
                        string key = Unescape(parts[1]), value = Unescape(parts[2]);
                        switch (parts[0])
                        {
                            case "i": s_values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                            case "f": s_values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                            case "s": s_values[key] = value; break;
                        }
                    }
                return s_values;
            }
        }

        static string Escape(string s) { return Uri.EscapeDataString(s ?? ""); }
        static string Unescape(string s) { return Uri.UnescapeDataString(s); }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var p in s_values)
            {
                string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string value = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append(' ').Append(Escape(p.Key)).Append(' ').Append(Escape(value)).Append('\n');
            }
            string tmp = filePath + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
            if (File.Exists(filePath)) File.Delete(filePath);
            File.Move(tmp, filePath);
        }

        static void Set(string key, object value) { lock (s_lock) { Values[key] = value; Write(); } }
        static T Get<T>(string key, T defaultValue) { lock (s_lock) return key != null && Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (s_lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_lock) { if (Values.Remove(key)) Write(); } }
        /// <summary>
        /// Each set or delete has already written the file, so Save only writes the same keys
        /// again; before any key is read or set it does nothing, while Unity's values reach disk on
        /// Save or quit.
        /// </summary>
        public static void Save() { lock (s_lock) { if (s_values != null) Write(); } }
    }
}

// Stand-in for the engine's PlayerPrefs: key/value preferences kept in a file in the data folder (GAME_DATA_DIR).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        /// <summary>
        /// Unlike Unity, which keeps preferences in a platform store outside persistentDataPath,
        /// this stub keeps them in a file there.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        // Each line: kind (i, f, s), key and value, tab separated; key and value base64 encoded.
        static Dictionary<string, object> Values()
        {
            var path = FilePath;
            if (values != null && loadedFrom == path) return values;
            values = new Dictionary<string, object>();
            loadedFrom = path;
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Dec(p[1]), v = Dec(p[2]);
                    values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                        : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
            return values;
        }

        static string Enc(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        static string Dec(string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s));

        public static void Save()
        {
            var lines = Values().Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Enc(kv.Key) + "\t"
                + Enc(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            // Written beside the file and moved over it, so a reader (or another player on the same folder) never sees half a file.
            var tmp = FilePath + "." + Environment.ProcessId + ".tmp";
            File.WriteAllLines(tmp, lines);
            File.Move(tmp, FilePath, true);
        }

        /// <summary>
        /// Every Set, DeleteKey and DeleteAll rewrites the whole file at once, unlike Unity, which
        /// keeps changes in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values()[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => Values().TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void DeleteKey(string key) { Values().Remove(key); Save(); }
        public static void DeleteAll() { Values().Clear(); Save(); }
    }
}

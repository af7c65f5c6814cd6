// Stand-in for Unity's UnityEngine.PlayerPrefs: key/value pairs kept in memory (read lazily from
// persistentDataPath/playerprefs.json) and written to that file by Save(), so they outlive a launch.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Store Data
        {
            get
            {
                if (store != null) return store;
                var f = FilePath;
                store = File.Exists(f) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(f)) : new Store();
                return store;
            }
        }
        internal static void Reset() { store = null; }
        internal static void SaveIfLoaded() { if (store != null) Save(); }

        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Data.strings[key] = value; }
        public static bool HasKey(string key) { return Data.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Data.strings.Remove(key); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true })); }
    }
}

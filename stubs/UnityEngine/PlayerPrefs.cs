// Stand-in for Unity's PlayerPrefs: kept in a file under persistentDataPath, so they last between
// starts.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Store store;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Prefs
        {
            get { return store ?? (store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store()); }
        }

        internal static void Forget()
        {
            store = null;
        }

        public static string GetString(string key)
        {
            return Prefs.Strings.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static float GetFloat(string key)
        {
            return Prefs.Floats.TryGetValue(key, out float value) ? value : 0;
        }

        public static int GetInt(string key)
        {
            return Prefs.Ints.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetString(string key, string value)
        {
            // Each Set writes the file at once; Unity waits for Save or quit.
            Prefs.Strings[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Prefs.Floats[key] = value;
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Prefs.Ints[key] = value;
            Save();
        }

        private static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }

        /// <summary>
        /// Separate tables per type let one key hold three values; a Unity key holds one.
        /// </summary>
        private class Store
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
        }
    }
}

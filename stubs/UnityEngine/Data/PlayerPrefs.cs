// Stands in for UnityEngine.PlayerPrefs: really stores. Values are kept in memory and written at
// once to PlayerPrefs.json in Application.persistentDataPath; when that folder changes (a new test)
// the store is read again from the new folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        static Store s_store;
        static string s_loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                string path = FilePath;
                if (s_store == null || s_loadedFrom != path)
                {
                    s_loadedFrom = path;
                    s_store = new Store();
                    try
                    {
                        if (File.Exists(path)) s_store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store();
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
                        s_store = new Store();
                    }
                }
                return s_store;
            }
        }

        static void Remove(string key)
        {
            Store d = Data;
            d.strings.Remove(key);
            d.ints.Remove(key);
            d.floats.Remove(key);
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value ?? "";
            // Writing the file on every SetString differs from Unity, which keeps changes in
            // memory until Save is called or the application quits normally.
            Save();
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static bool HasKey(string key)
        {
            Store d = Data;
            return d.strings.ContainsKey(key) || d.ints.ContainsKey(key) || d.floats.ContainsKey(key);
        }

        public static void Save()
        {
            string path = FilePath;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(Data));
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not write " + path + ": " + e.Message);
            }
        }
    }
}

// Stands in for UnityEngine.PlayerPrefs: really stores. Values are kept in memory and written at
// once to PlayerPrefs.json in Application.persistentDataPath; when that folder changes (a new test)
// the store is read again from the new folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) {}
    }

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
            Save();
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.floats[key] = value;
            Save();
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float v;
            return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static bool HasKey(string key)
        {
            Store d = Data;
            return d.strings.ContainsKey(key) || d.ints.ContainsKey(key) || d.floats.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            s_store = new Store();
            s_loadedFrom = FilePath;
            Save();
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

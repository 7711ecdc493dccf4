// Stands in for UnityEngine.Resources. What Load(path) gives, in this order:
//  1. what the host registered under that path (Host.RegisterPrefab): a prefab GameObject, or for
//     a component type the component of that type on the registered GameObject;
//  2. for a ScriptableObject type, a new instance filled from the data file <path>.json in the
//     resources folder (src/Resources, found from the program's folder upwards, or what the host
//     sets in Resources.folder): a JSON object of the asset's serialized fields (public or
//     [SerializeField]); a string where an engine object is expected is loaded as a path;
//  3. for AudioClip, a silent 1-second placeholder clip named by the path (the art is missing);
//     the same clip object each time, until UnloadAsset;
//  4. else null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, AudioClip> s_clips = new Dictionary<string, AudioClip>();
        static string s_folder;

        /// <summary>Host entry, not Unity API: the folder that holds the data files (default: the
        /// first "Resources" beside the program or "src/Resources" in it or a folder above it).</summary>
        public static string folder
        {
            get { return s_folder ?? (s_folder = FindFolder()); }
            set { s_folder = value; }
        }

        /// <summary>Host entry, not Unity API: the length of the placeholder audio clips, in seconds.</summary>
        public static float placeholderClipLength = 1f;

        static string FindFolder()
        {
            string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (Directory.Exists(beside)) return beside;
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string src = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(src)) return src;
                }
            }
            return beside;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);

            Object registered = Host.FindPrefab(path);
            if (registered)
            {
                if (type.IsInstanceOfType(registered)) return registered;
                GameObject go = registered as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }

            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                ScriptableObject asset = LoadAsset(path, type);
                if (asset != null) return asset;
            }

            if (type == typeof(AudioClip))
            {
                AudioClip clip;
                if (!s_clips.TryGetValue(path, out clip) || !clip)
                {
                    clip = AudioClip.Create(path, placeholderClipLength);
                    s_clips[path] = clip;
                }
                return clip;
            }
            return null;
        }

        /// <summary>Forgets a loaded asset: the next Load of its path makes a new one.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            if (ReferenceEquals(assetToUnload, null)) return;
            foreach (var pair in new List<KeyValuePair<string, AudioClip>>(s_clips))
                if (ReferenceEquals(pair.Value, assetToUnload)) s_clips.Remove(pair.Key);
        }

        // ---- data files ----

        static readonly JsonSerializerOptions s_json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = false,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Converters = { new JsonStringEnumConverter() },
        };

        static ScriptableObject LoadAsset(string path, Type type)
        {
            string file = Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar) + ".json");
            if (!File.Exists(file)) return null;
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: " + file + " is not valid JSON: " + e.Message);
                return null;
            }
            using (doc)
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                if (doc.RootElement.ValueKind == JsonValueKind.Object) Fill(asset, doc.RootElement);
                return asset;
            }
        }

        static void Fill(object target, JsonElement json)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    JsonElement value;
                    if (!json.TryGetProperty(f.Name, out value)) continue;
                    try
                    {
                        f.SetValue(target, Convert(value, f.FieldType));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Resources: field " + f.Name + " of " + t.Name + " could not be read: " + e.Message);
                    }
                }
            }
        }

        static object Convert(JsonElement value, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return value.ValueKind == JsonValueKind.String ? Load(value.GetString(), type) : null;
            return JsonSerializer.Deserialize(value.GetRawText(), type, s_json);
        }
    }
}

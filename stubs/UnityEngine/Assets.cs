// Stand-in for the game engine's (UnityEngine) assets, saved preferences and scene loading. Prefabs
// and scenes are built by the builders that play/ registers; art and sound are blank placeholders
// named after the path asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static void Register(string path, Func<GameObject> builder) { builders[path] = builder; }

        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(Component).IsAssignableFrom(typeof(T)))
            {
                T asset = (T)Activator.CreateInstance(typeof(T));
                asset.name = path;
                return asset;
            }
            if (!builders.ContainsKey(path)) return null;
            if (!prefabs.TryGetValue(path, out GameObject prefab))
            {
                prefabs[path] = prefab = Build(path);
                Hide(prefab.transform);
            }
            return prefab.GetComponent<T>();
        }

        internal static GameObject Build(string path)
        {
            GameObject built = builders[path]();
            built.prefabPath = path;
            return built;
        }

        // A prefab is kept out of the scene: it is never updated and never hit.
        private static void Hide(Transform t)
        {
            Engine.objects.Remove(t.gameObject);
            foreach (Transform child in t.children) Hide(child);
        }
    }

    // Kept in a small text file in the working directory: read on first use, written on Save.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FileName) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { return Values.TryGetValue(key, out string value) ? value : ""; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void Save() { File.WriteAllText(FileName, JsonSerializer.Serialize(Values)); }
        internal static void Forget() { values = null; }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending;

        public static void Register(string name, Action builder) { builders[name] = builder; }

        public static void LoadScene(string sceneName) { pending = sceneName; }

        // At the end of the frame: every object not kept goes, then the scene's builder runs.
        internal static bool Apply()
        {
            if (pending == null) return false;
            string name = pending;
            pending = null;
            foreach (GameObject g in Engine.objects.Where(o => !o.kept && o.transform.parent == null).ToList()) g.Kill();
            if (builders.TryGetValue(name, out Action builder)) builder();
            Debug.Log("Scene " + name);
            return true;
        }
    }
}

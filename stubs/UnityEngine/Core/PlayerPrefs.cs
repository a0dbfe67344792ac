// Stand-in for Unity's UnityEngine.PlayerPrefs (not the real engine): string preferences kept in PlayerPrefs.json in
// Application.persistentDataPath, written at every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string loadedFrom;
        private static Dictionary<string, string> values;

        static PlayerPrefs()
        {
            Host.Resetting += () => loadedFrom = null;
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        /// <summary>The stored string, or "" when the key is not there.</summary>
        public static string GetString(string key)
        {
            string value;
            return Values().TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
        }

        // the file of the current persistentDataPath, read again when that path changes
        private static Dictionary<string, string> Values()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (file != loadedFrom)
            {
                loadedFrom = file;
                values = File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                    : new Dictionary<string, string>();
            }
            return values;
        }
    }
}

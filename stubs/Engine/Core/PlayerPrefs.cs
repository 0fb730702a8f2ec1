// Unity engine stand-in (core): PlayerPrefs, kept in memory and in <persistentDataPath>/prefs.json (read on first
// use; written on Save, on pause/quit, and at the end of a frame with changes, at most once a second).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static bool s_Dirty;
        static float s_LastWrite = -1f;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        static void Load()
        {
            s_Values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return;
            try
            {
                JsonObject root = JsonNode.Parse(File.ReadAllText(path)).AsObject();
                foreach (KeyValuePair<string, JsonNode> pair in ObjectOf(root, "ints")) s_Values[pair.Key] = pair.Value.GetValue<int>();
                foreach (KeyValuePair<string, JsonNode> pair in ObjectOf(root, "floats")) s_Values[pair.Key] = pair.Value.GetValue<float>();
                foreach (KeyValuePair<string, JsonNode> pair in ObjectOf(root, "strings")) s_Values[pair.Key] = pair.Value.GetValue<string>();
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        static JsonObject ObjectOf(JsonObject root, string name)
        {
            JsonNode node;
            return root.TryGetPropertyValue(name, out node) && node is JsonObject ? (JsonObject)node : new JsonObject();
        }

        static void Write()
        {
            JsonObject ints = new JsonObject(), floats = new JsonObject(), strings = new JsonObject();
            List<string> keys = new List<string>(Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                object value = s_Values[key];
                if (value is int) ints[key] = (int)value;
                else if (value is float) floats[key] = (float)value;
                else strings[key] = (string)value;
            }
            JsonObject root = new JsonObject();
            root["ints"] = ints;
            root["floats"] = floats;
            root["strings"] = strings;
            string path = FilePath;
            string temp = path + ".tmp";
            File.WriteAllText(temp, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temp, path, true);
            s_Dirty = false;
            s_LastWrite = Time.unscaledTime;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            s_Dirty = true;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) s_Dirty = true;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            s_Dirty = true;
        }

        public static void Save() { Write(); }

        /// <summary>Called by the frame loop: changes reach the file within a simulated second.</summary>
        internal static void FlushIfDirty(bool force)
        {
            if (!s_Dirty) return;
            if (force || s_LastWrite < 0f || Time.unscaledTime - s_LastWrite >= 1f) Write();
        }

        /// <summary>Stand-in: every key with its value as text, sorted by key (for the host's prefs command).</summary>
        public static List<KeyValuePair<string, string>> AllKeys()
        {
            List<string> keys = new List<string>(Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            foreach (string key in keys)
            {
                object value = s_Values[key];
                string text = value is float ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
                result.Add(new KeyValuePair<string, string>(key, text));
            }
            return result;
        }
    }

    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }
}

// Unity engine stand-in (core): PlayerPrefs, in memory and in <persistentDataPath>/prefs.json: read on first use,
// written on Save, on pause and quit, and after a frame with changes (at most once a simulated second).
using System;
using System.Collections.Generic;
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

        // The file holds {"ints": {key: n}, "strings": {key: "text"}}.
        static void Load()
        {
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            try
            {
                JsonNode root = JsonNode.Parse(File.ReadAllText(FilePath));
                if (root["ints"] != null)
                    foreach (KeyValuePair<string, JsonNode> pair in root["ints"].AsObject()) s_Values[pair.Key] = pair.Value.GetValue<int>();
                if (root["strings"] != null)
                    foreach (KeyValuePair<string, JsonNode> pair in root["strings"].AsObject()) s_Values[pair.Key] = pair.Value.GetValue<string>();
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
            }
        }

        static void Write()
        {
            JsonObject ints = new JsonObject(), strings = new JsonObject();
            foreach (KeyValuePair<string, string> pair in AllKeys())
            {
                object value = s_Values[pair.Key];
                if (value is int) ints[pair.Key] = (int)value;
                else strings[pair.Key] = (string)value;
            }
            JsonObject root = new JsonObject();
            root["ints"] = ints;
            root["strings"] = strings;
            File.WriteAllText(FilePath + ".tmp", root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            File.Move(FilePath + ".tmp", FilePath, true);
            s_Dirty = false;
            s_LastWrite = Time.time;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            s_Dirty = true;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            s_Dirty = true;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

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

        public static void Save() { Write(); }

        internal static void FlushIfDirty(bool force)
        {
            if (s_Dirty && (force || s_LastWrite < 0f || Time.time - s_LastWrite >= 1f)) Write();
        }

        // Stand-in: every key with its value as text, sorted by key (the host's prefs command).
        public static List<KeyValuePair<string, string>> AllKeys()
        {
            List<string> keys = new List<string>(Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            foreach (string key in keys) result.Add(new KeyValuePair<string, string>(key, s_Values[key].ToString()));
            return result;
        }
    }
}

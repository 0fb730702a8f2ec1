using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace CalviNor
{
    /// <summary>
    /// The game's strings in the player's language (GameSave.Language), from the flat key -> text
    /// file Resources/Localization/&lt;Language&gt; (English when that language has no file).
    /// </summary>
    public static class Localization
    {
        private const string FOLDER = "Localization/";
        private const string DEFAULT_LANGUAGE = "English";

        /// <summary>
        /// Raised when the strings are loaded again for another language, so shown texts can be
        /// rebuilt.
        /// </summary>
        public static event MethodVoid localizeUpdate;

        private static Dictionary<string, string> strings;
        private static string loadedLanguage;

        /// <summary>
        /// The text for key; a key with no text is returned as it is (text that is already
        /// localized passes through unchanged).
        /// </summary>
        public static string Get(string key)
        {
            if (string.IsNullOrEmpty(key))
                return key;
            if (loadedLanguage != GameSave.Language)
                Load();
            string text;
            if (strings.TryGetValue(key, out text))
                return text;
            return key;
        }

        public static void SetText(string key, Text text)
        {
            text.text = Get(key);
        }

        private static void Load()
        {
            bool changed = loadedLanguage != null;
            loadedLanguage = GameSave.Language;
            strings = new Dictionary<string, string>();

            TextAsset file = Resources.Load<TextAsset>(FOLDER + loadedLanguage);
            if (file == null)
            {
                Debug.LogWarning("Localization: no strings for " + loadedLanguage + ", using " + DEFAULT_LANGUAGE);
                file = Resources.Load<TextAsset>(FOLDER + DEFAULT_LANGUAGE);
            }
            if (file != null)
            {
                JSONClass data = JSON.Parse(file.text).AsObject;
                foreach (string key in data.Keys)
                {
                    strings[key] = data[key];
                }
            }

            if (changed && localizeUpdate != null)
                localizeUpdate();
        }
    }
}

// Unity engine stand-in (core): Application, as on an Android phone. persistentDataPath comes from the
// GAME_DATA_DIR setting (default ./save).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool s_IsQuitting;
        internal static bool s_IsFocused = true;

        /// <summary>The save folder: GAME_DATA_DIR (default ./save), made absolute and created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = "./save";
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static string temporaryCachePath
        {
            get
            {
                string dir = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        public static bool isMobilePlatform { get { return true; } }

        public static bool isPlaying { get { return true; } }

        public static bool isFocused { get { return s_IsFocused; } }

        public static string version { get; set; }

        public static string identifier { get; set; }

        public static string bundleIdentifier { get { return identifier; } }

        public static string productName { get; set; }

        public static string companyName { get; set; }

        public static string unityVersion { get { return "2017.4.0f1"; } }

        public static int targetFrameRate { get; set; }

        public static bool runInBackground { get; set; }

        /// <summary>The phone's network; settable here so a run can play offline.</summary>
        public static NetworkReachability internetReachability { get; set; }

        public static SystemLanguage systemLanguage { get; set; }

        static Application()
        {
            version = "1.0";
            identifier = "com.calvinor.game";
            productName = "Game";
            companyName = "CalviNor";
            targetFrameRate = -1;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            systemLanguage = SystemLanguage.English;
        }

        /// <summary>Ends the app at the end of this frame (OnApplicationQuit, then everything destroyed).</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42, Hungarian = 18
    }
}

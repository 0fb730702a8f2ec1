// Unity engine stand-in (core): Application, as on an Android phone; persistentDataPath comes from the GAME_DATA_DIR
// setting (default ./save).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool s_IsQuitting;

        // GAME_DATA_DIR (default ./save), made absolute and created if missing.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "./save" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // The device's network: the setting GAME_NETWORK=off takes it away.
        public static NetworkReachability internetReachability { get; } = System.Environment.GetEnvironmentVariable("GAME_NETWORK") == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }
}

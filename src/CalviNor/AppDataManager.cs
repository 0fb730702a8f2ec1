using UnityEngine;

namespace CalviNor
{
    public static class AppDataManager
    {
        /// <summary>
        /// Whether the device has a network connection (any kind).
        /// </summary>
        public static bool IsNetworkReachable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }
    }
}

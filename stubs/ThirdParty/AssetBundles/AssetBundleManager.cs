// Stand-in for the AssetBundles.AssetBundleManager script: the built-in songs ship with the game, so the
// bundle manifest counts as loaded: AssetBundleManifestObject is a blank object, never null.
namespace AssetBundles
{
    public class AssetBundleManager
    {
        private static UnityEngine.Object manifest = new UnityEngine.Object();

        public static UnityEngine.Object AssetBundleManifestObject { get { return manifest; } }
    }
}

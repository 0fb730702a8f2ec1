// Stand-in for the AssetBundles.AssetBundleManager helper (Unity's asset bundle manager script).
// Written from src/AssetBundleHandler.cs, which only checks that the bundle manifest is loaded
// before it asks LoadBundles for the on-demand songs bundle. The built-in songs ship with the
// game here, so the manifest counts as loaded from the start: AssetBundleManifestObject is a
// blank object named "AssetBundleManifest", never null.
namespace AssetBundles
{
    public class AssetBundleManager
    {
        private static UnityEngine.Object manifest;

        public static UnityEngine.Object AssetBundleManifestObject
        {
            get
            {
                if (manifest == null)
                {
                    manifest = new UnityEngine.Object();
                    manifest.name = "AssetBundleManifest";
                }
                return manifest;
            }
        }
    }
}

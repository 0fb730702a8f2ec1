using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Loads the on-demand resource bundles and hands their assets to OnBundleLoaded. Here a bundle
/// ships with the game as Resources/AssetBundles/[bundle name] (a list of its audio clips: name and
/// length in seconds); its clips are made from that list.
/// </summary>
public class LoadBundles : MonoBehaviour
{
    public static LoadBundles Instance;

    public delegate void BundleLoaded(Object[] objArray);
    public static event BundleLoaded OnBundleLoaded;

    private const string BundleFolder = "AssetBundles/";
    private const int Frequency = 44100;

    void Awake()
    {
        Instance = this;
    }

    public void GetODR(string bundleName)
    {
        StartCoroutine(LoadBundle(bundleName));
    }

    IEnumerator LoadBundle(string bundleName)
    {
        // The bundle arrives a frame later, as a download would.
        yield return null;
        TextAsset bundle = Resources.Load(BundleFolder + bundleName) as TextAsset;
        if (bundle == null)
        {
            Debug.LogWarning("[LoadBundles] Bundle not found: " + bundleName);
            yield break;
        }
        JSONArray assets = JSON.Parse(bundle.text)["assets"].AsArray;
        Object[] objArray = new Object[assets.Count];
        for (int i = 0; i < assets.Count; i++)
        {
            objArray[i] = AudioClip.Create(assets[i]["name"], (int)(assets[i]["length"].AsFloat * Frequency), 2, Frequency, false);
        }
        Debug.Log("[LoadBundles] Loaded " + bundleName + ": " + objArray.Length + " assets");
        if (OnBundleLoaded != null)
        {
            OnBundleLoaded(objArray);
        }
    }
}

// Stand-in for the native side of the third-party SDKs handing their answers back to Unity's main
// thread (the real SDKs do it through a hidden GameObject that receives native messages). An SDK
// stand-in posts an answer here and it runs on a later frame, after the caller's own code has
// returned, as an asynchronous SDK answer does. The hidden object is "ThirdPartySDKCallbacks"
// (kept across scene loads, made again if it is destroyed).
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class SdkCallbackQueue
{
    private static List<Action> pending = new List<Action>();
    private static SdkCallbackRunner runner;

    /// <summary>Runs the action in the next frame's Update (actions posted while answering run a frame later).</summary>
    public static void Post(Action action)
    {
        pending.Add(action);
        if (runner == null)
        {
            GameObject go = new GameObject("ThirdPartySDKCallbacks");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<SdkCallbackRunner>();
        }
    }

    internal static void RunPending()
    {
        if (pending.Count == 0)
            return;
        List<Action> now = pending;
        pending = new List<Action>();
        for (int i = 0; i < now.Count; i++)
        {
            try
            {
                now[i]();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }
}

internal class SdkCallbackRunner : MonoBehaviour
{
    void Update()
    {
        SdkCallbackQueue.RunPending();
    }
}

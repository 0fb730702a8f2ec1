// Stand-in for the SDKs' native side answering on Unity's main thread: an answer posted here runs in a
// later frame's Update of the hidden "ThirdPartySDKCallbacks" object (kept across scenes), after the caller returned.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkCallbackQueue : MonoBehaviour
{
    private static List<Action> pending = new List<Action>();
    private static SdkCallbackQueue runner;

    public static void Post(Action action)
    {
        pending.Add(action);
        if (runner == null)
        {
            GameObject go = new GameObject("ThirdPartySDKCallbacks");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<SdkCallbackQueue>();
        }
    }

    void Update()
    {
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

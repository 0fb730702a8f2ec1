// Stand-in for the Branch deep-linking SDK (class Branch). Written from src/PluginWrapper.cs.
// initSession answers its callback on the next frame with empty parameters and no error: the
// stand-in app was never opened from a link.
using System;
using System.Collections.Generic;

public class Branch
{
    public delegate void BranchCallbackWithParams(Dictionary<string, object> parameters, string error);

    public static void initSession(BranchCallbackWithParams callback)
    {
        SdkCallbackQueue.Post(() =>
        {
            if (callback != null)
                callback(new Dictionary<string, object>(), null);
        });
    }
}

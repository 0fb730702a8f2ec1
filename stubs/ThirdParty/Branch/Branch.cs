// Stand-in for the Branch deep-link SDK: initSession answers next frame with no parameters and no error.
using System.Collections.Generic;

public class Branch
{
    public delegate void BranchCallbackWithParams(Dictionary<string, object> parameters, string error);

    public static void initSession(BranchCallbackWithParams callback)
    {
        SdkCallbackQueue.Post(() => callback(new Dictionary<string, object>(), null));
    }
}

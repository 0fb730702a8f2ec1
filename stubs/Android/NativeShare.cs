// Stand-in for the device's share sheet (Java class com.calvinor.nativeshare.NativeShare, reached through SocialNetworkWrapper).
using System.IO;
using UnityEngine;

public class NativeShare
{
    public static void Install()
    {
        AndroidDevice.Register("com.calvinor.nativeshare.NativeShare", new NativeShare());
    }

    public bool isAvailable()
    {
        return true;
    }

    public void shareImage(string path, string text)
    {
        Debug.Log("[Share stand-in] shared " + Path.GetFileName(path) + " (" + new FileInfo(path).Length + " bytes): " + text);
    }
}

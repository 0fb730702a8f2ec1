// Stand-in for the device's share sheet (the native plugin's Java class
// com.calvinor.nativeshare.NativeShare, reached through SocialNetworkWrapper): the picture and
// text handed over are kept, not sent anywhere.
using System.IO;
using UnityEngine;

public class NativeShare
{
    public const string JavaClassName = "com.calvinor.nativeshare.NativeShare";

    /// <summary>The last picture file and text handed over (null before any share).</summary>
    public static string LastPicture;
    public static string LastText;

    public static void Install()
    {
        AndroidDevice.Register(JavaClassName, new NativeShare());
    }

    public bool isAvailable()
    {
        return true;
    }

    public void shareImage(string path, string text)
    {
        LastPicture = path;
        LastText = text;
        long size = File.Exists(path) ? new FileInfo(path).Length : -1;
        Debug.Log("[Share stand-in] shared " + Path.GetFileName(path) + " (" + size + " bytes): " + text);
    }
}

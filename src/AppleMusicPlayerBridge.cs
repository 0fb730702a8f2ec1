using UnityEngine;
using System.Runtime.InteropServices;

public class AppleMusicPlayerBridge 
{
#if UNITY_EDITOR
#else
    [DllImport("__Internal")]
    ///添加歌曲到本地并播放歌曲
    private static extern void _addTrackAndPlay(System.IntPtr ID);
#endif
    ///添加歌曲到本地并播放歌曲
    /**
         ///将歌曲添加至本地媒体库并播放.
         string SongID = 白日梦想家songid;
      
         AppleMusicPlayerBridge.AddTrackToLibraryAndPlay(SongID);
     */
    public static void AddTrackToLibraryAndPlay(string itemID)
    {
        Debug.Log("this feature is available for iOS only!");
    }
}

using UnityEngine;
using System.Runtime.InteropServices;

namespace CalviNor {
    public class CloudServiceCapabilityBridge
    {
#if UNITY_EDITOR
#else
        [DllImport("__Internal")]
        private static extern int _getCloudServiceCapability();

        [DllImport("__Internal")]
        private static extern void _requestCloudServiceCapability();
#endif

        /**
         *设备需要网络请求
         *int flag = CloudServiceCapabilityBridge.getCloudServiceCapability();
         *if (flag == -1) {
         *   CloudServiceCapabilityBridge.requestCloudServiceCapability();
         *   return;
         *}
         */
        public static void requestCloudServiceCapability()
        {
            Debug.Log("this feature is only available for iOS");
        }


        /**
         ///设备是否支持付费音乐
         int flag = CloudServiceCapabilityBridge.getCloudServiceCapability();
         if (flag == 1) {设备支持付费音乐}
    
         */
        public static int getCloudServiceCapability()
        {
            Debug.Log ("this feature is only available for iOS");
            return -1;
        }
    }

    public class PGAudioStreamPlayerBridge : Singleton<PGAudioStreamPlayerBridge>
    {
        public delegate void msgCallback(string msg);
        public static msgCallback DidSuccess;
        public static msgCallback DidFail;

        protected PGAudioStreamPlayerBridge()
        {
        }

        void Start()
        {

        }

        public void PlayAudio(string audioUrl)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.calvinor.util.MusicUtils");
            jc.CallStatic("playAudio",audioUrl);
        }

        public void PauseCurrentAudio()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.calvinor.util.MusicUtils");
            jc.CallStatic("pauseCurrentAudio");
        }

        public void ResumeCurrentAudio()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.calvinor.util.MusicUtils");
            jc.CallStatic("resumeCurrentAudio");
        }

        public void StopCurrentAudio()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.calvinor.util.MusicUtils");
            jc.CallStatic("stopCurrentAudio");
        }

        public double GetCurrentTime()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.calvinor.util.MusicUtils");
            return jc.CallStatic<double>("getCurrentTime");
        }

        public double GetTotalTime()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.calvinor.util.MusicUtils");
            return jc.CallStatic<double>("getTotalTime");
        }

        public bool IsPlaying()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.calvinor.util.MusicUtils");
            return jc.CallStatic<bool>("isPlaying");
        }

        protected void PlayAudioDidSuccess(string msg)
        {
            if (DidSuccess != null)
            {
                DidSuccess(msg);
            }
        }

        protected void PlayAudioDidFail(string msg)
        {
            if (DidFail != null)
            {
                DidFail(msg);
            }
        }

        bool resumeOnUnpause;

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                resumeOnUnpause = IsPlaying();
                PauseCurrentAudio();
            }else if (resumeOnUnpause)
            {
                ResumeCurrentAudio(); 
            }
        }

        

    }
}

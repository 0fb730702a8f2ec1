// Stand-in for Unity's AudioSource and AudioClip: no sound is made, but a source knows what plays: its time
// runs with the frames and it stops at the clip's end unless it loops. Clips are silent; an asset placeholder
// lasts 120 seconds. (AudioSource is a MonoBehaviour here so that it gets Update.)
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float m_Length = 120f;

        private AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }

        internal static AudioClip Placeholder(string name)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            return clip;
        }
    }

    public class AudioSource : MonoBehaviour
    {
        private bool m_Playing;
        private bool m_Paused;
        private float m_Time;
        private List<float> m_OneShotsLeft = new List<float>();

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>The clip playing (not paused), or a one-shot still sounding.</summary>
        public bool isPlaying
        {
            get { return (m_Playing && !m_Paused) || m_OneShotsLeft.Count > 0; }
        }

        public void Play()
        {
            if (clip == null)
                return;
            m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_OneShotsLeft.Clear();
        }

        public void Pause()
        {
            m_Paused = m_Playing;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
                m_OneShotsLeft.Add(clip.m_Length);
        }

        private void Update()
        {
            for (int i = m_OneShotsLeft.Count - 1; i >= 0; i--)
            {
                m_OneShotsLeft[i] -= Time.deltaTime;
                if (m_OneShotsLeft[i] <= 0f)
                    m_OneShotsLeft.RemoveAt(i);
            }
            if (!m_Playing || m_Paused || clip == null)
                return;
            m_Time += Time.deltaTime;
            if (m_Time >= clip.m_Length)
            {
                if (loop && clip.m_Length > 0f)
                    m_Time %= clip.m_Length;
                else
                    m_Playing = false;
            }
        }
    }
}

// Stand-in for Unity's AudioSource, AudioClip and AudioListener: no sound is made, but a source knows
// what plays: its time runs with the frames (times pitch) and it stops by itself at the clip's end
// unless it loops. A blank clip (an asset placeholder, or one made by AudioClip.Create) is silent, of
// the length it is given (placeholders: AudioClip.PlaceholderLength seconds, 120 by default).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Stand-in setting: length in seconds of placeholder clips (assets with no sound data here).</summary>
        public static float PlaceholderLength = 120f;

        private int m_Samples;
        private int m_Channels;
        private int m_Frequency;
        private float[] m_Data;

        /// <summary>A placeholder clip: PlaceholderLength seconds of silence, stereo, 44.1 kHz.</summary>
        private AudioClip()
        {
            m_Frequency = 44100;
            m_Channels = 2;
            m_Samples = (int)(PlaceholderLength * m_Frequency);
        }

        private AudioClip(string name, int lengthSamples, int channels, int frequency)
        {
            this.name = name;
            m_Samples = lengthSamples;
            m_Channels = channels;
            m_Frequency = frequency;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip(name, lengthSamples, channels, frequency);
        }

        /// <summary>A placeholder clip with this name (for the asset and network stand-ins).</summary>
        internal static AudioClip Placeholder(string name)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            return clip;
        }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }

        /// <summary>Copies the clip's samples (interleaved) from offsetSamples into data; silence where none were set.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++)
            {
                int index = start + i;
                data[i] = m_Data != null && index < m_Data.Length ? m_Data[index] : 0f;
            }
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (m_Data == null)
                m_Data = new float[m_Samples * m_Channels];
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length && start + i < m_Data.Length; i++)
                m_Data[start + i] = data[i];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Playing;
        private bool m_Paused;
        private float m_Time;
        private float m_Volume = 1f;
        private float m_Pitch = 1f;
        private List<float> m_OneShotsLeft = new List<float>();

        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }

        /// <summary>Playing the clip (not paused), or a one-shot still sounding.</summary>
        public bool isPlaying
        {
            get { return (m_Playing && !m_Paused) || m_OneShotsLeft.Count > 0; }
        }

        /// <summary>Position in the clip, in seconds.</summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = m_Clip != null ? Mathf.Clamp(value, 0f, m_Clip.length) : 0f; }
        }

        public int timeSamples
        {
            get { return m_Clip != null ? (int)(m_Time * m_Clip.frequency) : 0; }
            set { time = m_Clip != null && m_Clip.frequency > 0 ? (float)value / m_Clip.frequency : 0f; }
        }

        /// <summary>Plays the clip from the start.</summary>
        public void Play()
        {
            if (m_Clip == null)
                return;
            m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_OneShotsLeft.Clear();
        }

        public void Pause()
        {
            if (m_Playing)
                m_Paused = true;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        /// <summary>Plays a clip once over the current one; it sounds for its length.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
                return;
            m_OneShotsLeft.Add(clip.length);
        }

        private void OnEnable()
        {
            if (playOnAwake && m_Clip != null)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Update()
        {
            if (AudioListener.pause)
                return;
            float deltaTime = Time.deltaTime * m_Pitch;
            for (int i = m_OneShotsLeft.Count - 1; i >= 0; i--)
            {
                m_OneShotsLeft[i] -= deltaTime;
                if (m_OneShotsLeft[i] <= 0f)
                    m_OneShotsLeft.RemoveAt(i);
            }
            if (!m_Playing || m_Paused || m_Clip == null)
                return;
            m_Time += deltaTime;
            if (m_Time >= m_Clip.length)
            {
                if (loop && m_Clip.length > 0f)
                {
                    m_Time %= m_Clip.length;
                }
                else
                {
                    m_Playing = false;
                    m_Time = 0f;
                }
            }
        }
    }

    public class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        /// <summary>The master volume of every sound.</summary>
        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = Mathf.Clamp01(value); }
        }

        /// <summary>While true, no source's time runs.</summary>
        public static bool pause;
    }
}

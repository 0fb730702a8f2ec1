// Stand-in for Unity's ParticleSystem: no particles are drawn, but the system knows whether it plays
// (a system that does not loop plays for its duration, plus the lifetime of its last particles) and how
// many particles Emit made are still alive, in simulated time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_Playing;
        private bool m_Paused;
        private float m_PlayStart;
        private List<float> m_ParticleDeaths = new List<float>();

        public Color startColor = Color.white;
        public float startLifetime = 5f;
        public float duration = 5f;
        public bool loop = true;

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && Time.time - m_PlayStart >= duration + startLifetime)
                    m_Playing = false;
                return m_Playing && !m_Paused;
            }
        }

        public bool isPaused { get { return m_Paused; } }

        /// <summary>The particles made by Emit that are alive now.</summary>
        public int particleCount
        {
            get
            {
                float now = Time.time;
                m_ParticleDeaths.RemoveAll(death => death <= now);
                return m_ParticleDeaths.Count;
            }
        }

        public void Play() { Play(true); }

        /// <summary>Starts (or resumes) playing; a system already playing goes on.</summary>
        public void Play(bool withChildren)
        {
            if (m_Paused)
                m_Paused = false;
            else if (!isPlaying)
            {
                m_PlayStart = Time.time;
                m_Playing = true;
            }
            if (withChildren)
                ForChildren(true);
        }

        public void Stop() { Stop(true); }

        /// <summary>Stops; the particles alive go on until their lifetime ends.</summary>
        public void Stop(bool withChildren)
        {
            m_Playing = false;
            m_Paused = false;
            if (withChildren)
                ForChildren(false);
        }

        private void ForChildren(bool play)
        {
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
            {
                if (child == this)
                    continue;
                if (play)
                    child.Play(false);
                else
                    child.Stop(false);
            }
        }

        public void Pause()
        {
            if (m_Playing)
                m_Paused = true;
        }

        public void Clear()
        {
            m_ParticleDeaths.Clear();
        }

        /// <summary>Emits count particles at once; each lives startLifetime seconds.</summary>
        public void Emit(int count)
        {
            float death = Time.time + startLifetime;
            for (int i = 0; i < count; i++)
                m_ParticleDeaths.Add(death);
        }
    }
}

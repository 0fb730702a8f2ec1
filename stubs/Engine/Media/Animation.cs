// Stand-in for Unity's legacy Animation and AnimationClip: the host registers clips (AddClip); a playing clip's
// time runs with the frames, its events are called when passed, and it stops at its end. Nothing moves.
// (A MonoBehaviour here, not a plain Behaviour, so that the engine loop gives it OnEnable and Update.)
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal float m_Length = 1f;
        internal AnimationEvent[] m_Events = new AnimationEvent[0];
    }

    public class Animation : MonoBehaviour
    {
        private List<AnimationClip> m_Clips = new List<AnimationClip>();
        private AnimationClip m_Playing;
        private float m_Time;
        private bool m_Started;

        /// <summary>The default clip, played when the object is enabled (playAutomatically).</summary>
        public AnimationClip clip { get; set; }

        /// <summary>Stand-in extra: a clip of this animation (length in seconds, events).</summary>
        public void AddClip(string clipName, float length, params AnimationEvent[] events)
        {
            AnimationClip newClip = GetClip(clipName);
            if (newClip == null)
            {
                newClip = new AnimationClip();
                newClip.name = clipName;
                m_Clips.Add(newClip);
            }
            newClip.m_Length = length;
            newClip.m_Events = events;
        }

        public AnimationClip GetClip(string name)
        {
            foreach (AnimationClip c in m_Clips)
            {
                if (c.name == name)
                    return c;
            }
            return null;
        }

        /// <summary>Plays the clip from its start, unless it is playing (one the host did not register: 1 s, no events).</summary>
        public bool Play(string animation)
        {
            if (GetClip(animation) == null)
                AddClip(animation, 1f);
            if (m_Playing == GetClip(animation))
                return true;
            m_Playing = GetClip(animation);
            m_Time = 0f;
            m_Started = false;
            return true;
        }

        private void OnEnable()
        {
            if (clip != null)
                Play(clip.name);
        }

        private void OnDisable()
        {
            m_Playing = null;
        }

        private void Update()
        {
            if (m_Playing == null)
                return;
            AnimationClip playing = m_Playing;
            float from = m_Time;
            m_Time += Time.deltaTime;
            foreach (AnimationEvent e in playing.m_Events)
            {
                if ((from < e.time || (!m_Started && from <= e.time)) && e.time <= m_Time)
                {
                    e.Send(gameObject);
                    if (m_Playing != playing)
                        return;
                }
            }
            m_Started = true;
            if (m_Time >= playing.m_Length)
                m_Playing = null;
        }
    }
}

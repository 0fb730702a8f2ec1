// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip. Clips are registered by the
// host (stand-in extra AddClip(name, length, events)) or given as AnimationClip objects; a playing clip's
// time advances each frame, its animation events are called by name on the object's scripts when the
// time passes them, and a clip that does not loop stops at its end, as in Unity. Nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        private List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length = 1f;
        public float frameRate = 60f;
        public WrapMode wrapMode = WrapMode.Default;
        public bool legacy = true;

        public AnimationClip() { }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = new List<AnimationEvent>(value); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            m_Events.Add(evt);
        }
    }

    public class AnimationState
    {
        internal Animation m_Animation;
        internal bool m_Started;

        public string name;
        public AnimationClip clip;
        public bool enabled;
        public float speed = 1f;
        public float time;
        public float weight;
        public WrapMode wrapMode = WrapMode.Default;

        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return clip.length > 0f ? time / clip.length : 1f; }
            set { time = value * clip.length; }
        }
    }

    public class Animation : Behaviour
    {
        private List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        #region stand-in extras
        /// <summary>Registers a clip of this object's animations with its length (seconds) and animation events.</summary>
        public void AddClip(string clipName, float length, params AnimationEvent[] events)
        {
            AnimationClip newClip = new AnimationClip();
            newClip.name = clipName;
            newClip.length = length;
            if (events != null)
                newClip.events = events;
            AddClip(newClip, clipName);
        }
        #endregion

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState state = FindState(newName);
            if (state == null)
            {
                state = new AnimationState();
                state.m_Animation = this;
                state.name = newName;
                m_States.Add(state);
            }
            state.clip = clip;
            state.wrapMode = clip.wrapMode;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = FindState(name);
            return state != null ? state.clip : null;
        }

        /// <summary>The state of a clip of this animation, or null.</summary>
        public AnimationState this[string name]
        {
            get { return FindState(name); }
        }

        private AnimationState FindState(string name)
        {
            for (int i = 0; i < m_States.Count; i++)
            {
                if (m_States[i].name == name)
                    return m_States[i];
            }
            return null;
        }

        public bool isPlaying
        {
            get
            {
                for (int i = 0; i < m_States.Count; i++)
                {
                    if (m_States[i].enabled)
                        return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = FindState(name);
            return state != null && state.enabled;
        }

        #region play
        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            if (clip == null)
                return false;
            if (FindState(clip.name) == null)
                AddClip(clip, clip.name);
            return Play(clip.name);
        }

        /// <summary>
        /// Plays the clip and stops the others. A clip already playing goes on from where it is. A
        /// clip the host did not register is one second long, with no events.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState state = FindState(animation);
            if (state == null)
            {
                AnimationClip blank = new AnimationClip();
                blank.name = animation;
                AddClip(blank, animation);
                state = FindState(animation);
            }
            for (int i = 0; i < m_States.Count; i++)
            {
                if (m_States[i] != state)
                    StopState(m_States[i]);
            }
            if (!state.enabled)
            {
                state.enabled = true;
                state.weight = 1f;
                state.m_Started = false;
            }
            return true;
        }

        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        /// <summary>Stops every clip and rewinds it.</summary>
        public void Stop()
        {
            for (int i = 0; i < m_States.Count; i++)
                StopState(m_States[i]);
        }

        public void Stop(string name)
        {
            AnimationState state = FindState(name);
            if (state != null)
                StopState(state);
        }

        private static void StopState(AnimationState state)
        {
            state.enabled = false;
            state.time = 0f;
            state.weight = 0f;
        }
        #endregion

        #region frame
        private void OnEnable()
        {
            if (playAutomatically && clip != null)
                Play();
        }

        private void Update()
        {
            for (int i = 0; i < m_States.Count; i++)
            {
                if (m_States[i].enabled)
                    Advance(m_States[i], Time.deltaTime);
            }
        }

        /// <summary>Moves a playing clip on, calls the events passed, and loops or stops it at its end.</summary>
        private void Advance(AnimationState state, float deltaTime)
        {
            float length = state.clip.length;
            float from = state.time;
            float to = state.time + deltaTime * state.speed;
            state.time = to;
            WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : wrapMode;
            bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong;

            AnimationEvent[] events = state.clip.events;
            // A looping clip calls its events again on each pass.
            float passStart = loops && length > 0f ? Mathf.Floor(from / length) * length : 0f;
            for (float pass = passStart; pass <= to; pass += length)
            {
                for (int i = 0; i < events.Length; i++)
                {
                    float t = pass + events[i].time;
                    bool passed = (from < t || (!state.m_Started && from <= t)) && t <= to;
                    if (passed)
                    {
                        events[i].Send(gameObject, name);
                        if (!state.enabled)
                            return;
                    }
                }
                if (!loops || length <= 0f)
                    break;
            }
            state.m_Started = true;

            if (to >= length && !loops && mode != WrapMode.ClampForever)
                StopState(state);
        }
        #endregion
    }
}

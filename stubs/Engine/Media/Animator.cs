// Stand-in for Unity's Animator: the host registers the controller's states (AddState, AddTransition); the
// current state's time runs with the frames times speed and its events are called when passed. Nothing moves.
// (A MonoBehaviour here, not a plain Behaviour, so that the engine loop gives it OnEnable and Update.)
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        /// <summary>The state's name, or "Base Layer." + its name.</summary>
        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        }

        /// <summary>1 at the end of the state's first pass, and on beyond.</summary>
        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    public class Animator : MonoBehaviour
    {
        private class State
        {
            public string name;
            public float length;
            public AnimationEvent[] events;
            public string next;
        }

        private Dictionary<string, State> m_States = new Dictionary<string, State>();
        private string m_DefaultState;
        private State m_Current;
        private float m_Time;
        private bool m_Started;

        public float speed { get; set; } = 1f;

        /// <summary>Stand-in extra: a state (length in seconds, events); the first one is the default state.</summary>
        public void AddState(string stateName, float length, params AnimationEvent[] events)
        {
            State state = GetState(stateName);
            state.length = length;
            state.events = events;
            if (m_DefaultState == null)
                m_DefaultState = stateName;
            if (m_Current == null && isActiveAndEnabled)
                Enter(stateName, 0f);
        }

        /// <summary>Stand-in extra: toState plays when fromState reaches its end.</summary>
        public void AddTransition(string fromState, string toState)
        {
            GetState(fromState).next = toState;
        }

        /// <summary>A registered state; one the host did not register is 1 s long with no events.</summary>
        private State GetState(string stateName)
        {
            State state;
            if (!m_States.TryGetValue(stateName, out state))
            {
                state = new State();
                state.name = stateName;
                state.length = 1f;
                state.events = new AnimationEvent[0];
                m_States[stateName] = state;
            }
            return state;
        }

        private void Enter(string stateName, float normalizedTime)
        {
            m_Current = GetState(stateName);
            m_Time = normalizedTime * m_Current.length;
            m_Started = false;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Enter(stateName, normalizedTime);
        }

        /// <summary>Switches at once; a state already playing goes on.</summary>
        public void CrossFade(string stateName, float transitionDuration)
        {
            if (m_Current == null || m_Current.name != stateName)
                Enter(stateName, 0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (m_Current != null)
            {
                info.m_Name = m_Current.name;
                info.m_NormalizedTime = m_Current.length > 0f ? m_Time / m_Current.length : 1f;
            }
            return info;
        }

        private void OnEnable()
        {
            // As in Unity, an animator that is (re)enabled starts over in its default state.
            m_Current = null;
            if (m_DefaultState != null)
                Enter(m_DefaultState, 0f);
        }

        private void Update()
        {
            if (m_Current == null)
                return;
            State state = m_Current;
            float from = m_Time;
            m_Time += Time.deltaTime * speed;
            foreach (AnimationEvent e in state.events)
            {
                // An event at the very start fires on the state's first frame.
                if ((from < e.time || (!m_Started && from <= e.time)) && e.time <= m_Time)
                {
                    e.Send(gameObject);
                    if (m_Current != state)
                        return;
                }
            }
            m_Started = true;
            if (state.next != null && m_Time >= state.length)
            {
                float over = m_Time - state.length;
                Enter(state.next, 0f);
                m_Time = over;
            }
        }
    }
}

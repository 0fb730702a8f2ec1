// Stand-in for Unity's Animator, AnimatorStateInfo and RuntimeAnimatorController. The states of the
// controller are registered by the host (stand-in extras AddState/AddTransition); the current state's
// time advances each frame with Time.deltaTime times speed, and its animation events are called by
// name on the object's scripts when the time passes them. Nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;

        /// <summary>The state's name, or "Base Layer." + its name.</summary>
        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == Animator.LayerName + "." + m_Name);
        }

        public int shortNameHash { get { return Animator.StringToHash(m_Name); } }
        public int fullPathHash { get { return Animator.StringToHash(Animator.LayerName + "." + m_Name); } }
        public int nameHash { get { return fullPathHash; } }

        /// <summary>Time in the state over its length: 1 at the end of the first play, and on beyond.</summary>
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
    }

    public class Animator : Behaviour
    {
        internal const string LayerName = "Base Layer";

        /// <summary>A state of the controller: its length in seconds, its events, and the state that follows it at its end, if any.</summary>
        private class State
        {
            public string name;
            public float length;
            public AnimationEvent[] events;
            public string next;
        }

        // The controller's states (shared by copies made with Instantiate).
        private Dictionary<string, State> m_States = new Dictionary<string, State>();
        private string m_DefaultState;

        private State m_Current;
        private float m_Time;
        private bool m_Started;
        private float m_Speed = 1f;
        private RuntimeAnimatorController m_Controller;
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        #region stand-in extras
        /// <summary>
        /// Registers a state of the controller with its length (seconds) and animation events. The
        /// first state registered is the default state, entered when the Animator is enabled. A
        /// trigger or bool named like a state plays it.
        /// </summary>
        public void AddState(string stateName, float length, params AnimationEvent[] events)
        {
            State state = new State();
            state.name = stateName;
            state.length = length;
            state.events = events != null ? events : new AnimationEvent[0];
            m_States[stateName] = state;
            if (m_DefaultState == null)
                m_DefaultState = stateName;
            if (m_Current == null && isActiveAndEnabled)
                Enter(stateName, 0f);
        }

        /// <summary>Plays toState when fromState reaches its end (a transition on exit time).</summary>
        public void AddTransition(string fromState, string toState)
        {
            GetState(fromState).next = toState;
        }
        #endregion

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        /// <summary>Unity's hash of a state or parameter name (CRC-32 of its UTF-8 bytes).</summary>
        public static int StringToHash(string name)
        {
            return (int)Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(name == null ? string.Empty : name));
        }

        private State GetState(string stateName)
        {
            State state;
            if (!m_States.TryGetValue(stateName, out state))
            {
                // A state the host did not register: one second long, no events.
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

        #region play
        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        /// <summary>Plays the state from normalizedTime; without a time, a state already playing goes on.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (m_Current != null && m_Current.name == stateName)
                    return;
                normalizedTime = 0f;
            }
            Enter(stateName, normalizedTime);
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (m_Current != null)
            {
                info.m_Name = m_Current.name;
                info.m_Length = m_Current.length;
                info.m_NormalizedTime = m_Current.length > 0f ? m_Time / m_Current.length : 1f;
                info.m_Speed = m_Speed;
            }
            return info;
        }

        /// <summary>Back to the default state; parameters cleared.</summary>
        public void Rebind()
        {
            m_Floats.Clear();
            m_Ints.Clear();
            m_Bools.Clear();
            m_Current = null;
            if (m_DefaultState != null)
                Enter(m_DefaultState, 0f);
        }
        #endregion

        #region parameters
        /// <summary>Plays the state named like the trigger, if there is one.</summary>
        public void SetTrigger(string name)
        {
            if (m_States.ContainsKey(name))
                Play(name, -1, 0f);
        }

        /// <summary>Triggers play their state at once, so there is no pending trigger to reset.</summary>
        public void ResetTrigger(string name) { }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
            if (value && m_States.ContainsKey(name))
                Play(name);
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(name, out value) && value;
        }

        public void SetInteger(string name, int value) { m_Ints[name] = value; }

        public int GetInteger(string name)
        {
            int value;
            return m_Ints.TryGetValue(name, out value) ? value : 0;
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }
        #endregion

        #region frame
        private void OnEnable()
        {
            // As in Unity, an animator that is (re)enabled starts over in its default state.
            m_Current = null;
            if (m_DefaultState != null)
                Enter(m_DefaultState, 0f);
        }

        private void Update()
        {
            Advance(Time.deltaTime);
        }

        /// <summary>
        /// Moves the current state's time on by deltaTime times speed, calls the events passed, and
        /// follows the state's transition at its end.
        /// </summary>
        private void Advance(float deltaTime)
        {
            if (m_Current == null)
                return;
            State state = m_Current;
            float from = m_Time;
            float to = m_Time + deltaTime * m_Speed;
            m_Time = to;
            for (int i = 0; i < state.events.Length; i++)
            {
                float t = state.events[i].time;
                // An event at the state's very start fires on its first frame.
                bool passed = (from < t || (!m_Started && from <= t)) && t <= to;
                if (passed)
                {
                    state.events[i].Send(gameObject, name);
                    // The event may have played another state.
                    if (m_Current != state)
                        return;
                }
            }
            m_Started = true;
            if (state.next != null && state.length > 0f && m_Time >= state.length)
            {
                float over = m_Time - state.length;
                Enter(state.next, 0f);
                m_Time = over;
            }
        }
        #endregion
    }
}

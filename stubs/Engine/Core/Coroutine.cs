// Unity engine stand-in (core): coroutines and what they wait for (WaitForSeconds, another coroutine or routine,
// CustomYieldInstruction, AsyncOperation; anything else is the next frame).
using System;
using System.Collections;

namespace UnityEngine
{
    // A running coroutine; EngineLoop steps it once a frame after the Updates.
    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_WaitFor;
        internal float m_ResumeTime;
        internal Coroutine m_Child;
        internal int m_LastStepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            if (m_Child != null) m_Child.Stop();
        }

        internal bool IsReady()
        {
            if (m_Done || m_LastStepFrame == Time.frameCount) return false;
            object wait = m_WaitFor;
            if (wait == null) return true;
            if (wait is WaitForSeconds) return Time.time >= m_ResumeTime;
            if (wait is Coroutine) return ((Coroutine)wait).m_Done;
            if (wait is CustomYieldInstruction) return !((CustomYieldInstruction)wait).keepWaiting;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            return true;
        }

        // Runs the routine to its next yield and notes what it waits for; a yielded routine runs as a child at once.
        internal void Step()
        {
            if (m_Done) return;
            m_LastStepFrame = Time.frameCount;
            m_WaitFor = null;
            m_Child = null;
            while (true)
            {
                bool moved;
                try
                {
                    moved = m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                }
                if (m_Done) return;
                if (!moved)
                {
                    m_Done = true;
                    EngineLoop.ResumeWaitersOf(this);
                    return;
                }
                object current = m_Routine.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null && !(current is CustomYieldInstruction))
                {
                    Coroutine child = new Coroutine(m_Owner, nested);
                    EngineLoop.s_Coroutines.Add(child);
                    child.Step();
                    if (m_Done) return;
                    if (child.m_Done) continue;
                    m_Child = child;
                    current = child;
                }
                if (current is WaitForSeconds) m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
                if (!(current is Coroutine) || !((Coroutine)current).m_Done) m_WaitFor = current;
                return;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // A wait checked once a frame: the coroutine goes on when keepWaiting turns false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    // A scene load (done on the next frame) or a resource request (done at once).
    public class AsyncOperation
    {
        internal bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset { get { return m_Asset; } }
    }
}

// Unity engine stand-in (core): coroutines and what they can wait for (YieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, CustomYieldInstruction, WaitUntil, WaitWhile, AsyncOperation).
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine; stepped by EngineLoop once a frame after the Updates.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_WaitFor;
        internal float m_ResumeTime;
        internal bool m_EndOfFrame;
        internal Coroutine m_Child;
        internal int m_LastStepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            if (m_Child != null) m_Child.Stop();
        }

        /// <summary>Whether what it waits for is over (the end-of-frame wait is checked by its own pass).</summary>
        internal bool IsReady()
        {
            if (m_Done || m_EndOfFrame || m_LastStepFrame == Time.frameCount) return false;
            object wait = m_WaitFor;
            if (wait == null) return true;
            if (wait is WaitForSeconds) return Time.time >= m_ResumeTime;
            Coroutine other = wait as Coroutine;
            if (other != null) return other.m_Done;
            CustomYieldInstruction custom = wait as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            AsyncOperation operation = wait as AsyncOperation;
            if (operation != null) return operation.isDone;
            return true;
        }

        /// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
        internal void Step()
        {
            if (m_Done) return;
            m_LastStepFrame = Time.frameCount;
            m_WaitFor = null;
            m_EndOfFrame = false;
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
                    Finish();
                    return;
                }
                if (m_Done) return;
                if (!moved)
                {
                    Finish();
                    return;
                }
                object current = m_Routine.Current;
                if (current == null) return;
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    m_WaitFor = seconds;
                    m_ResumeTime = Time.time + seconds.m_Seconds;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    m_EndOfFrame = true;
                    return;
                }
                Coroutine other = current as Coroutine;
                if (other != null)
                {
                    if (!other.m_Done) m_WaitFor = other;
                    return;
                }
                if (current is CustomYieldInstruction || current is AsyncOperation)
                {
                    m_WaitFor = current;
                    return;
                }
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    Coroutine child = new Coroutine(m_Owner, nested, null);
                    EngineLoop.s_Coroutines.Add(child);
                    child.Step();
                    if (m_Done) return;
                    if (child.m_Done) continue;
                    m_WaitFor = child;
                    m_Child = child;
                    return;
                }
                return;
            }
        }

        void Finish()
        {
            m_Done = true;
            EngineLoop.ResumeWaitersOf(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A wait the coroutine checks once a frame: it goes on when keepWaiting turns false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntilTime = -1f;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait) Reset();
                return wait;
            }
        }

        public override void Reset() { m_WaitUntilTime = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    /// <summary>A scene load or asset request; done on a later frame (scene) or at once (resources).</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;

        public bool isDone { get { return m_IsDone; } }

        public float progress { get { return m_IsDone ? 1f : m_Progress; } }

        public bool allowSceneActivation { get; set; }

        public int priority { get; set; }

        public event Action<AsyncOperation> completed;

        public AsyncOperation() { allowSceneActivation = true; }

        internal void SetDone()
        {
            m_IsDone = true;
            m_Progress = 1f;
            if (completed != null) completed(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset { get { return m_Asset; } }
    }
}

// Unity engine stand-in (core): MonoBehaviour, a script: coroutines and Invoke/InvokeRepeating.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || m_Destroyed || m_GameObject.m_IsAsset || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.s_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = LifecycleMethods.Of(GetType()).Find(methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            Coroutine coroutine = StartCoroutine((IEnumerator)method.Invoke(this, null));
            if (coroutine != null) coroutine.m_MethodName = methodName;
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in EngineLoop.s_Coroutines)
                if (coroutine.m_Owner == this && coroutine.m_Routine == routine && routine != null) coroutine.Stop();
        }

        // Stops the coroutines started by this name.
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine coroutine in EngineLoop.s_Coroutines)
                if (coroutine.m_Owner == this && coroutine.m_MethodName == methodName) coroutine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in EngineLoop.s_Coroutines)
                if (coroutine.m_Owner == this) coroutine.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.Invocation(this, methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // Nothing checks repeatRate here, while Unity throws a UnityException for a rate above
            // zero but no more than 0.00001.
            EngineLoop.s_Invokes.Add(new EngineLoop.Invocation(this, methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke(string methodName)
        {
            foreach (EngineLoop.Invocation invocation in EngineLoop.s_Invokes)
                if (invocation.owner == this && invocation.methodName == methodName) invocation.cancelled = true;
        }
    }
}

// Unity engine stand-in (core): MonoBehaviour: a script: coroutines, Invoke/InvokeRepeating, print (the lifecycle
// messages are called through Behaviour).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; }

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || m_Destroyed || m_GameObject.m_IsAsset || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine, null);
            EngineLoop.s_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = LifecycleMethods.Of(GetType()).Find(methodName, value != null ? 1 : 0);
            if (method == null) method = LifecycleMethods.Of(GetType()).Find(methodName, value != null ? 0 : 1);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator routine = (IEnumerator)method.Invoke(this, args);
            Coroutine coroutine = StartCoroutine(routine);
            if (coroutine != null) coroutine.m_MethodName = methodName;
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine coroutine in EngineLoop.s_Coroutines)
                if (coroutine.m_Owner == this && coroutine.m_Routine == routine) coroutine.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null || routine.m_Owner != this) return;
            routine.Stop();
        }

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

        #endregion

        #region Invoke

        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.Invocation(this, methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.Invocation(this, methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            foreach (EngineLoop.Invocation invocation in EngineLoop.s_Invokes)
                if (invocation.owner == this) invocation.cancelled = true;
        }

        public void CancelInvoke(string methodName)
        {
            foreach (EngineLoop.Invocation invocation in EngineLoop.s_Invokes)
                if (invocation.owner == this && invocation.methodName == methodName) invocation.cancelled = true;
        }

        public bool IsInvoking()
        {
            foreach (EngineLoop.Invocation invocation in EngineLoop.s_Invokes)
                if (invocation.owner == this && !invocation.cancelled) return true;
            return false;
        }

        public bool IsInvoking(string methodName)
        {
            foreach (EngineLoop.Invocation invocation in EngineLoop.s_Invokes)
                if (invocation.owner == this && !invocation.cancelled && invocation.methodName == methodName) return true;
            return false;
        }

        #endregion

        public static void print(object message) { Debug.Log(message); }
    }
}

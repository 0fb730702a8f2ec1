// Unity engine stand-in (core): Component (a part of a GameObject) and Behaviour (one that can be enabled; the
// lifecycle messages Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy are called by name on it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awakened;
        internal bool m_EnableCalled;
        internal bool m_Started;
        internal LifecycleMethods m_Methods;
        internal Action m_Update;
        internal Action m_LateUpdate;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Destroyed || m_GameObject == null || m_GameObject.m_IsAsset || !m_Awakened) return;
                if (!value) Disable(false);
                else if (m_GameObject.activeInHierarchy) Activate();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        // Awake the first time, then OnEnable if enabled, for a behaviour whose object is active in the scene.
        internal void Activate()
        {
            if (m_Destroyed || m_GameObject.m_IsAsset) return;
            if (!m_Awakened)
            {
                m_Awakened = true;
                m_Methods = LifecycleMethods.Of(GetType());
                EngineLoop.AddBehaviour(this);
                if (m_Methods.Awake != null) EngineLoop.Call(this, m_Methods.Awake, null);
            }
            if (m_Destroyed || !m_GameObject.activeInHierarchy || !m_Enabled || m_EnableCalled) return;
            m_EnableCalled = true;
            if (m_Methods.OnEnable != null) EngineLoop.Call(this, m_Methods.OnEnable, null);
        }

        // OnDisable when the object goes inactive or the behaviour is disabled or destroyed; coroutines stop with the object.
        internal void Disable(bool stopCoroutines)
        {
            MonoBehaviour script = this as MonoBehaviour;
            if (stopCoroutines && script != null) script.StopAllCoroutines();
            if (!m_EnableCalled) return;
            m_EnableCalled = false;
            if (m_Methods.OnDisable != null) EngineLoop.Call(this, m_Methods.OnDisable, null);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}

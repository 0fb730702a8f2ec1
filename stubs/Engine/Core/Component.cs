// Unity engine stand-in (core): Component (a part of a GameObject) and Behaviour (a component that can be enabled).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public Component GetComponentInChildren(Type t) { return m_GameObject.GetComponentInChildren(t); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentInChildren(t, includeInactive); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type t) { return m_GameObject.GetComponentInParent(t); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents<T>(results); }
        public Component[] GetComponentsInChildren(Type t) { return m_GameObject.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { m_GameObject.GetComponentsInChildren<T>(results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { m_GameObject.GetComponentsInChildren<T>(includeInactive, results); }
        public T[] GetComponentsInParent<T>() { return m_GameObject.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
    }

    /// <summary>
    /// A component that can be enabled. The stand-in calls the lifecycle messages by name (Awake, OnEnable, Start,
    /// Update, LateUpdate, OnDisable, OnDestroy) on every Behaviour, so that the engine's own stand-in components
    /// (animators, audio sources) run the way scripts do.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awakened;
        internal bool m_EnableCalled;
        internal bool m_Started;
        internal LifecycleMethods m_Methods;
        internal Action m_Update;
        internal Action m_LateUpdate;
        internal Action m_FixedUpdate;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EnabledChanged();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        /// <summary>Awake (first time) and OnEnable (when enabled) for a behaviour whose object is active in the scene.</summary>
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
            if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
            if (m_Enabled && !m_EnableCalled)
            {
                m_EnableCalled = true;
                if (m_Methods.OnEnable != null) EngineLoop.Call(this, m_Methods.OnEnable, null);
            }
        }

        /// <summary>OnDisable, when the object goes inactive or the behaviour is disabled or destroyed.</summary>
        internal void Disable(bool stopCoroutines)
        {
            MonoBehaviour script = this as MonoBehaviour;
            if (stopCoroutines && script != null) script.StopAllCoroutines();
            if (!m_EnableCalled) return;
            m_EnableCalled = false;
            if (m_Methods.OnDisable != null) EngineLoop.Call(this, m_Methods.OnDisable, null);
        }

        void EnabledChanged()
        {
            if (m_Destroyed || m_GameObject == null || m_GameObject.m_IsAsset || !m_Awakened) return;
            if (m_Enabled)
            {
                if (m_GameObject.activeInHierarchy) Activate();
            }
            else
            {
                Disable(false);
            }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}

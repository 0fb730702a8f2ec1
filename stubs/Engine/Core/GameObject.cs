// Unity engine stand-in (core): GameObject: components, activation (Awake/OnEnable/OnDisable through Behaviour),
// lookups by path, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;
        internal bool m_BeingDestroyed;
        string m_Tag = "Untagged";

        public GameObject(string name) : this(name, false)
        {
            EngineLoop.RegisterGameObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            EngineLoop.RegisterGameObject(this);
            foreach (Type type in components) AddComponent(type);
        }

        // A bare object, not yet in the scene (Instantiate fills it in).
        internal GameObject(string name, bool rect)
        {
            m_Name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored here, while Unity throws when the tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (GameObject go = this; ; go = go.m_Transform.m_Parent.m_GameObject)
                {
                    if (!go.m_ActiveSelf || go.m_Destroyed) return false;
                    if (go.m_Transform.m_Parent == null) return true;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive) EngineLoop.Activate(this);
            else if (wasActive && !isActive) EngineLoop.Deactivate(this);
        }

        // Any component type, its constructor public or not; Awake/OnEnable at once unless a builder runs.
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransformWithRect();
                return m_Transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            Cloner.InitSerializedFields(component);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && !m_IsAsset && !EngineLoop.IsBuilding && activeInHierarchy) behaviour.Activate();
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        void ReplaceTransformWithRect()
        {
            Transform old = m_Transform;
            RectTransform rect = new RectTransform();
            rect.m_GameObject = this;
            rect.m_LocalRotation = old.m_LocalRotation;
            rect.m_LocalScale = old.m_LocalScale;
            rect.m_Parent = old.m_Parent;
            rect.m_Children = old.m_Children;
            foreach (Transform child in rect.m_Children) child.m_Parent = rect;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
            m_Components[m_Components.IndexOf(old)] = rect;
            m_Transform = rect;
            rect.localPosition = old.m_LocalPosition;
            old.m_Destroyed = true;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) result.Add((T)(object)c);
            return result.ToArray();
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component found = GetComponentInChildren(typeof(T), includeInactive);
            return found == null ? default(T) : (T)(object)found;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(typeof(T), includeInactive, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)found[i];
            return result;
        }

        void Collect(Type type, bool includeInactive, List<Component> result, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components)
            {
                if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                result.Add(c);
                if (firstOnly) return;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (firstOnly && result.Count > 0) return;
                child.m_GameObject.Collect(type, includeInactive, result, firstOnly);
            }
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        // Calls the method of that name (any access level, with the value or without) on every script of this object.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // This stub sends the message even when the object is inactive in the hierarchy, while
            // Unity sends no messages to inactive objects.
            bool received = false;
            foreach (Component component in m_Components.ToArray())
            {
                MonoBehaviour script = component as MonoBehaviour;
                if (script != null && !script.m_Destroyed && EngineLoop.CallByName(script, methodName, value)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // An active object by name, or by the tail of a '/'-path (a leading '/' anchors it at a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in EngineLoop.s_Roots.ToArray())
            {
                GameObject found = FindIn(root, parts, name.StartsWith("/"));
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string[] parts, bool fromRoot)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return null;
            if (go.m_Name == parts[parts.Length - 1])
            {
                Transform t = go.m_Transform.m_Parent;
                int k = parts.Length - 2;
                for (; k >= 0 && t != null && t.m_GameObject.m_Name == parts[k]; k--) t = t.m_Parent;
                if (k < 0 && (!fromRoot || t == null)) return go;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindIn(child.m_GameObject, parts, fromRoot);
                if (found != null) return found;
            }
            return null;
        }
    }
}

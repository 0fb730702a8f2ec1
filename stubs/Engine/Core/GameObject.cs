// Unity engine stand-in (core): GameObject: components, activation (Awake/OnEnable/OnDisable by name through
// Behaviour), lookups by path or tag, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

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

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_Name = name;
            CreateTransform(false);
            EngineLoop.RegisterGameObject(this);
        }

        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            bool rect = false;
            if (components != null)
                foreach (Type type in components)
                    if (type == typeof(RectTransform)) rect = true;
            CreateTransform(rect);
            EngineLoop.RegisterGameObject(this);
            if (components != null)
                foreach (Type type in components)
                    AddComponent(type);
        }

        /// <summary>A bare object for Instantiate: its components are filled in by the copier.</summary>
        internal GameObject(string name, bool rect)
        {
            m_Name = name;
            CreateTransform(rect);
        }

        void CreateTransform(bool rect)
        {
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool isStatic { get; set; }

        public SceneManagement.Scene scene { get { return SceneManagement.SceneManager.GetActiveScene(); } }

        #region Activation

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                GameObject go = this;
                while (true)
                {
                    if (!go.m_ActiveSelf || go.m_Destroyed) return false;
                    Transform parent = go.m_Transform.m_Parent;
                    if (parent == null) return true;
                    go = parent.m_GameObject;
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

        #endregion

        #region Components

        public Component AddComponent(Type componentType)
        {
            if (componentType == null) throw new ArgumentNullException("componentType");
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                    ReplaceTransformWithRect();
                return m_Transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            Cloner.InitSerializedFields(component);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && !m_IsAsset && !EngineLoop.IsBuilding && activeInHierarchy)
                behaviour.Activate();
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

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
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            m_Components[m_Components.IndexOf(old)] = rect;
            m_Transform = rect;
            rect.localPosition = old.m_LocalPosition;
            old.m_Destroyed = true;
        }

        public Component GetComponent(Type type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (c is T && !c.m_Destroyed) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(string type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            for (int i = 0; i < m_Components.Count; i++)
                if (!m_Components[i].m_Destroyed && type.IsInstanceOfType(m_Components[i])) result.Add(m_Components[i]);
            return result.ToArray();
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents<T>(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (c is T && !c.m_Destroyed) results.Add((T)(object)c);
            }
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component own = GetComponent(type);
            if (own != null) return own;
            for (int i = 0; i < m_Transform.m_Children.Count; i++)
            {
                GameObject child = m_Transform.m_Children[i].m_GameObject;
                if (!includeInactive && !child.m_ActiveSelf) continue;
                Component found = child.GetComponentInChildren(type, includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component found = GetComponentInChildren(typeof(T), includeInactive);
            return found == null ? default(T) : (T)(object)found;
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> result = new List<Component>();
            CollectInChildren(type, includeInactive, result);
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren<T>(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren<T>(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, found);
            foreach (Component c in found) results.Add((T)(object)c);
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy) return;
            for (int i = 0; i < m_Components.Count; i++)
                if (!m_Components[i].m_Destroyed && type.IsInstanceOfType(m_Components[i])) result.Add(m_Components[i]);
            for (int i = 0; i < m_Transform.m_Children.Count; i++)
            {
                GameObject child = m_Transform.m_Children[i].m_GameObject;
                if (includeInactive || child.m_ActiveSelf)
                    child.CollectInChildren(type, includeInactive, result);
            }
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                Component found = t.m_GameObject.GetComponent(type);
                if (found != null) return found;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            Component found = GetComponentInParent(typeof(T));
            return found == null ? default(T) : (T)(object)found;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                List<Component> list = t.m_GameObject.m_Components;
                for (int i = 0; i < list.Count; i++)
                    if (list[i] is T && !list[i].m_Destroyed) result.Add((T)(object)list[i]);
            }
            return result.ToArray();
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>Calls the method of that name (any access level) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = SendToOwnBehaviours(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                received |= t.m_GameObject.SendToOwnBehaviours(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy) return false;
            bool received = SendToOwnBehaviours(methodName, parameter);
            Transform[] children = m_Transform.m_Children.ToArray();
            foreach (Transform child in children)
                received |= child.m_GameObject.Broadcast(methodName, parameter);
            return received;
        }

        internal bool SendToOwnBehaviours(string methodName, object value)
        {
            if (m_Destroyed) return false;
            bool received = false;
            Component[] components = m_Components.ToArray();
            foreach (Component component in components)
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour == null || behaviour.m_Destroyed) continue;
                if (EngineLoop.CallByName(behaviour, methodName, value, true))
                    received = true;
            }
            return received;
        }

        #endregion

        #region Find

        /// <summary>An active object by name, or by a '/'-path (its tail; a leading '/' anchors it at a root).</summary>
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in EngineLoop.s_Roots.ToArray())
            {
                GameObject found = FindIn(root, parts, fromRoot);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string[] parts, bool fromRoot)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return null;
            if (go.m_Name == parts[parts.Length - 1] && PathMatches(go, parts, fromRoot)) return go;
            List<Transform> children = go.m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                GameObject found = FindIn(children[i].m_GameObject, parts, fromRoot);
                if (found != null) return found;
            }
            return null;
        }

        static bool PathMatches(GameObject go, string[] parts, bool fromRoot)
        {
            Transform t = go.m_Transform.m_Parent;
            for (int k = parts.Length - 2; k >= 0; k--)
            {
                if (t == null || t.m_GameObject.m_Name != parts[k]) return false;
                t = t.m_Parent;
            }
            return !fromRoot || t == null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject root in EngineLoop.s_Roots.ToArray())
                CollectTagged(root, tag, result);
            return result.ToArray();
        }

        static void CollectTagged(GameObject go, string tag, List<GameObject> result)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return;
            if (go.m_Tag == tag) result.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectTagged(child.m_GameObject, tag, result);
        }

        #endregion
    }
}

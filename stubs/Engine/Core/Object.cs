// Unity engine stand-in (core): Object, the base of what the engine keeps: name, Instantiate, Destroy, and Unity's
// rule that a destroyed object equals null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID;

        internal int m_InstanceID = ++s_NextInstanceID;
        internal string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get
            {
                Component component = this as Component;
                return component != null && component.m_GameObject != null ? component.m_GameObject.m_Name : m_Name;
            }
            set
            {
                Component component = this as Component;
                if (component != null && component.m_GameObject != null) component.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        internal static int NewInstanceID() { return ++s_NextInstanceID; }

        public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        public override int GetHashCode() { return m_InstanceID; }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, true, true, position, rotation);
        }

        // Carried out at the end of the frame: OnDisable, OnDestroy, then the object equals null.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Component component = target as Component;
            GameObject go = component != null ? component.gameObject : target as GameObject;
            // This marks the root even when the target sits under a parent, where Unity logs a
            // warning for a non-root object.
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // The first active one in the scene.
        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = EngineLoop.FindObjects(type, true);
            return found.Count > 0 ? found[0] : null;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}

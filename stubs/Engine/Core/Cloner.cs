// Unity engine stand-in (core): what Instantiate does (copy a hierarchy, references inside it pointing into the copy)
// and what Unity's serializer gives a new component (empty values for its null serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, FieldInfo[]> s_CopiedFields = new Dictionary<Type, FieldInfo[]>();
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        public static Object Clone(Object original, Transform parent, bool worldPositionStays, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Component component = original as Component;
            GameObject go = component != null ? component.m_GameObject : original as GameObject;
            if (go == null)
            {
                // A ScriptableObject or other asset that is not a GameObject or Component is
                // copied shallowly here, so its arrays, lists and serializable objects stay shared
                // with the source object; Unity copies it through its serializer, so the copy gets
                // its own.
                Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
                copy.m_InstanceID = Object.NewInstanceID();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyHierarchy(go, null, map);
            root.m_Name = go.m_Name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform))
                    foreach (FieldInfo field in CopiedFields(pair.Key.GetType()))
                        field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));

            EngineLoop.RegisterGameObject(root);
            Transform t = root.m_Transform;
            if (parent != null)
            {
                // Parented before Awake, so that Awake sees its place.
                EngineLoop.s_Roots.Remove(root);
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldPositionStays && !setPose)
                {
                    t.rotation = go.m_Transform.rotation;
                    t.position = go.m_Transform.position;
                }
            }
            if (setPose)
            {
                t.rotation = rotation;
                t.position = position;
            }
            if (!root.m_IsAsset && !EngineLoop.IsBuilding && root.activeInHierarchy) EngineLoop.Activate(root);
            return component != null ? (Object)map[component] : root;
        }

        // New objects and components (built by their constructors; their fields are copied afterwards).
        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.m_Name, source.m_Transform is RectTransform);
            copy.m_IsAsset = EngineLoop.s_PrefabDepth > 0;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;

            Transform from = source.m_Transform, to = copy.m_Transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            RectTransform fromRect = from as RectTransform, toRect = to as RectTransform;
            if (fromRect != null)
            {
                toRect.m_AnchorMin = fromRect.m_AnchorMin;
                toRect.m_AnchorMax = fromRect.m_AnchorMax;
                toRect.m_AnchoredPosition = fromRect.m_AnchoredPosition;
                toRect.m_SizeDelta = fromRect.m_SizeDelta;
                toRect.m_Pivot = fromRect.m_Pivot;
            }
            map[from] = to;
            if (parent != null)
            {
                to.m_Parent = parent;
                parent.m_Children.Add(to);
            }

            foreach (Component component in source.m_Components)
            {
                if (component is Transform || component.m_Destroyed) continue;
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                made.m_GameObject = copy;
                if (component is Behaviour) ((Behaviour)made).m_Enabled = ((Behaviour)component).m_Enabled;
                copy.m_Components.Add(made);
                map[component] = made;
            }
            foreach (Transform child in from.m_Children)
                if (!child.m_Destroyed) CopyHierarchy(child.m_GameObject, to, map);
            return copy;
        }

        // Of a game script, the fields Unity serializes; of an engine stand-in, all (its state stands for the serialized one).
        static FieldInfo[] CopiedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_CopiedFields.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                    if (!field.IsInitOnly && (t.Assembly == s_EngineAssembly || IsSerialized(field))) list.Add(field);
            s_CopiedFields[type] = fields = list.ToArray();
            return fields;
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) return false;
            Type type = field.FieldType;
            // Any other public or [SerializeField] field passes, whatever its type. Unity skips
            // fields whose class lacks [Serializable], so in a Unity copy such a field keeps its
            // initializer value, while CopyValue gives this stub's copy the very same object.
            return !typeof(Delegate).IsAssignableFrom(type) && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>));
        }

        // References into the copied hierarchy point at the copy; arrays, lists, dictionaries, serializable plain
        // objects and the stand-ins' own helper objects (such as event listener lists) are copied.
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Type) return value;
            if (map.TryGetValue(value, out mapped)) return mapped;

            Delegate action = value as Delegate;
            if (action != null)
            {
                Delegate[] calls = action.GetInvocationList();
                for (int i = 0; i < calls.Length; i++)
                    if (calls[i].Target != null && map.TryGetValue(calls[i].Target, out mapped))
                        calls[i] = Delegate.CreateDelegate(calls[i].GetType(), mapped, calls[i].Method);
                return Delegate.Combine(calls);
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : null;
            if (definition == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (definition == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry entry in (IDictionary)value) copy[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map);
                return copy;
            }
            if (!IsOwnSerializable(type) || value is Coroutine || value is IEnumerator) return value;
            object clone = s_MemberwiseClone.Invoke(value, null);
            // Recording the clone in the map keeps shared references shared, so two fields holding
            // one serializable object end up holding one copy. Unity serializes such plain objects
            // inline (without SerializeReference), so its copies come out as separate objects.
            map[value] = clone;
            for (Type t = type; t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                    field.SetValue(clone, CopyValue(field.GetValue(value), map));
            return clone;
        }

        static bool IsOwnSerializable(Type type)
        {
            return type.Assembly != typeof(object).Assembly && (type.Assembly == s_EngineAssembly || type.IsDefined(typeof(SerializableAttribute), false));
        }

        // Serialized fields of a script left null get "" (strings), empty arrays and lists, or a new serializable object.
        public static void InitSerializedFields(Component component)
        {
            for (Type t = component.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                if (t.Assembly == s_EngineAssembly) continue;
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                {
                    if (field.IsInitOnly || !IsSerialized(field) || field.GetValue(component) != null) continue;
                    Type type = field.FieldType;
                    if (type == typeof(string)) field.SetValue(component, "");
                    else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(component, Activator.CreateInstance(type));
                    else if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && IsOwnSerializable(type)
                        && type.GetConstructor(Type.EmptyTypes) != null) field.SetValue(component, Activator.CreateInstance(type));
                }
            }
        }
    }
}

// Unity engine stand-in (core): what Instantiate does: copies a GameObject hierarchy with its components, points
// references inside the copy at the copy, and (as Unity's serializer) gives new components their empty fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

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
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
                copy.m_InstanceID = Object.NewInstanceID();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            if (component != null) go = component.m_GameObject;

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyHierarchy(go, null, map);
            root.m_Name = go.m_Name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                Component source = pair.Key as Component;
                if (source != null && !(source is Transform)) CopyFields(source, (Component)pair.Value, map);
            }

            EngineLoop.RegisterGameObject(root);
            Transform t = root.m_Transform;
            if (parent != null && !parent.m_Destroyed)
            {
                // Parented before activation so that Awake sees its place in the hierarchy.
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                EngineLoop.s_Roots.Remove(root);
                if (root.m_IsAsset != parent.m_GameObject.m_IsAsset) MarkAsset(root, parent.m_GameObject.m_IsAsset);
                if (worldPositionStays && !setPose)
                {
                    Transform source = go.m_Transform;
                    t.rotation = source.rotation;
                    Vector3 worldScale = source.lossyScale, parentScale = parent.lossyScale;
                    t.m_LocalScale = new Vector3(worldScale.x / NonZero(parentScale.x), worldScale.y / NonZero(parentScale.y), worldScale.z / NonZero(parentScale.z));
                    t.position = source.position;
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

        static float NonZero(float f) { return f == 0f ? 1f : f; }

        static void MarkAsset(GameObject go, bool asset)
        {
            go.m_IsAsset = asset;
            foreach (Transform child in go.m_Transform.m_Children) MarkAsset(child.m_GameObject, asset);
        }

        /// <summary>The objects and components, new; the components built by their constructors (fields come later).</summary>
        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.m_Name, source.m_Transform is RectTransform);
            copy.m_IsAsset = EngineLoop.s_PrefabDepth > 0;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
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
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null) ((Behaviour)made).m_Enabled = behaviour.m_Enabled;
                copy.m_Components.Add(made);
                map[component] = made;
            }
            foreach (Transform child in source.m_Transform.m_Children)
                if (!child.m_Destroyed) CopyHierarchy(child.m_GameObject, to, map);
            return copy;
        }

        static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            foreach (FieldInfo field in CopiedFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        /// <summary>
        /// The fields Instantiate carries over: of a game script, those Unity serializes (public or [SerializeField]);
        /// of an engine stand-in component, all of them (its state stands for the serialized one).
        /// The engine's own bookkeeping (Object, Component, Behaviour, MonoBehaviour) is set by the copier.
        /// </summary>
        static FieldInfo[] CopiedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_CopiedFields.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                {
                    if (field.IsInitOnly || field.IsLiteral) continue;
                    if (t.Assembly == s_EngineAssembly || IsSerialized(field)) list.Add(field);
                }
            }
            fields = list.ToArray();
            s_CopiedFields[type] = fields;
            return fields;
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) return false;
            Type type = field.FieldType;
            if (typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            return true;
        }

        /// <summary>
        /// A field value for the copy: references into the copied hierarchy point at the copy; arrays, lists and
        /// serializable plain objects (and the stand-ins' own helper objects, such as event listener lists) are copied.
        /// </summary>
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            Object unityObject = value as Object;
            if (unityObject != null) return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Type) return value;
            if (map.TryGetValue(value, out mapped)) return mapped;

            Delegate action = value as Delegate;
            if (action != null) return CopyDelegate(action, map);

            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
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
            }
            bool ownType = type.Assembly == s_EngineAssembly || type.IsDefined(typeof(SerializableAttribute), false);
            if (!ownType || type.Assembly == typeof(object).Assembly || value is Coroutine || value is IEnumerator) return value;
            object clone = s_MemberwiseClone.Invoke(value, null);
            map[value] = clone;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                    if (!field.IsLiteral) field.SetValue(clone, CopyValue(field.GetValue(value), map));
            return clone;
        }

        /// <summary>A delegate whose target is inside the copied hierarchy calls the copy instead.</summary>
        static Delegate CopyDelegate(Delegate action, Dictionary<object, object> map)
        {
            Delegate[] calls = action.GetInvocationList();
            bool changed = false;
            for (int i = 0; i < calls.Length; i++)
            {
                object mapped;
                if (calls[i].Target != null && map.TryGetValue(calls[i].Target, out mapped))
                {
                    calls[i] = Delegate.CreateDelegate(calls[i].GetType(), mapped, calls[i].Method);
                    changed = true;
                }
            }
            return changed ? Delegate.Combine(calls) : action;
        }

        /// <summary>
        /// As Unity's serializer does for a new component: serialized fields left null get an empty value
        /// (strings "", arrays and lists empty, serializable plain classes such as AnimationCurve constructed).
        /// </summary>
        public static void InitSerializedFields(Component component)
        {
            for (Type t = component.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                if (t.Assembly == s_EngineAssembly) continue;
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                {
                    if (field.IsInitOnly || field.IsLiteral || !IsSerialized(field)) continue;
                    if (field.GetValue(component) != null) continue;
                    object empty = EmptyValue(field.FieldType);
                    if (empty != null) field.SetValue(component, empty);
                }
            }
        }

        static object EmptyValue(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray && type.GetArrayRank() == 1) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type)
                && (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == s_EngineAssembly)
                && type.Assembly != typeof(object).Assembly && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            return null;
        }
    }
}

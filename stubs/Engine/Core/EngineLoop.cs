// Unity engine stand-in (core): the frame loop and the scene registry of Unity's player. Not a Unity type: the host
// drives it (Frame, Advance, ApplicationPause, ApplicationQuit, RootObjects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 0.05f;

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Behaviour> s_StartQueue = new List<Behaviour>();
        static readonly List<Behaviour> s_Updaters = new List<Behaviour>();
        static readonly List<Behaviour> s_LateUpdaters = new List<Behaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();

        static readonly Predicate<Behaviour> s_IsDestroyed = b => b.m_Destroyed;
        static readonly Predicate<Coroutine> s_IsDone = c => c.m_Done;
        static readonly Predicate<Invocation> s_IsCancelled = i => i.cancelled;

        static bool s_NeedCompact;
        static bool s_InFrame;
        static int s_BuildDepth;
        internal static int s_PrefabDepth;

        // While a scene or prefab builder runs, Awake/OnEnable wait until it returns.
        internal static bool IsBuilding { get { return s_BuildDepth > 0 || s_PrefabDepth > 0; } }

        // The scene's root objects, DontDestroyOnLoad ones included (a copy).
        public static List<GameObject> RootObjects { get { return new List<GameObject>(s_Roots); } }

        // One frame: a requested scene load, Time, Start()s, Update(), Invoke timers, coroutines, LateUpdate(), Destroy()s.
        public static void Frame(float dt)
        {
            if (s_InFrame) throw new InvalidOperationException("EngineLoop.Frame called from inside a frame");
            s_InFrame = true;
            try
            {
                SceneManagement.SceneManager.LoadPendingScene();
                // Time moves by the dt the host passes in, not by measured wall-clock time as in
                // Unity's player.
                Time.Advance(dt);
                RunStarts();
                // No FixedUpdate or physics step runs in this frame, unlike Unity's player loop,
                // which calls FixedUpdate before Update.
                RunUpdates(s_Updaters, false);
                RunInvokes();
                RunCoroutines();
                RunUpdates(s_LateUpdaters, true);
                ProcessDestroys();
                PlayerPrefs.FlushIfDirty(false);
            }
            finally
            {
                s_InFrame = false;
            }
        }

        public static void Advance(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.0001);
            for (int i = 0; i < frames && !Application.s_IsQuitting; i++) Frame(FrameTime);
        }

        static void RunStarts()
        {
            for (int i = 0; i < s_StartQueue.Count; i++)
            {
                Behaviour behaviour = s_StartQueue[i];
                if (!behaviour.m_Destroyed && !behaviour.m_EnableCalled) continue;
                s_StartQueue.RemoveAt(i--);
                if (behaviour.m_Destroyed) continue;
                behaviour.m_Started = true;
                IEnumerator routine = Call(behaviour, behaviour.m_Methods.Start, null) as IEnumerator;
                MonoBehaviour script = behaviour as MonoBehaviour;
                if (routine != null && script != null && script.isActiveAndEnabled) script.StartCoroutine(routine);
            }
        }

        static void RunUpdates(List<Behaviour> list, bool late)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Behaviour behaviour = list[i];
                if (behaviour.m_Destroyed || !behaviour.m_EnableCalled || !behaviour.m_Started) continue;
                try
                {
                    if (late) behaviour.m_LateUpdate();
                    else behaviour.m_Update();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static void RunInvokes()
        {
            int count = s_Invokes.Count;
            for (int i = 0; i < count; i++)
            {
                Invocation invocation = s_Invokes[i];
                while (!invocation.cancelled && Time.time >= invocation.time)
                {
                    if (invocation.owner.m_Destroyed) invocation.cancelled = true;
                    else if (invocation.repeatRate > 0f) invocation.time += invocation.repeatRate;
                    else invocation.cancelled = true;
                    if (!invocation.owner.m_Destroyed && !CallByName(invocation.owner, invocation.methodName, null))
                        Debug.LogError("Trying to Invoke method: " + invocation.owner.GetType().Name + "." + invocation.methodName + " couldn't be called.");
                }
            }
            s_Invokes.RemoveAll(s_IsCancelled);
        }

        static void RunCoroutines()
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine coroutine = s_Coroutines[i];
                if (coroutine.m_Done) continue;
                if (coroutine.m_Owner.m_Destroyed || !coroutine.m_Owner.m_GameObject.activeInHierarchy) coroutine.Stop();
                else if (coroutine.IsReady()) coroutine.Step();
            }
            s_Coroutines.RemoveAll(s_IsDone);
        }

        // A coroutine ended: those waiting for it go on at once.
        internal static void ResumeWaitersOf(Coroutine finished)
        {
            for (int i = 0; i < s_Coroutines.Count; i++)
            {
                Coroutine coroutine = s_Coroutines[i];
                if (coroutine.m_WaitFor == finished && !coroutine.m_Done)
                {
                    coroutine.m_WaitFor = null;
                    coroutine.Step();
                }
            }
        }

        // The device pauses (true) or resumes (false) the app: OnApplicationFocus and OnApplicationPause by name.
        public static void ApplicationPause(bool paused)
        {
            if (paused)
            {
                Broadcast("OnApplicationFocus", false);
                Broadcast("OnApplicationPause", true);
                PlayerPrefs.FlushIfDirty(true);
            }
            else
            {
                Broadcast("OnApplicationPause", false);
                Broadcast("OnApplicationFocus", true);
            }
            ProcessDestroys();
        }

        // The app quits: OnApplicationQuit by name, then every object is destroyed (OnDisable, OnDestroy).
        public static void ApplicationQuit()
        {
            if (Application.s_IsQuitting) return;
            Application.s_IsQuitting = true;
            Broadcast("OnApplicationQuit", null);
            for (int pass = 0; pass < 10 && s_Roots.Count > 0; pass++) DestroyTogether(s_Roots.ToArray());
            s_PendingDestroy.Clear();
            PlayerPrefs.FlushIfDirty(true);
        }

        static void Broadcast(string message, object arg)
        {
            object[] args = arg == null ? null : new object[] { arg };
            foreach (Behaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Destroyed || !behaviour.m_GameObject.activeInHierarchy) continue;
                MethodInfo method = behaviour.m_Methods.Find(message, args == null ? 0 : 1);
                if (method != null) Call(behaviour, method, args);
            }
        }

        internal static void RegisterGameObject(GameObject go)
        {
            if (s_PrefabDepth > 0) go.m_IsAsset = true;
            else s_Roots.Add(go);
        }

        // A behaviour woke up: it joins the Start queue and the Update lists.
        internal static void AddBehaviour(Behaviour behaviour)
        {
            LifecycleMethods methods = behaviour.m_Methods;
            s_Behaviours.Add(behaviour);
            if (methods.Start != null) s_StartQueue.Add(behaviour);
            else behaviour.m_Started = true;
            if (methods.Update != null)
            {
                behaviour.m_Update = (Action)Delegate.CreateDelegate(typeof(Action), behaviour, methods.Update);
                s_Updaters.Add(behaviour);
            }
            if (methods.LateUpdate != null)
            {
                behaviour.m_LateUpdate = (Action)Delegate.CreateDelegate(typeof(Action), behaviour, methods.LateUpdate);
                s_LateUpdaters.Add(behaviour);
            }
        }

        internal static void BeginBuild() { s_BuildDepth++; }

        internal static void EndBuild() { s_BuildDepth--; }

        // After a builder: Awake/OnEnable for every active behaviour of the scene that has not had them.
        internal static void ActivateScene()
        {
            if (IsBuilding) return;
            foreach (GameObject root in s_Roots.ToArray())
                if (root.m_ActiveSelf) Activate(root);
        }

        // The object became active in the hierarchy: Awake/OnEnable down its hierarchy.
        internal static void Activate(GameObject go)
        {
            if (go.m_IsAsset || IsBuilding || go.m_Destroyed) return;
            foreach (Component component in go.m_Components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null || behaviour.m_Destroyed) continue;
                if (!go.activeInHierarchy) return;
                behaviour.Activate();
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.m_Transform) Activate(child.m_GameObject);
            }
        }

        // The object went inactive in the hierarchy: OnDisable down its hierarchy; its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            if (go.m_IsAsset) return;
            foreach (Component component in go.m_Components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.m_Destroyed) behaviour.Disable(true);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
        }

        // Components of the type on active objects of the scene.
        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject root in s_Roots.ToArray())
            {
                Component[] found = root.GetComponentsInChildren<Component>();
                foreach (Component component in found)
                {
                    if (!type.IsInstanceOfType(component)) continue;
                    result.Add(component);
                    if (firstOnly) return result;
                }
            }
            return result;
        }

        internal static void ScheduleDestroy(Object obj) { s_PendingDestroy.Add(obj); }

        static void ProcessDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] due = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in due) DestroyNow(obj);
            }
            if (!s_NeedCompact) return;
            s_NeedCompact = false;
            s_Behaviours.RemoveAll(s_IsDestroyed);
            s_Updaters.RemoveAll(s_IsDestroyed);
            s_LateUpdaters.RemoveAll(s_IsDestroyed);
            s_StartQueue.RemoveAll(s_IsDestroyed);
        }

        // Hierarchies go as in a scene unload: OnDisable everywhere, then OnDestroy everywhere, then they equal null.
        internal static void DestroyTogether(GameObject[] roots)
        {
            foreach (GameObject root in roots) root.m_BeingDestroyed = true;
            foreach (GameObject root in roots)
                if (!root.m_Destroyed && root.activeInHierarchy) Deactivate(root);
            foreach (GameObject root in roots)
                if (!root.m_Destroyed) CallOnDestroy(root);
            foreach (GameObject root in roots)
            {
                if (root.m_Destroyed) continue;
                MarkDestroyed(root);
                if (root.m_Transform.m_Parent != null) root.m_Transform.m_Parent.m_Children.Remove(root.m_Transform);
                else s_Roots.Remove(root);
            }
            s_NeedCompact = true;
        }

        static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (!go.m_BeingDestroyed) DestroyTogether(new GameObject[] { go });
                return;
            }
            Component component = obj as Component;
            if (component == null)
            {
                obj.m_Destroyed = true;
                return;
            }
            // Destroying a Transform is silently ignored here, while Unity refuses it and logs an
            // error.
            if (component is Transform) return;
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                behaviour.Disable(true);
                if (behaviour.m_Awakened && behaviour.m_Methods.OnDestroy != null) Call(behaviour, behaviour.m_Methods.OnDestroy, null);
            }
            component.m_Destroyed = true;
            component.m_GameObject.m_Components.Remove(component);
            s_NeedCompact = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null || behaviour.m_Destroyed || !behaviour.m_Awakened) continue;
                if (behaviour is MonoBehaviour) ((MonoBehaviour)behaviour).StopAllCoroutines();
                if (behaviour.m_Methods.OnDestroy != null) Call(behaviour, behaviour.m_Methods.OnDestroy, null);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) CallOnDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component component in go.m_Components)
            {
                component.m_Destroyed = true;
                if (component is MonoBehaviour) ((MonoBehaviour)component).StopAllCoroutines();
            }
            foreach (Transform child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
        }

        // Calls a method found by reflection; what it throws is logged, as Unity does.
        internal static object Call(Behaviour target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // Calls the named method (any access level) with the value, or without it; false when there is none.
        internal static bool CallByName(MonoBehaviour target, string methodName, object value)
        {
            LifecycleMethods methods = LifecycleMethods.Of(target.GetType());
            MethodInfo method = value != null ? methods.Find(methodName, 1) ?? methods.Find(methodName, 0)
                : methods.Find(methodName, 0) ?? methods.Find(methodName, 1);
            if (method == null) return false;
            object[] args = null;
            if (method.GetParameters().Length == 1)
            {
                Type parameterType = method.GetParameters()[0].ParameterType;
                args = new object[] { value == null && parameterType.IsValueType ? Activator.CreateInstance(parameterType) : value };
            }
            Call(target, method, args);
            return true;
        }

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
            public float repeatRate;
            public bool cancelled;

            public Invocation(MonoBehaviour owner, string methodName, float time, float repeatRate)
            {
                this.owner = owner;
                this.methodName = methodName;
                this.time = time;
                this.repeatRate = repeatRate;
            }
        }
    }

    // The messages Unity calls by name on a behaviour type, looked up once per type (any access level).
    internal sealed class LifecycleMethods
    {
        static readonly Dictionary<Type, LifecycleMethods> s_Cache = new Dictionary<Type, LifecycleMethods>();

        readonly Type m_Type;
        readonly Dictionary<string, MethodInfo> m_ByName = new Dictionary<string, MethodInfo>();

        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;

        public static LifecycleMethods Of(Type type)
        {
            LifecycleMethods methods;
            if (!s_Cache.TryGetValue(type, out methods)) s_Cache[type] = methods = new LifecycleMethods(type);
            return methods;
        }

        LifecycleMethods(Type type)
        {
            m_Type = type;
            Awake = Message("Awake");
            OnEnable = Message("OnEnable");
            Start = Find("Start", 0);
            Update = Message("Update");
            LateUpdate = Message("LateUpdate");
            OnDisable = Message("OnDisable");
            OnDestroy = Message("OnDestroy");
        }

        MethodInfo Message(string name)
        {
            MethodInfo method = Find(name, 0);
            return method != null && method.ReturnType == typeof(void) ? method : null;
        }

        // The instance method of that name and parameter count, the most derived first.
        public MethodInfo Find(string name, int parameterCount)
        {
            string key = name + "/" + parameterCount;
            MethodInfo found;
            if (m_ByName.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = m_Type; type != typeof(Object) && found == null; type = type.BaseType)
                foreach (MethodInfo method in type.GetMethods(flags))
                    if (method.Name == name && method.GetParameters().Length == parameterCount && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
            m_ByName[key] = found;
            return found;
        }
    }
}

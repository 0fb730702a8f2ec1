// Unity engine stand-in (core): the frame loop and the scene registry that Unity's player keeps. Not a Unity
// type: the host drives it (Frame, Advance, ApplicationPause, ApplicationQuit, RootObjects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Simulated length of one frame used by Advance.</summary>
        public static float FrameTime = 0.05f;

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Behaviour> s_StartQueue = new List<Behaviour>();
        static readonly List<Behaviour> s_Updaters = new List<Behaviour>();
        static readonly List<Behaviour> s_LateUpdaters = new List<Behaviour>();
        static readonly List<Behaviour> s_FixedUpdaters = new List<Behaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroy = new List<KeyValuePair<Object, float>>();

        static readonly Predicate<Behaviour> s_IsDestroyed = b => b.m_Destroyed;
        static readonly Predicate<Coroutine> s_IsDone = c => c.m_Done;
        static readonly Predicate<Invocation> s_IsCancelled = i => i.cancelled;

        static bool s_NeedCompact;
        static bool s_InFrame;
        static int s_BuildDepth;
        internal static int s_PrefabDepth;

        /// <summary>True while a scene or prefab builder runs: Awake/OnEnable wait until it returns.</summary>
        public static bool IsBuilding { get { return s_BuildDepth > 0 || s_PrefabDepth > 0; } }

        /// <summary>Set by Application.Quit(); the host ends when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The scene's root objects, DontDestroyOnLoad ones included (a copy).</summary>
        public static List<GameObject> RootObjects { get { return new List<GameObject>(s_Roots); } }

        #region Frames

        /// <summary>
        /// One frame: a pending scene load, Time, Start() for new behaviours, Update(), Invoke timers, coroutines,
        /// LateUpdate(), end-of-frame coroutines, then the Destroy()s due.
        /// </summary>
        public static void Frame(float dt)
        {
            if (s_InFrame) throw new InvalidOperationException("EngineLoop.Frame called from inside a frame");
            s_InFrame = true;
            try
            {
                SceneManagement.SceneManager.LoadPendingScene();
                Time.Advance(dt);
                RunStarts();
                RunUpdates(s_FixedUpdaters, 2);
                RunUpdates(s_Updaters, 0);
                RunInvokes();
                RunCoroutines();
                RunUpdates(s_LateUpdaters, 1);
                RunEndOfFrameCoroutines();
                ProcessDestroys();
                Compact();
                Input.EndFrame();
                PlayerPrefs.FlushIfDirty(false);
            }
            finally
            {
                s_InFrame = false;
            }
            if (QuitRequested && !Application.s_IsQuitting) ApplicationQuit();
        }

        /// <summary>Frames of FrameTime until the given simulated seconds have passed.</summary>
        public static void Advance(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.0001);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame(FrameTime);
        }

        static void RunStarts()
        {
            for (int i = 0; i < s_StartQueue.Count; i++)
            {
                Behaviour behaviour = s_StartQueue[i];
                if (behaviour.m_Destroyed)
                {
                    s_StartQueue.RemoveAt(i--);
                    continue;
                }
                if (!behaviour.m_EnableCalled) continue;
                s_StartQueue.RemoveAt(i--);
                behaviour.m_Started = true;
                IEnumerator routine = Call(behaviour, behaviour.m_Methods.Start, null) as IEnumerator;
                MonoBehaviour script = behaviour as MonoBehaviour;
                if (routine != null && script != null && !script.m_Destroyed && script.m_GameObject.activeInHierarchy)
                    script.StartCoroutine(routine);
            }
        }

        static void RunUpdates(List<Behaviour> list, int which)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Behaviour behaviour = list[i];
                if (behaviour.m_Destroyed || !behaviour.m_EnableCalled || !behaviour.m_Started) continue;
                try
                {
                    if (which == 0) behaviour.m_Update();
                    else if (which == 1) behaviour.m_LateUpdate();
                    else behaviour.m_FixedUpdate();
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
            if (count == 0) return;
            for (int i = 0; i < count; i++)
            {
                Invocation invocation = s_Invokes[i];
                for (int guard = 0; guard < 1000 && !invocation.cancelled && Time.time >= invocation.time; guard++)
                {
                    if (invocation.owner.m_Destroyed)
                    {
                        invocation.cancelled = true;
                        break;
                    }
                    if (invocation.repeatRate > 0f) invocation.time += invocation.repeatRate;
                    else invocation.cancelled = true;
                    if (!CallByName(invocation.owner, invocation.methodName, null, false))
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
                MonoBehaviour owner = coroutine.m_Owner;
                if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
                {
                    coroutine.Stop();
                    continue;
                }
                if (coroutine.IsReady()) coroutine.Step();
            }
        }

        static void RunEndOfFrameCoroutines()
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine coroutine = s_Coroutines[i];
                if (coroutine.m_Done || !coroutine.m_EndOfFrame) continue;
                coroutine.Step();
            }
        }

        /// <summary>A coroutine ended: the coroutines waiting for it go on at once.</summary>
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

        static void Compact()
        {
            s_Coroutines.RemoveAll(s_IsDone);
            if (!s_NeedCompact) return;
            s_NeedCompact = false;
            s_Behaviours.RemoveAll(s_IsDestroyed);
            s_Updaters.RemoveAll(s_IsDestroyed);
            s_LateUpdaters.RemoveAll(s_IsDestroyed);
            s_FixedUpdaters.RemoveAll(s_IsDestroyed);
            s_StartQueue.RemoveAll(s_IsDestroyed);
        }

        #endregion

        #region Application events

        /// <summary>The device pauses (true) or resumes (false) the app: OnApplicationFocus and OnApplicationPause by name.</summary>
        public static void ApplicationPause(bool paused)
        {
            Application.s_IsFocused = !paused;
            if (paused)
            {
                Broadcast(b => b.m_Methods.OnApplicationFocus, false);
                Broadcast(b => b.m_Methods.OnApplicationPause, true);
                PlayerPrefs.FlushIfDirty(true);
            }
            else
            {
                Broadcast(b => b.m_Methods.OnApplicationPause, false);
                Broadcast(b => b.m_Methods.OnApplicationFocus, true);
            }
            ProcessDestroys();
        }

        /// <summary>The app quits: OnApplicationQuit by name, then every object is destroyed (OnDisable, OnDestroy).</summary>
        public static void ApplicationQuit()
        {
            if (Application.s_IsQuitting) return;
            Application.s_IsQuitting = true;
            Broadcast(b => b.m_Methods.OnApplicationQuit, null);
            for (int pass = 0; pass < 10 && s_Roots.Count > 0; pass++)
                DestroyTogether(s_Roots.ToArray());
            s_PendingDestroy.Clear();
            s_TimedDestroy.Clear();
            PlayerPrefs.FlushIfDirty(true);
            QuitRequested = true;
        }

        static void Broadcast(Func<Behaviour, MethodInfo> method, object arg)
        {
            object[] args = arg == null ? null : new object[] { arg };
            foreach (Behaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Destroyed || !behaviour.m_GameObject.activeInHierarchy) continue;
                MethodInfo info = method(behaviour);
                if (info == null) continue;
                Call(behaviour, info, info.GetParameters().Length == 1 ? args : null);
            }
        }

        #endregion

        #region Registry

        internal static void RegisterGameObject(GameObject go)
        {
            if (s_PrefabDepth > 0) go.m_IsAsset = true;
            else s_Roots.Add(go);
        }

        /// <summary>A behaviour woke up: it joins the Start queue and the Update lists.</summary>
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
            if (methods.FixedUpdate != null)
            {
                behaviour.m_FixedUpdate = (Action)Delegate.CreateDelegate(typeof(Action), behaviour, methods.FixedUpdate);
                s_FixedUpdaters.Add(behaviour);
            }
        }

        internal static void BeginBuild() { s_BuildDepth++; }

        internal static void EndBuild() { s_BuildDepth--; }

        /// <summary>Awake/OnEnable for every active behaviour of the scene that has not had them (after a builder).</summary>
        internal static void ActivateScene()
        {
            if (IsBuilding) return;
            foreach (GameObject root in s_Roots.ToArray())
                if (root.m_ActiveSelf) Activate(root);
        }

        /// <summary>The object became active in the hierarchy: Awake/OnEnable down its hierarchy.</summary>
        internal static void Activate(GameObject go)
        {
            if (go.m_IsAsset || IsBuilding || go.m_Destroyed) return;
            Component[] components = go.m_Components.ToArray();
            foreach (Component component in components)
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null || behaviour.m_Destroyed) continue;
                if (!go.activeInHierarchy) return;
                behaviour.Activate();
            }
            Transform[] children = go.m_Transform.m_Children.ToArray();
            foreach (Transform child in children)
            {
                if (!go.activeInHierarchy) return;
                if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.m_Transform) Activate(child.m_GameObject);
            }
        }

        /// <summary>The object went inactive in the hierarchy: OnDisable down its hierarchy, coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            if (go.m_IsAsset) return;
            Component[] components = go.m_Components.ToArray();
            foreach (Component component in components)
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.m_Destroyed) behaviour.Disable(true);
            }
            Transform[] children = go.m_Transform.m_Children.ToArray();
            foreach (Transform child in children)
                if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
        }

        /// <summary>Active components of the type in the scene (FindObjectOfType(s)).</summary>
        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject root in s_Roots.ToArray())
            {
                CollectObjects(root, type, firstOnly, result);
                if (firstOnly && result.Count > 0) break;
            }
            return result;
        }

        static void CollectObjects(GameObject go, Type type, bool firstOnly, List<Object> result)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return;
            if (type.IsInstanceOfType(go)) result.Add(go);
            foreach (Component component in go.m_Components)
            {
                if (firstOnly && result.Count > 0) return;
                if (!component.m_Destroyed && type.IsInstanceOfType(component)) result.Add(component);
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (firstOnly && result.Count > 0) return;
                CollectObjects(child.m_GameObject, type, firstOnly, result);
            }
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t <= 0f) s_PendingDestroy.Add(obj);
            else s_TimedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>Carries out the Destroy() calls that are due (the frame does it at its end).</summary>
        public static void ProcessDestroys()
        {
            for (int i = 0; i < s_TimedDestroy.Count; i++)
            {
                if (Time.time >= s_TimedDestroy[i].Value)
                {
                    s_PendingDestroy.Add(s_TimedDestroy[i].Key);
                    s_TimedDestroy.RemoveAt(i--);
                }
            }
            while (s_PendingDestroy.Count > 0)
            {
                Object[] due = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in due)
                    DestroyNow(obj);
            }
        }

        /// <summary>
        /// Destroys whole hierarchies as a scene unload does: first OnDisable everywhere, then OnDestroy everywhere,
        /// and only then do they equal null (so the teardown of one still finds the others).
        /// </summary>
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
                Transform parent = root.m_Transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(root.m_Transform);
                else s_Roots.Remove(root);
            }
            s_NeedCompact = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                if (component is Transform && component.m_GameObject != null)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(component);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_BeingDestroyed) return;
            go.m_BeingDestroyed = true;
            if (go.activeInHierarchy) Deactivate(go);
            CallOnDestroy(go);
            if (go.m_Destroyed) return;
            MarkDestroyed(go);
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            else s_Roots.Remove(go);
            s_NeedCompact = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            Component[] components = go.m_Components.ToArray();
            foreach (Component component in components)
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null || behaviour.m_Destroyed || !behaviour.m_Awakened) continue;
                if (behaviour is MonoBehaviour) ((MonoBehaviour)behaviour).StopAllCoroutines();
                if (behaviour.m_Methods.OnDestroy != null) Call(behaviour, behaviour.m_Methods.OnDestroy, null);
            }
            Transform[] children = go.m_Transform.m_Children.ToArray();
            foreach (Transform child in children)
                CallOnDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component component in go.m_Components)
            {
                component.m_Destroyed = true;
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null) behaviour.StopAllCoroutines();
            }
            foreach (Transform child in go.m_Transform.m_Children)
                MarkDestroyed(child.m_GameObject);
        }

        static void DestroyComponent(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                behaviour.Disable(true);
                if (behaviour.m_Awakened && behaviour.m_Methods.OnDestroy != null)
                    Call(behaviour, behaviour.m_Methods.OnDestroy, null);
            }
            component.m_Destroyed = true;
            if (component.m_GameObject != null) component.m_GameObject.m_Components.Remove(component);
            s_NeedCompact = true;
        }

        #endregion

        #region Calls by name

        /// <summary>Calls a method found by reflection; an exception it throws is logged, as Unity does.</summary>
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

        /// <summary>Calls the named method (any access level) with the value or without; false when there is none.</summary>
        internal static bool CallByName(MonoBehaviour target, string methodName, object value, bool allowArgument)
        {
            LifecycleMethods methods = LifecycleMethods.Of(target.GetType());
            MethodInfo method = null;
            if (allowArgument && value != null) method = methods.Find(methodName, 1);
            if (method == null) method = methods.Find(methodName, 0);
            if (method == null && allowArgument) method = methods.Find(methodName, 1);
            if (method == null) return false;
            object[] args = null;
            if (method.GetParameters().Length == 1)
            {
                Type parameterType = method.GetParameters()[0].ParameterType;
                object arg = value;
                if (arg == null && parameterType.IsValueType) arg = Activator.CreateInstance(parameterType);
                args = new object[] { arg };
            }
            Call(target, method, args);
            return true;
        }

        #endregion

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

    /// <summary>The messages Unity calls by name on a behaviour type, looked up once per type (any access level).</summary>
    internal sealed class LifecycleMethods
    {
        static readonly Dictionary<Type, LifecycleMethods> s_Cache = new Dictionary<Type, LifecycleMethods>();

        readonly Type m_Type;
        readonly Dictionary<string, MethodInfo> m_ByName = new Dictionary<string, MethodInfo>();

        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        public MethodInfo OnApplicationPause, OnApplicationQuit, OnApplicationFocus;

        public static LifecycleMethods Of(Type type)
        {
            LifecycleMethods methods;
            if (!s_Cache.TryGetValue(type, out methods))
            {
                methods = new LifecycleMethods(type);
                s_Cache[type] = methods;
            }
            return methods;
        }

        LifecycleMethods(Type type)
        {
            m_Type = type;
            Awake = Message("Awake", 0);
            OnEnable = Message("OnEnable", 0);
            Start = Message("Start", 0);
            Update = Message("Update", 0);
            LateUpdate = Message("LateUpdate", 0);
            FixedUpdate = Message("FixedUpdate", 0);
            OnDisable = Message("OnDisable", 0);
            OnDestroy = Message("OnDestroy", 0);
            OnApplicationPause = Message("OnApplicationPause", 1);
            OnApplicationQuit = Message("OnApplicationQuit", 0);
            OnApplicationFocus = Message("OnApplicationFocus", 1);
        }

        /// <summary>A message method: declared below MonoBehaviour; Update-like ones must return void.</summary>
        MethodInfo Message(string name, int parameterCount)
        {
            MethodInfo method = Find(name, parameterCount);
            if (method == null || method.DeclaringType == typeof(MonoBehaviour) || method.IsStatic) return null;
            if (method.ReturnType != typeof(void) && name != "Start") return null;
            return method;
        }

        /// <summary>The instance method of that name and parameter count, the most derived first.</summary>
        public MethodInfo Find(string name, int parameterCount)
        {
            string key = name + "/" + parameterCount;
            MethodInfo found;
            if (m_ByName.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = m_Type; type != null && type != typeof(object) && found == null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags))
                {
                    if (method.Name == name && method.GetParameters().Length == parameterCount && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
            }
            m_ByName[key] = found;
            return found;
        }
    }
}

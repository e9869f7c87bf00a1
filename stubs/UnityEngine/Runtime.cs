// Stand-in for Unity's player loop and scene loading: the host-facing Runtime (scenes, Build, Prefab, Tick, Roots, Quit, Reset) and script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Does Unity's part for the host and tests. Everything runs on the caller's thread.
    /// </summary>
    public static partial class Runtime
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        internal static string s_PendingLoad;
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> s_AwakeQueue = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int s_BuildDepth, s_Frame;
        static bool s_InFrame, s_InEndOfFrame;

        internal static bool Building { get { return s_BuildDepth > 0; } }

        /// <summary>Registers the code that builds a scene, as a scene file would hold it.</summary>
        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

        /// <summary>Loads at once: destroys every scene object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(string name)
        {
            if (!s_Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject root in Roots)
                if (!root.m_KeepOnLoad) DestroyNow(root);
            Build(build);
        }

        /// <summary>
        /// Runs build; objects and components it creates get Awake then OnEnable only after it returns
        /// (per component, in creation order), as after Unity deserialises a scene. Widget setters
        /// only store their value meanwhile.
        /// </summary>
        public static void Build(Action build)
        {
            s_BuildDepth++;
            try { build(); }
            finally
            {
                if (--s_BuildDepth == 0)
                {
                    MonoBehaviour[] queued = s_AwakeQueue.ToArray();
                    s_AwakeQueue.Clear();
                    foreach (MonoBehaviour mb in queued) { mb.m_Queued = false; Refresh(mb); }
                }
            }
        }

        /// <summary>
        /// Marks root and its whole tree as an asset: never awakened, enabled, started or updated, not
        /// found by Find, FindObjectOfType or Roots, kept by scene loads. Instantiate makes live copies.
        /// Create it inside a Build (or mark the root before adding components) so no Awake runs first.
        /// </summary>
        public static GameObject Prefab(GameObject root)
        {
            root.m_PrefabRoot = true;
            return root;
        }

        /// <summary>Scene root objects, active and inactive (prefabs and destroyed objects excluded).</summary>
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                return s_Objects.FindAll(go => !go.m_Destroyed && go.m_Transform.m_Parent is null && !go.m_PrefabRoot);
            }
        }

        /// <summary>
        /// One frame: Start, Update, due Invokes, due coroutines, then the end of the frame
        /// (WaitForEndOfFrame coroutines, deferred Destroy, a pending LoadLevel).
        /// </summary>
        public static void Tick(float deltaTime)
        {
            s_Frame++;
            s_InFrame = true;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            try
            {
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_EnabledState || mb.m_Destroyed || mb.m_Started) continue;
                    mb.m_Started = true;
                    if (CallMessage(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
                }
                // Only Update is sent each frame here; Unity also sends LateUpdate after Update
                // and FixedUpdate on its fixed step, and this stub calls neither.
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (mb.m_EnabledState && !mb.m_Destroyed && mb.m_Started) CallMessage(mb, "Update");
                RunInvokes();
                foreach (Coroutine co in s_Coroutines.ToArray())
                    if (IsDue(co, false)) Step(co);
                s_InEndOfFrame = true;
                foreach (Coroutine co in s_Coroutines.ToArray())
                    if (IsDue(co, true)) Step(co);
                while (s_DestroyQueue.Count > 0)
                {
                    Object[] queued = s_DestroyQueue.ToArray();
                    s_DestroyQueue.Clear();
                    foreach (Object o in queued) DestroyNow(o);
                }
                if (s_PendingLoad != null)
                {
                    string scene = s_PendingLoad;
                    s_PendingLoad = null;
                    LoadScene(scene);
                }
            }
            finally
            {
                s_InFrame = s_InEndOfFrame = false;
                Input.EndFrame();
                s_Objects.RemoveAll(go => go.m_Destroyed);
                s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
                s_Coroutines.RemoveAll(co => co.m_Stopped || co.m_Finished);
                s_Invokes.RemoveAll(i => i.m_Target.m_Destroyed);
            }
        }

        /// <summary>Sends OnApplicationQuit to every live script.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awakened && !mb.m_Destroyed) CallMessage(mb, "OnApplicationQuit");
        }

        /// <summary>
        /// For tests: destroys every object now (DontDestroyOnLoad ones and prefabs too, with
        /// OnDisable/OnDestroy), clears coroutines, invokes, pending loads and registered scenes,
        /// and resets Time and Input.
        /// </summary>
        public static void Reset()
        {
            s_BuildDepth = 0;
            for (int pass = 0; pass < 2; pass++)
                foreach (GameObject go in s_Objects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent is null) DestroyNow(go);
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_AwakeQueue.Clear();
            s_Scenes.Clear();
            s_PendingLoad = null;
            s_Frame = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Forget();
        }

        // ---- lifecycle ----

        /// <summary>Brings a script's Awake/OnEnable/OnDisable state in line with its object and enabled flag.</summary>
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed || mb.m_GameObject is null || mb.m_GameObject.IsPrefab) return;
            if (s_BuildDepth > 0)
            {
                if (!mb.m_Queued) { mb.m_Queued = true; s_AwakeQueue.Add(mb); }
                return;
            }
            GameObject go = mb.m_GameObject;
            if (!go.activeInHierarchy)
            {
                if (mb.m_EnabledState) { mb.m_EnabledState = false; CallMessage(mb, "OnDisable"); }
                StopCoroutines(mb);
                return;
            }
            if (!mb.m_Awakened)
            {
                mb.m_Awakened = true;
                CallMessage(mb, "Awake");
                if (mb.m_Destroyed || !go.activeInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_EnabledState) { mb.m_EnabledState = true; CallMessage(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.m_EnabledState) { mb.m_EnabledState = false; CallMessage(mb, "OnDisable"); }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray()) Refresh(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
        }

        internal static void QueueDestroy(Object o)
        {
            if (o is null || o.m_Destroyed) return;
            if (o is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead.");
                return;
            }
            if (o is GameObject go)
            {
                if (go.m_DestroyQueued) return;
                go.m_DestroyQueued = true;
            }
            else if (s_DestroyQueue.Contains(o)) return;
            s_DestroyQueue.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_EnabledState) { mb.m_EnabledState = false; CallMessage(mb, "OnDisable"); }
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awakened && !mb.m_Destroyed) CallMessage(mb, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components)
                    {
                        c.m_Destroyed = true;
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
                Transform parent = go.m_Transform.m_Parent;
                if (!(parent is null)) parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_EnabledState) { mb.m_EnabledState = false; CallMessage(mb, "OnDisable"); }
                    if (mb.m_Awakened) CallMessage(mb, "OnDestroy");
                    StopCoroutines(mb);
                }
                c.m_Destroyed = true;
                c.m_GameObject?.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, into);
        }

        // ---- messages by name ----

        /// <summary>Methods of that name, private and inherited ones included, most derived first.</summary>
        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
                s_Methods[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Found = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Cached, as messages such as Update are looked up every frame.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (!s_Found.TryGetValue((type, name, parameterCount), out MethodInfo found))
            {
                foreach (MethodInfo m in Methods(type, name))
                    if (found == null && m.GetParameters().Length == parameterCount) found = m;
                s_Found[(type, name, parameterCount)] = found;
            }
            return found;
        }

        /// <summary>Calls m; an exception is logged with its stack and does not propagate (as Unity).</summary>
        internal static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { LogException(e); return null; }
        }

        static object CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Call(mb, m, null);
        }

        /// <summary>As Unity: not sent to inactive objects (nor to prefabs).</summary>
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            if (go.m_Destroyed || !go.activeInHierarchy || go.IsPrefab) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                MethodInfo one = FindMethod(mb.GetType(), name, 1), none = FindMethod(mb.GetType(), name, 0);
                MethodInfo m = hasValue ? one ?? none : none ?? one;
                if (m == null) continue;
                object[] args = null;
                if (m == one) args = new[] { Coerce(value, one.GetParameters()[0].ParameterType) };
                Call(mb, m, args);
            }
        }

        static object Coerce(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return value;
        }

        /// <summary>
        /// Script exceptions reach the log as plain error text here, whereas Unity logs them with
        /// the Exception log type.
        /// </summary>
        internal static void LogException(Exception e) { Debug.LogError(e.ToString()); }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_Destroyed || owner.m_GameObject is null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.m_GameObject?.m_Name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co.m_Owner == owner) co.m_Stopped = true;
        }

        static bool IsDue(Coroutine co, bool endOfFrame)
        {
            if (co.m_Stopped || co.m_Finished || s_Frame < co.m_ResumeFrame) return false;
            if (co.m_EndOfFrame || endOfFrame) return co.m_EndOfFrame && endOfFrame;
            if (co.m_WaitingOn != null) return false;
            if (co.m_Www != null) return co.m_Www.isDone;
            return Time.s_Time + 1e-6 >= co.m_ResumeTime;
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine co)
        {
            if (co.m_Stopped || co.m_Finished) return;
            if (co.m_Owner.m_Destroyed) { co.m_Stopped = true; return; }
            co.m_EndOfFrame = false;
            co.m_Www = null;
            co.m_WaitingOn = null;
            co.m_ResumeTime = 0;
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (co.m_Stopped) return;
            if (!more)
            {
                co.m_Finished = true;
                foreach (Coroutine waiter in co.m_Waiters.ToArray())
                    if (waiter.m_WaitingOn == co) Step(waiter);
                return;
            }
            co.m_ResumeFrame = s_Frame + 1;
            switch (co.m_Routine.Current)
            {
                case WaitForSeconds wait:
                    co.m_ResumeTime = Time.s_Time + wait.m_Seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.m_EndOfFrame = true;
                    if (s_InFrame && !s_InEndOfFrame) co.m_ResumeFrame = s_Frame;
                    break;
                case WWW www:
                    co.m_Www = www;
                    break;
                case Coroutine nested:
                    WaitFor(co, nested);
                    break;
                case IEnumerator nested:
                    WaitFor(co, StartCoroutine(co.m_Owner, nested, null));
                    break;
            }
        }

        static void WaitFor(Coroutine co, Coroutine nested)
        {
            if (nested == null || nested.m_Finished) return;
            co.m_WaitingOn = nested;
            nested.m_Waiters.Add(co);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string name, float delay, float repeatRate)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeCall { m_Target = target, m_Method = m, m_Due = Time.s_Time + delay, m_Rate = repeatRate });
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(call) || Time.s_Time + 1e-6 < call.m_Due) continue;
                if (call.m_Target.m_Destroyed) { s_Invokes.Remove(call); continue; }
                if (call.m_Rate > 0) call.m_Due += call.m_Rate;
                else s_Invokes.Remove(call);
                Call(call.m_Target, call.m_Method, null);
            }
        }
    }

    internal sealed class InvokeCall
    {
        internal MonoBehaviour m_Target;
        internal MethodInfo m_Method;
        internal double m_Due;
        internal float m_Rate;
    }
}

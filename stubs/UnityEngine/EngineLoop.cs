// Stand-in for the engine's player loop. There is no engine here: the host and the tests call
// EngineLoop.Frame() or Run(seconds) to play frames of a fixed simulated length (deterministic, no
// wall clock). Each frame: fixed steps (FixedUpdate, physics), Start, Update, Invoke and coroutines,
// animators, LateUpdate, end of frame (WaitForEndOfFrame, Destroy, scene loads). It also holds the
// object registry, the life-cycle calls and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>The simulated length of one frame, in seconds.</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Exceptions thrown by the game's code during a frame (logged, as the engine does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Raised by Reset so that other stand-ins can drop their state.</summary>
        public static event Action OnReset;

        /// <summary>Per fixed step, after FixedUpdate (the physics stand-in integrates here).</summary>
        public static event Action<float> OnFixedStep;

        /// <summary>Per frame, after Update and Invoke (the service stand-ins answer their requests here).</summary>
        public static event Action OnFrame;

        /// <summary>Per frame, after the coroutines (the animator stand-in advances here).</summary>
        public static event Action<float> OnAnimate;

        static readonly List<GameObject> s_All = new List<GameObject>();
        static readonly List<(Object obj, float at)> s_Destroy = new List<(Object, float)>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<GameObject> s_PendingActivation = new List<GameObject>();
        static int s_DeferDepth;

        internal static bool BuildingAsset;

        class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }

        // ---------------------------------------------------------------- frames

        public static void Frame()
        {
            Time.Advance(FrameTime);
            CallStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.BeginFixed();
                foreach (MonoBehaviour mb in Live()) Call(mb, mb.m_Messages.FixedUpdate);
                Guard(() => OnFixedStep?.Invoke(Time.fixedDeltaTime));
                Resume(c => c.Waiting is WaitForFixedUpdate);
                Time.EndFixed();
            }
            CallStarts();
            CompleteOperations();
            foreach (MonoBehaviour mb in Live()) Call(mb, mb.m_Messages.Update);
            RunInvokes();
            Guard(() => OnFrame?.Invoke());
            Resume(c => c.Waiting == null || (c.Waiting is WaitForSeconds && Time.time + 1e-5f >= c.ResumeTime)
                        || (c.Waiting is CustomYieldInstruction y && !Safe(() => y.keepWaiting))
                        || (c.Waiting is AsyncOperation op && op.isDone)
                        || (c.Waiting is Coroutine child && child.Done));
            Guard(() => OnAnimate?.Invoke(Time.deltaTime));
            foreach (MonoBehaviour mb in Live()) Call(mb, mb.m_Messages.LateUpdate);
            // Coroutines waiting on WaitForEndOfFrame resume before RunDestroys, so an object
            // passed to Destroy earlier in this frame still exists for them. In Unity such objects
            // are gone before rendering, so before end-of-frame coroutines resume. A Destroy
            // called from one of these coroutines also takes effect in this same frame here.
            Resume(c => c.Waiting is WaitForEndOfFrame);
            RunDestroys();
            SceneManager.EndOfFrame();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameTime - 1e-3f);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Plays frames until the condition holds or the time runs out; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0f; t <= maxSeconds; t += FrameTime)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>Drops every object, coroutine, scene and timer, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_All)
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_All.Clear();
            s_Destroy.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingActivation.Clear();
            s_NextFrame.Clear();
            s_DeferDepth = 0;
            BuildingAsset = false;
            Errors.Clear();
            Time.Reset();
            OnReset?.Invoke();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject go in s_All.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_EnableCalled && go.activeInHierarchy) yield return mb;
            }
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.m_Started) continue;
                mb.m_Started = true;
                MethodInfo start = mb.m_Messages.Start;
                if (start == null) continue;
                object result = Call(mb, start);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        static bool Safe(Func<bool> f)
        {
            try { return f(); }
            catch (Exception e) { Report(e); return false; }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Errors.Add(e);
            Debug.LogException(e);
        }

        // ---------------------------------------------------------------- messages

        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, OnDisable, Start, Update, FixedUpdate, LateUpdate, OnDestroy;
            static readonly Dictionary<Type, Messages> s_ByType = new Dictionary<Type, Messages>();

            public static Messages For(Type t)
            {
                if (s_ByType.TryGetValue(t, out Messages m)) return m;
                m = new Messages
                {
                    Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), OnDisable = Find(t, "OnDisable"),
                    Start = Find(t, "Start"), Update = Find(t, "Update"), FixedUpdate = Find(t, "FixedUpdate"),
                    LateUpdate = Find(t, "LateUpdate"), OnDestroy = Find(t, "OnDestroy"),
                };
                s_ByType[t] = m;
                return m;
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type t, string name, int args = 0)
        {
            if (s_Methods.TryGetValue((t, name, args), out MethodInfo mi)) return mi;
            for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                mi = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
                if (mi != null) break;
            }
            s_Methods[(t, name, args)] = mi;
            return mi;
        }

        static object Call(MonoBehaviour mb, MethodInfo mi, params object[] args)
        {
            if (mi == null || mb.m_Destroyed) return null;
            try { return mi.Invoke(mb, args.Length == 0 ? null : args); }
            catch (Exception e) { Report(e); return null; }
        }

        /// <summary>Calls a message method by name (as SendMessage does); says whether the behaviour has it.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo mi = value != null ? Find(mb.GetType(), name, 1) ?? Find(mb.GetType(), name) : Find(mb.GetType(), name) ?? Find(mb.GetType(), name, 1);
            if (mi == null) return false;
            Call(mb, mi, mi.GetParameters().Length == 1 ? new[] { value } : new object[0]);
            return true;
        }

        /// <summary>Calls a method by name and returns what it returns (StartCoroutine(string)).</summary>
        internal static object CallMethod(MonoBehaviour mb, string name, object value)
        {
            MethodInfo mi = value != null ? Find(mb.GetType(), name, 1) : Find(mb.GetType(), name);
            if (mi == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
            return Call(mb, mi, value != null ? new[] { value } : new object[0]);
        }

        // ---------------------------------------------------------------- objects and activation

        internal static void Register(GameObject go)
        {
            if (!go.m_IsAsset) s_All.Add(go);
        }

        internal static IEnumerable<GameObject> AllGameObjects() => s_All.Where(g => !g.m_Destroyed);

        internal static IEnumerable<GameObject> Roots() => AllGameObjects().Where(g => g.transform.parent == null).ToArray();

        /// <summary>Runs build with Awake and OnEnable held back until it has set every field, as a scene load does.</summary>
        public static void Deferred(Action build)
        {
            s_DeferDepth++;
            try { build(); }
            finally
            {
                if (--s_DeferDepth == 0)
                {
                    GameObject[] pending = s_PendingActivation.ToArray();
                    s_PendingActivation.Clear();
                    foreach (GameObject go in pending) Apply(go);
                }
            }
        }

        /// <summary>Builds a prefab: objects made inside build are assets, outside every scene.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try { return build(); }
            finally { BuildingAsset = was; }
        }

        internal static void RefreshActivation(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed) return;
            if (s_DeferDepth > 0) { if (!s_PendingActivation.Contains(go)) s_PendingActivation.Add(go); return; }
            Apply(go);
        }

        static void Apply(GameObject go)
        {
            if (go.m_Destroyed || go.m_IsAsset) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (go.activeInHierarchy)
                {
                    if (!mb.m_Awoken)
                    {
                        mb.m_Awoken = true;
                        mb.m_Messages = Messages.For(mb.GetType());
                        Call(mb, mb.m_Messages.Awake);
                    }
                    if (mb.enabled && !mb.m_EnableCalled && go.activeInHierarchy && !mb.m_Destroyed)
                    {
                        mb.m_EnableCalled = true;
                        Call(mb, mb.m_Messages.OnEnable);
                    }
                }
                if ((!go.activeInHierarchy || !mb.enabled) && mb.m_EnableCalled)
                {
                    mb.m_EnableCalled = false;
                    Call(mb, mb.m_Messages.OnDisable);
                }
                if (!go.activeInHierarchy) StopCoroutines(mb, x => true);
            }
            foreach (Transform child in go.transform) Apply(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            if (!s_Destroy.Any(d => ReferenceEquals(d.obj, obj) && d.at <= at)) s_Destroy.Add((obj, at));
        }

        static void RunDestroys()
        {
            var due = s_Destroy.Where(d => d.at <= Time.time + 1e-5f).ToList();
            s_Destroy.RemoveAll(d => d.at <= Time.time + 1e-5f);
            foreach (var d in due) if (d.obj) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray().Reverse()) DestroyComponent(c);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.OnDestroyInternal();
                s_All.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject?.m_Components.Remove(c);
            }
            else obj.OnDestroyInternal();
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, mb.m_Messages.OnDisable); }
                if (mb.m_Awoken) Call(mb, mb.m_Messages.OnDestroy);
                StopCoroutines(mb, x => true);
                s_Invokes.RemoveAll(i => i.Owner == mb);
            }
            c.OnDestroyInternal();
        }

        /// <summary>Destroys the scene's objects that were not kept by DontDestroyOnLoad: all are disabled
        /// first, then destroyed, the last made first.</summary>
        internal static void UnloadScene()
        {
            GameObject[] scene = Roots().Where(r => !r.m_DontDestroyOnLoad).Reverse().ToArray();
            foreach (GameObject root in scene) root.SetActive(false);
            foreach (GameObject root in scene) DestroyNow(root);
            s_Destroy.RemoveAll(d => !d.obj);
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) return null;
            Coroutine c = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.Done) return;
            if (c.Owner == null || c.Owner.m_Destroyed) { Finish(c); return; }
            bool more;
            try { more = c.Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { Finish(c); return; }
            object y = c.Routine.Current;
            c.Waiting = y;
            if (y is WaitForSeconds w) c.ResumeTime = Time.time + w.m_Seconds;
            else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) c.Waiting = StartCoroutine(c.Owner, nested);
            else if (y is int || y is float || y is bool) c.Waiting = null;
        }

        static void Finish(Coroutine c)
        {
            c.Done = true;
            s_Coroutines.Remove(c);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.Done || !ready(c)) continue;
                if (c.Waiting is Coroutine child && !child.Done) continue;
                Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_Coroutines.Where(c => c.Owner == owner && match(c)).ToArray()) Finish(c);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            s_Invokes.Add(new Invocation { Owner = owner, Method = method, At = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
            => s_Invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));

        static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.Where(i => i.At <= Time.time + 1e-5f).OrderBy(i => i.At).ToArray())
            {
                if (!s_Invokes.Contains(inv)) continue;
                s_Invokes.Remove(inv);
                if (inv.Owner == null || inv.Owner.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                MethodInfo mi = Find(inv.Owner.GetType(), inv.Method);
                if (mi == null) Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
                else Call(inv.Owner, mi);
            }
        }

        static readonly List<AsyncOperation> s_NextFrame = new List<AsyncOperation>();

        /// <summary>An operation that completes in the next frame (Resources.LoadAsync).</summary>
        internal static void CompleteNextFrame(AsyncOperation op) => s_NextFrame.Add(op);

        static void CompleteOperations()
        {
            AsyncOperation[] due = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (AsyncOperation op in due) Guard(op.Complete);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            Deferred(() =>
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
                RefreshActivation(copy);
            });
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            if (src.transform.GetType() != typeof(Transform)) go.AddComponent(src.transform.GetType());
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            CopyFields(src.transform, go.transform, map);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                go.m_Components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (Transform child in src.transform)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        static readonly Type[] s_EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        // What the editor would serialize: public and [SerializeField] fields for the game's types;
        // for the stand-ins' own components, all their state.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && !s_EngineBases.Contains(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engineType) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !IsOdinSerialized(f)) continue;
                    object value = f.GetValue(src);
                    if (TryCopy(value, f.FieldType, map, depth, engineType || IsOdin(src), out object copy)) f.SetValue(dst, copy);
                }
            }
        }

        static bool IsOdin(object o)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
                if (t.Name == "SerializedMonoBehaviour" || t.Name == "SerializedScriptableObject") return true;
            return false;
        }

        static bool IsOdinSerialized(FieldInfo f) => f.GetCustomAttributes(true).Any(a => a.GetType().Name == "OdinSerializeAttribute");

        static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, bool loose, out object copy)
        {
            copy = value;
            // A null field stays null in the copy here. Unity's serializer does not keep null for
            // a field whose type is a [Serializable] class, so in Unity the clone gets a new
            // default instance instead.
            if (value == null) return true;
            if (value is Object o) { copy = map.TryGetValue(o, out Object m) ? m : o; return true; }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return true;
            if (value is Delegate d)
            {
                if (d.Target is Object target && map.TryGetValue(target, out Object mapped))
                    copy = Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
                return loose;
            }
            if (depth > 10) return false;
            // Each element goes back through TryCopy, so an array of arrays is copied level by
            // level, and the List case below does the same for a List of Lists or of arrays.
            // Unity's serializer does not serialize such nested containers, so in Unity the
            // clone's field keeps its default.
            if (value is Array arr)
            {
                if (arr.Rank != 1) return loose;
                Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    if (TryCopy(arr.GetValue(i), t.GetElementType(), map, depth + 1, loose, out object e)) na.SetValue(e, i);
                copy = na;
                return true;
            }
            if (value is IDictionary dict)
            {
                if (!loose) return false;
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict)
                    if (TryCopy(e.Value, typeof(object), map, depth + 1, loose, out object v)) nd[e.Key is Object ko && map.TryGetValue(ko, out Object km) ? km : e.Key] = v;
                copy = nd;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object e in (IList)value)
                    if (TryCopy(e, et, map, depth + 1, loose, out object c)) list.Add(c);
                copy = list;
                return true;
            }
            bool serializable = t.IsSerializable || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsValueType)
            {
                // Structs declared in the System namespace, such as DateTime or Guid, are copied
                // as they stand here. Unity's serializer does not serialize them, so in Unity the
                // clone's field keeps its default.
                if (t.Assembly == typeof(Object).Assembly || t.Namespace == "System") return true;
                object boxed = value;
                object nv = Activator.CreateInstance(t);
                CopyFields(boxed, nv, map, depth + 1);
                copy = nv;
                return serializable || loose;
            }
            if (!serializable) return loose;
            object n;
            try { n = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(value, n, map, depth + 1);
            copy = n;
            return true;
        }
    }
}

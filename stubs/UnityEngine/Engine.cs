// Stand-in for Unity: the engine's heart, which Unity keeps in native code. It holds the one world
// (the live objects of the loaded scenes), runs the lifecycle messages and the frame loop, and is
// what the Host drives: Step() plays one frame, LoadScene builds a scene from a registered builder,
// BuildAsset makes a prefab that lives in no scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        internal sealed class InvokeEntry { public string method; public double time; public float repeat; }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_unstarted = new List<MonoBehaviour>();
        static readonly Dictionary<string, List<MonoBehaviour>> s_loop = new Dictionary<string, List<MonoBehaviour>> {
            { "FixedUpdate", new List<MonoBehaviour>() }, { "Update", new List<MonoBehaviour>() }, { "LateUpdate", new List<MonoBehaviour>() } };
        static readonly Dictionary<Type, List<Component>> s_byType = new Dictionary<Type, List<Component>>();
        static readonly Dictionary<Type, Type[]> s_assignable = new Dictionary<Type, Type[]>();
        static readonly Dictionary<Type, Component> s_findCache = new Dictionary<Type, Component>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> s_invokers = new List<MonoBehaviour>();
        static readonly List<(Object obj, double time)> s_destroyQueue = new List<(Object, double)>();
        static readonly List<Component> s_deferred = new List<Component>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int s_deferDepth, s_assetDepth, s_dead;
        static double s_fixedAccumulator;

        /// <summary>Every exception that the game's code threw into the engine, as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Called at the start of each frame (input), after Update (tweens, animators, agents),
        /// after each physics step, and at render time (after LateUpdate).</summary>
        public static event Action FrameStarted, AfterUpdate, PhysicsStep, Render;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        // ---------------- scenes ----------------
        static readonly List<(string name, Action build)> s_builders = new List<(string, Action)>();
        internal static SceneData s_activeScene = new SceneData("", -1);
        internal static readonly SceneData s_ddol = new SceneData("DontDestroyOnLoad", -1);
        // A LoadScene waits for the end of the frame; a LoadSceneAsync loads meanwhile and activates
        // when allowed, even after a LoadScene asked for in between (a loading screen's way).
        static (SceneData scene, AsyncOperation op)? s_pendingLoad, s_pendingAsync;

        /// <summary>Registers the builder of a scene; its build index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build) { s_builders.Add((name, build)); }
        public static IEnumerable<string> SceneNames { get { return s_builders.Select(b => b.name); } }
        internal static int BuildIndex(string name) { return s_builders.FindIndex(b => b.name == name); }
        internal static string SceneName(int index) { return index >= 0 && index < s_builders.Count ? s_builders[index].name : null; }

        /// <summary>Loads a scene now: destroys what is not DontDestroyOnLoad, runs the builder, then Awake/OnEnable.</summary>
        public static void LoadScene(string name) {
            int index = BuildIndex(name);
            if (index < 0 && !string.IsNullOrEmpty(name)) Debug.LogWarning("Scene '" + name + "' has no builder: it loads empty.");
            s_activeScene.isLoaded = false;
            DestroyGameObjects(s_objects.Where(g => !g.m_destroyed && g.m_scene != s_ddol && g.m_transform.m_parent == null).ToList());
            s_activeScene = new SceneData(name, index);
            BeginDefer();
            try { if (index >= 0) s_builders[index].build?.Invoke(); }
            finally { EndDefer(); }
            SceneManager.RaiseLoaded(new Scene(s_activeScene));
        }
        internal static void RequestLoad(string name, AsyncOperation op) {
            var load = (new SceneData(name, BuildIndex(name)), op);
            if (op == null) s_pendingLoad = load; else s_pendingAsync = load;
        }

        /// <summary>All root objects of the loaded scenes, DontDestroyOnLoad ones last.</summary>
        public static List<GameObject> Roots() {
            return s_objects.Where(g => !g.m_destroyed && g.m_transform.m_parent == null)
                            .OrderBy(g => g.m_scene == s_ddol ? 1 : 0).ToList();
        }

        /// <summary>Empties the world, the clock and the random sequence, as a new run of the program has them
        /// (for tests): every object goes, scenes stay registered.</summary>
        public static void Reset() {
            DestroyGameObjects(s_objects.Where(g => !g.m_destroyed && g.m_transform.m_parent == null).ToList());
            s_objects.Clear(); s_unstarted.Clear(); foreach (var l in s_loop.Values) l.Clear(); s_byType.Clear(); s_assignable.Clear(); s_findCache.Clear();
            s_coroutines.Clear(); s_invokers.Clear(); s_destroyQueue.Clear(); s_deferred.Clear();
            s_deferDepth = 0; s_assetDepth = 0; s_dead = 0; s_fixedAccumulator = 0; s_pendingLoad = null; s_pendingAsync = null;
            s_activeScene = new SceneData("", -1);
            Exceptions.Clear();
            QuitRequested = false;
            Time.ResetClock();
            Random.InitState(Random.DefaultSeed);
        }

        // ---------------- assets ----------------
        /// <summary>Runs a builder whose objects are prefab assets: in no scene, no lifecycle, not found by Find.</summary>
        public static T BuildAsset<T>(Func<T> build) {
            s_assetDepth++;
            try { return build(); } finally { s_assetDepth--; }
        }
        internal static SceneData NewObjectScene() { return s_assetDepth > 0 ? null : s_activeScene; }

        // ---------------- registration ----------------
        internal static void Register(GameObject go) { if (go.m_scene != null) s_objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects() {
            foreach (GameObject go in s_objects.ToArray()) if (!go.m_destroyed && !go.m_destroying) yield return go;
        }

        static void RegisterComponent(Component c) {
            if (c.m_gameObject.m_scene == null) return;
            Type t = c.GetType();
            if (!s_byType.TryGetValue(t, out var list)) { s_byType[t] = list = new List<Component>(); s_assignable.Clear(); }
            list.Add(c);
            if (c is MonoBehaviour mb) {
                s_unstarted.Add(mb);
                foreach (var loop in s_loop)
                    if (FindMethod(t, loop.Key, 0) != null) loop.Value.Add(mb);
            }
        }

        internal static T CreateComponent<T>(GameObject go) where T : Component { return (T)CreateComponent(typeof(T), go); }
        internal static Component CreateComponent(Type type, GameObject go) {
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.m_gameObject = go;
            Construct(c);
            return c;
        }
        /// <summary>Runs the parameterless constructor (or one whose parameters are all optional) on an object.</summary>
        internal static void Construct(object o) {
            Type type = o.GetType();
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            ConstructorInfo ctor = type.GetConstructor(F, null, Type.EmptyTypes, null)
                ?? type.GetConstructors(F).FirstOrDefault(c => c.GetParameters().All(p => p.IsOptional));
            if (ctor == null) return;
            try { ctor.Invoke(o, ctor.GetParameters().Select(p => p.DefaultValue).ToArray()); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }
        internal static object CreateInstance(Type type) {
            object o = RuntimeHelpers.GetUninitializedObject(type);
            Construct(o);
            return o;
        }

        internal static Component AddComponent(GameObject go, Type type) { return AddComponent(go, type, true); }
        internal static Component AddComponent(GameObject go, Type type, bool addRequired) {
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) {
                Debug.LogError("Cannot add component of type " + type.Name);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(go, type);
            if (addRequired)
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (req != null && go.GetComponent(req) == null) AddComponent(go, req, true);
            // No check is made for a component already on the object, so a second one of any type
            // is added, unlike Unity, which refuses a second instance of some built-in components,
            // such as Rigidbody, and of scripts marked DisallowMultipleComponent.
            Component c = CreateComponent(type, go);
            Serializer.FillDefaults(c);
            go.m_components.Add(c);
            RegisterComponent(c);
            if (c is MonoBehaviour mb && go.m_scene != null) {
                if (s_deferDepth > 0) s_deferred.Add(mb);
                else if (go.activeInHierarchy) AwakeAndEnable(mb);
            }
            return c;
        }

        static Transform ReplaceTransform(GameObject go, Type type) {
            Transform old = go.m_transform;
            if (old != null && old.GetType() == type) return old;
            var t = (Transform)CreateComponent(type, go);
            if (old != null) {
                t.m_localPosition = old.m_localPosition; t.m_localRotation = old.m_localRotation; t.m_localScale = old.m_localScale;
                t.m_parent = old.m_parent;
                if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = t;
                foreach (Transform child in old.m_children) { child.m_parent = t; t.m_children.Add(child); }
                old.m_children.Clear();
                old.m_destroyed = true;
                go.m_components[go.m_components.IndexOf(old)] = t;
            } else go.m_components.Insert(0, t);
            go.m_transform = t;
            RegisterComponent(t);
            return t;
        }

        // ---------------- lifecycle ----------------
        internal static void BeginDefer() { s_deferDepth++; }
        internal static void EndDefer() {
            if (--s_deferDepth > 0) return;
            while (s_deferred.Count > 0) {
                var batch = s_deferred.ToArray();
                s_deferred.Clear();
                foreach (Component c in batch)
                    if (c is MonoBehaviour mb && !mb.m_destroyed && !mb.m_destroying && mb.m_gameObject.activeInHierarchy) AwakeAndEnable(mb);
            }
        }

        static void AwakeAndEnable(MonoBehaviour mb) {
            if (!mb.m_awoken) {
                mb.m_awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) {
                mb.m_enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb) {
            if (!mb.m_enableCalled) return;
            mb.m_enableCalled = false;
            Call(mb, "OnDisable");
        }

        static List<GameObject> Subtree(GameObject root, bool activeOnly) {
            var list = new List<GameObject>();
            void Walk(GameObject g) {
                list.Add(g);
                foreach (Transform c in g.m_transform.m_children.ToArray())
                    if (!activeOnly || c.gameObject.m_activeSelf) Walk(c.gameObject);
            }
            Walk(root);
            return list;
        }

        internal static void ActivationChanged(GameObject go, bool active) {
            if (go.m_scene == null) return;
            foreach (GameObject g in Subtree(go, true)) {
                foreach (Component c in g.m_components.ToArray()) {
                    if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                    if (active) {
                        if (s_deferDepth > 0) { if (!s_deferred.Contains(mb)) s_deferred.Add(mb); }
                        else if (g.activeInHierarchy) AwakeAndEnable(mb);
                    } else {
                        Disable(mb);
                        StopCoroutines(mb, _ => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b) {
            if (!(b is MonoBehaviour mb) || mb.m_gameObject.m_scene == null || !mb.m_awoken || mb.m_destroyed) return;
            if (!mb.m_gameObject.activeInHierarchy) return;
            if (mb.m_enabled) AwakeAndEnable(mb);
            else Disable(mb);
        }

        // ---------------- destruction ----------------
        internal static void ScheduleDestroy(Object obj, float t) { s_destroyQueue.Add((obj, t <= 0 ? -1 : Time.s_time + t)); }

        internal static void DestroyNow(Object obj) {
            if (obj.m_destroyed || obj.m_destroying) return;
            if (obj is GameObject go) DestroyGameObjects(new List<GameObject> { go });
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_destroyed = true;
        }

        /// <summary>
        /// No RequireComponent check is made before removal here, unlike Unity, which refuses to
        /// destroy a component that another component on the same object requires.
        /// </summary>
        static void DestroyComponent(Component c) {
            c.m_destroying = true;
            s_findCache.Clear();
            if (c is MonoBehaviour mb) {
                Disable(mb);
                if (mb.m_awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, _ => true);
                mb.m_invokes.Clear();
            }
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
            s_dead++;
        }

        static void DestroyGameObjects(List<GameObject> roots) {
            var all = new List<GameObject>();
            foreach (GameObject r in roots) if (!r.m_destroyed && !r.m_destroying) all.AddRange(Subtree(r, false));
            if (all.Count == 0) return;
            foreach (GameObject g in all) {
                g.m_destroying = true;
                foreach (Component c in g.m_components) c.m_destroying = true;
            }
            s_findCache.Clear();
            var behaviours = all.SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in behaviours) Disable(mb);
            foreach (MonoBehaviour mb in behaviours) if (mb.m_awoken) Call(mb, "OnDestroy");
            foreach (GameObject g in all) {
                foreach (Component c in g.m_components) {
                    c.m_destroyed = true;
                    if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); mb.m_invokes.Clear(); }
                }
                g.m_destroyed = true;
                s_dead += 1 + g.m_components.Count;
            }
            foreach (GameObject r in roots) r.m_transform.m_parent?.m_children.Remove(r.m_transform);
        }

        static void Compact() {
            if (s_dead < 256) return;
            s_dead = 0;
            s_objects.RemoveAll(g => g.m_destroyed);
            foreach (var l in s_loop.Values) l.RemoveAll(b => b.m_destroyed);
            foreach (var list in s_byType.Values) list.RemoveAll(c => c.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done);
            s_invokers.RemoveAll(b => b.m_destroyed || b.m_invokes.Count == 0);
        }

        // ---------------- finding ----------------
        static bool Findable(Component c, bool includeInactive) {
            return !c.m_destroyed && !c.m_destroying && c.m_gameObject.m_scene != null
                && (includeInactive || c.m_gameObject.activeInHierarchy);
        }
        static Type[] AssignableKeys(Type type) {
            if (!s_assignable.TryGetValue(type, out var keys))
                s_assignable[type] = keys = s_byType.Keys.Where(type.IsAssignableFrom).ToArray();
            return keys;
        }
        internal static Object FindFirst(Type type, bool includeInactive) {
            if (type == typeof(GameObject))
                return LiveObjects().FirstOrDefault(g => includeInactive || g.activeInHierarchy);
            if (s_findCache.TryGetValue(type, out var cached) && Findable(cached, includeInactive)) return cached;
            foreach (Type key in AssignableKeys(type))
                foreach (Component c in s_byType[key])
                    if (Findable(c, includeInactive)) { s_findCache[type] = c; return c; }
            return null;
        }
        internal static List<Object> FindAll(Type type, bool includeInactive) {
            if (type == typeof(GameObject))
                return LiveObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>().ToList();
            var result = new List<Object>();
            foreach (Type key in AssignableKeys(type))
                foreach (Component c in s_byType[key])
                    if (Findable(c, includeInactive)) result.Add(c);
            return result;
        }

        // ---------------- messages ----------------
        internal static MethodInfo FindMethod(Type type, string name, int argCount) {
            var key = (type, name, argCount);
            if (s_methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            s_methods[key] = m;
            return m;
        }

        internal static void LogException(Exception e) {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        static object Invoke(MethodInfo m, object target, object[] args) {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return null;
        }

        /// <summary>Calls a message (no argument) if the behaviour declares it; a returned IEnumerator runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour mb, string name) {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            object r = Invoke(m, mb, null);
            if (r is IEnumerator e && name == "Start") StartCoroutine(mb, e, null);
            return true;
        }

        /// <summary>Calls a message with one argument on every behaviour of an object, as physics and SendMessage do.</summary>
        public static bool SendMessage(GameObject go, string name, object value) {
            bool any = false;
            // No check is made here that the object is active, so its behaviours get the message
            // even when it is inactive, unlike Unity, which sends no messages to inactive objects.
            foreach (Component c in go.m_components.ToArray()) {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, 1);
                if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) {
                    Invoke(m, mb, new[] { value }); any = true; continue;
                }
                m = FindMethod(mb.GetType(), name, 0);
                if (m != null) { Invoke(m, mb, null); any = true; }
            }
            return any;
        }

        /// <summary>Calls a one-argument message (OnTriggerEnter, OnCollisionStay...) on the enabled, active behaviours of an object.</summary>
        public static void CallMessage(GameObject go, string name, object arg) {
            foreach (Component c in go.m_components.ToArray()) {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed || !mb.isActiveAndEnabled) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, 1);
                // A returned IEnumerator is dropped here, unlike Unity, which runs collision and
                // trigger messages written with yield as coroutines.
                if (m != null) Invoke(m, mb, new[] { arg });
            }
        }

        /// <summary>Calls a frame message (FixedUpdate, Update, LateUpdate) on the started, enabled behaviours that declare it.</summary>
        static void CallAll(string name) {
            foreach (MonoBehaviour mb in s_loop[name].ToArray())
                if (!mb.m_destroyed && mb.m_started && mb.isActiveAndEnabled) Call(mb, name);
        }

        /// <summary>OnPostRender, which Unity sends to the scripts on each enabled camera after it renders.</summary>
        static void PostRender() {
            foreach (Camera cam in FindAll(typeof(Camera), false))
                if (cam.enabled)
                    foreach (Component c in cam.gameObject.m_components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_destroyed && mb.isActiveAndEnabled) Call(mb, "OnPostRender");
        }

        static void RunStarts() {
            if (s_unstarted.Count == 0) return;
            foreach (MonoBehaviour mb in s_unstarted.ToArray()) {
                if (mb.m_started || mb.m_destroyed || !mb.m_awoken || !mb.isActiveAndEnabled) continue;
                mb.m_started = true;
                Call(mb, "Start");
            }
            s_unstarted.RemoveAll(b => b.m_started || b.m_destroyed);
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            if (routine == null) return null;
            if (!owner.m_gameObject.activeInHierarchy || owner.m_destroyed) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            owner.m_coroutines.Add(c);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which) {
            foreach (Coroutine c in owner.m_coroutines.ToArray())
                if (which(c)) { c.m_done = true; owner.m_coroutines.Remove(c); }
        }

        static void Finish(Coroutine c) { c.m_done = true; c.m_owner.m_coroutines.Remove(c); }

        static void Advance(Coroutine c) {
            while (!c.m_done) {
                bool more;
                try { more = c.m_routine.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(c); return; }
                if (!more) { Finish(c); return; }
                object y = c.m_routine.Current;
                c.m_wait = y;
                c.m_yieldFrame = Time.frameCount;
                switch (y) {
                    case WaitForSeconds w: c.m_wakeTime = Time.s_time + w.m_seconds; return;
                    case Coroutine other: if (other.m_done) continue; c.m_child = other; return;
                    case AsyncOperation op: if (op.isDone) continue; return;
                    case IEnumerator e:
                        var child = new Coroutine(c.m_owner, e, null);
                        c.m_owner.m_coroutines.Add(child);
                        s_coroutines.Add(child);
                        Advance(child);
                        if (child.m_done) continue;
                        c.m_child = child;
                        return;
                    default: return;
                }
            }
        }

        enum Phase { Fixed, Frame, EndOfFrame }

        static bool Ready(Coroutine c, Phase phase) {
            switch (c.m_wait) {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Frame) return false;
            switch (c.m_wait) {
                case WaitForSeconds _: return Time.s_time >= c.m_wakeTime - 1e-9;
                case AsyncOperation op: return op.isDone;
                case Coroutine _:
                case IEnumerator _: return c.m_child == null || c.m_child.m_done;
                default: return Time.frameCount > c.m_yieldFrame;
            }
        }

        static void ResumeCoroutines(Phase phase) {
            foreach (Coroutine c in s_coroutines.ToArray()) {
                if (c.m_done) continue;
                if (c.m_owner.m_destroyed) { Finish(c); continue; }
                if (!Ready(c, phase)) continue;
                c.m_child = null;
                Advance(c);
            }
        }

        // ---------------- Invoke ----------------
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) {
            if (FindMethod(mb.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
            mb.m_invokes.Add(new InvokeEntry { method = method, time = Time.s_time + time, repeat = repeat });
            if (!s_invokers.Contains(mb)) s_invokers.Add(mb);
        }

        static void RunInvokes() {
            foreach (MonoBehaviour mb in s_invokers.ToArray()) {
                if (mb.m_destroyed) continue;
                foreach (InvokeEntry e in mb.m_invokes.ToArray()) {
                    if (Time.s_time < e.time - 1e-9 || !mb.m_invokes.Contains(e)) continue;
                    if (e.repeat > 0) e.time += e.repeat; else mb.m_invokes.Remove(e);
                    Invoke(FindMethod(mb.GetType(), e.method, 0), mb, null);
                }
            }
        }

        // ---------------- the frame ----------------
        /// <summary>Plays one frame of 1/60 s (times Time.timeScale).</summary>
        public static void Step() {
            Time.BeginFrame();
            FrameStarted?.Invoke();
            RunStarts();
            s_fixedAccumulator += Time.deltaTime;
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-7) {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixedUpdate = true;
                CallAll("FixedUpdate");
                PhysicsStep?.Invoke();
                Time.s_inFixedUpdate = false;
                ResumeCoroutines(Phase.Fixed);
            }
            RunStarts();
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(Phase.Frame);
            AfterUpdate?.Invoke();
            CallAll("LateUpdate");
            Render?.Invoke();
            PostRender();
            ResumeCoroutines(Phase.EndOfFrame);
            // Queued destruction runs after Render, OnPostRender and end-of-frame coroutines here,
            // unlike Unity, which destroys objects after the Update loop but before rendering.
            ProcessDestroyQueue();
            ProcessPendingLoad();
            Compact();
        }

        public static void Step(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }

        static void ProcessDestroyQueue() {
            if (s_destroyQueue.Count == 0) return;
            var due = s_destroyQueue.Where(e => e.time <= Time.s_time + 1e-9).ToList();
            s_destroyQueue.RemoveAll(e => e.time <= Time.s_time + 1e-9);
            foreach (var e in due) if (!e.obj.m_destroyed) DestroyNow(e.obj);
        }

        static void ProcessPendingLoad() {
            if (s_pendingLoad != null) {
                SceneData scene = s_pendingLoad.Value.scene;
                s_pendingLoad = null;
                LoadScene(scene.name);
            }
            if (s_pendingAsync == null) return;
            var (next, op) = s_pendingAsync.Value;
            // Progress here rises by a fixed 0.3 each frame whatever the scene holds, unlike
            // Unity, where it follows the actual loading. Like Unity, it holds at 0.9 until
            // activation is allowed.
            if (op.progress < 0.9f) { op.progress = Mathf.Min(0.9f, op.progress + 0.3f); return; }
            if (!op.allowSceneActivation) return;
            s_pendingAsync = null;
            LoadScene(next.name);
            op.Finish();
        }
    }
}

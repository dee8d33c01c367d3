// Stand-in for the Unity engine: the player loop, driven by the host (Engine.Frame), with object lifetime and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Unscaled seconds per frame.</summary>
        public static float frameStep = 0.02f;
        /// <summary>Exceptions thrown by game callbacks and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static string pendingScene;
        internal static int frameCount;
        static int loadDepth;
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Live scene objects, inactive ones included, prefabs left out.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return all.FindAll(g => !g.destroyed && !g.IsAsset); } }

        public static void Frame()
        {
            frameCount++;
            Time.Advance(frameStep);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, null);
                }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Call(mb, "Update");
            StepCoroutines();
            StepInvokes();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
            // Physics steps after LateUpdate and no FixedUpdate is called, whereas Unity runs
            // FixedUpdate and its physics step before Update, on a fixed timestep of its own.
            Physics2D.Step(Time.deltaTime);
            EndOfFrame();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / frameStep - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Reset()
        {
            foreach (GameObject g in all) MarkDestroyed(g);
            all.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            deferred.Clear(); exceptions.Clear();
            pendingScene = null; loadDepth = 0; frameCount = 0; frameStep = 0.02f;
            Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); SceneManager.Reset(); Resources.Reset();
            Application.Reset(); SystemInfo.Reset(); Random.Reset(); Physics2D.Reset();
            Purchasing.UnityPurchasing.Reset(); Social.Reset();
        }

        public static void BeginSceneLoad() { loadDepth++; }

        public static void EndSceneLoad()
        {
            if (loadDepth > 0) loadDepth--;
            if (loadDepth > 0) return;
            var list = deferred.ToArray();
            deferred.Clear();
            Array.Sort(list, (a, b) => a.id.CompareTo(b.id));
            foreach (MonoBehaviour mb in list) { mb.activationPending = false; Activate(mb); }
        }

        /// <summary>An asset object: no callbacks, not among Objects or found by Find, survives scene loads.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name) { isAssetRoot = true };
        }

        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            foreach (GameObject g in all.ToArray())
                if (!g.destroyed && g.transform.parentTransform is null && !g.isAssetRoot && !g.dontDestroyOnLoad) DestroyNow(g);
            Scene old = SceneManager.GetActiveScene();
            SceneManager.activeName = name;
            BeginSceneLoad();
            try { SceneManager.sceneBuilder?.Invoke(name); }
            finally { EndSceneLoad(); }
            SceneManager.RaiseActiveSceneChanged(old, SceneManager.GetActiveScene());
            DestroyDue();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.onEnableDone && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // Awake on first activation, then OnEnable, as when a component is added or its object activated.
        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.gameObject.IsAsset) return;
            if (loadDepth > 0)
            {
                if (!mb.activationPending) { mb.activationPending = true; deferred.Add(mb); }
                return;
            }
            if (!mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.onEnableDone && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableDone = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void HierarchyActivated(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb) Activate(mb);
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) HierarchyActivated(child.gameObject);
        }

        /// <summary>
        /// Deactivation only clears onEnableDone and stops coroutines; Unity would also call
        /// OnDisable on each enabled MonoBehaviour below this object.
        /// </summary>
        internal static void HierarchyDeactivated(GameObject g)
        {
            foreach (Component c in g.components)
                if (c is MonoBehaviour mb) { mb.onEnableDone = false; StopCoroutines(mb); }
            foreach (Transform child in g.transform.children) HierarchyDeactivated(child.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                g.transform.parentTransform?.children.Remove(g.transform);
                MarkDestroyed(g);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            else o.destroyed = true;
        }

        /// <summary>
        /// Destroyed objects get no OnDisable or OnDestroy call here, unlike Unity, which sends
        /// both to each MonoBehaviour that had been active.
        /// </summary>
        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { mb.onEnableDone = false; StopCoroutines(mb); }
            }
            foreach (Transform child in g.transform.children) MarkDestroyed(child.gameObject);
        }

        static void EndOfFrame()
        {
            DestroyDue();
            if (pendingScene != null) LoadSceneNow(pendingScene);
            all.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
        }

        // Objects destroyed while a scene loads (singleton duplicates in Awake) go before they get Start.
        static void DestroyDue()
        {
            double now = Time.timeD + 1e-6;
            var due = pendingDestroy.FindAll(p => p.due <= now);
            pendingDestroy.RemoveAll(p => p.due <= now);
            foreach (var p in due) DestroyNow(p.obj);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = frameCount;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { LogException(e); c.done = true; return; }
            if (c.done) return;
            object y = c.routine.Current;
            if (y is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
            else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = StartCoroutine(c.owner, nested, null);
            c.waitFor = y;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.timeD >= c.resumeAt - 1e-6;
                case CustomYieldInstruction y:
                    try { return !y.keepWaiting; }
                    catch (Exception e) { LogException(e); c.done = true; return false; }
                case Coroutine inner: return inner.done;
                default: return true;
            }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.lastFrame == frameCount) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c) && !c.done) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void StepInvokes()
        {
            double now = Time.timeD + 1e-6;
            var due = invokes.FindAll(i => i.due <= now);
            invokes.RemoveAll(i => i.due <= now);
            foreach (var i in due)
                if (!i.owner.destroyed) Call(i.owner, i.method);
        }

        // ---- methods reached by name: the most-derived declaration, any access ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == parameters) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
        }

        internal static void LogException(Exception e)
        {
            exceptions.Add(e);
            Console.Error.WriteLine(e);
        }
    }
}

// Stand-in for the Unity player loop (engine not available here): frames, messages, invokes, coroutines, destroys, scenes, assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private const float DefaultFrameDeltaTime = 1f / 30f;

        // Simulated (unscaled) seconds a frame lasts.
        public static float frameDeltaTime = DefaultFrameDeltaTime;

        // Raised at the start of every frame.
        public static event Action onFrame;

        // Raised at the end of Reset, for the other stand-ins to clear their static state.
        public static event Action onReset;

        // Every exception logged (also printed to standard output).
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<KeyValuePair<string, bool>> sceneLoads = new List<KeyValuePair<string, bool>>();
        internal static int building;      // > 0 while a scene (or a clone) is put together: Awake/OnEnable wait
        private static int assetBuilding;  // > 0 inside MakeAsset
        private static bool inFrame;
        private static bool loading;
        private static double fixedTime;
        private static long invokeCounter;
        private static readonly object logLock = new object();

        private sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string name;
            public double time;
            public float rate;   // < 0: once
            public long order;
            public bool cancelled;
        }

        private sealed class Message
        {
            public MethodInfo method;
            public int argc;
        }

        private static readonly Dictionary<(Type, string, int), Message> messageCache = new Dictionary<(Type, string, int), Message>();

        // ---- the loop ----

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void RunSeconds(float s)
        {
            if (frameDeltaTime > 0f) RunFrames((int)Math.Ceiling(s / frameDeltaTime - 1e-4));
        }

        private static void Frame()
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.realtime += frameDeltaTime;
                Time.realtimeSinceStartup = (float)Time.realtime;
                Time.deltaTime = frameDeltaTime * Time.timeScale;
                Time.timeD += Time.deltaTime;
                Time.time = (float)Time.timeD;
                Input.NextFrame();
                Raise(onFrame);
                StartPass();
                FixedSteps();
                StartPass();
                CallRunning("Update");
                RunInvokes();
                RunCoroutines(false);
                CallRunning("LateUpdate");
                GUILayout.BeginPass();
                // Runs OnGUI once per frame. Unity calls it several times a frame, at least once
                // for layout and once for repaint, plus once for each input event.
                CallRunning("OnGUI");
                RunCoroutines(true);
                RunDestroys();
            }
            finally
            {
                inFrame = false;
            }
            RunSceneLoads();
            Compact();
        }

        private static void FixedSteps()
        {
            int steps = 0;
            while (Time.fixedDeltaTime > 0f && fixedTime + Time.fixedDeltaTime <= Time.timeD + 1e-6)
            {
                // Unity limits how far fixed steps catch up through Time.maximumDeltaTime; here
                // the catch-up only stops after 1000 steps in one frame, and then the fixed clock
                // jumps to the frame time, skipping the remaining steps.
                if (++steps > 1000) { fixedTime = Time.timeD; break; }
                fixedTime += Time.fixedDeltaTime;
                float time = Time.time, deltaTime = Time.deltaTime;
                Time.time = (float)fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallRunning("FixedUpdate");
                try { Physics.Simulate(Time.fixedDeltaTime); }
                catch (Exception e) { LogException(e); }
                Time.time = time;
                Time.deltaTime = deltaTime;
            }
        }

        // Start before the first Update (and FixedUpdate), also for what a Start creates.
        private static void StartPass()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_Awoken || !Running(mb)) continue;
                    mb.m_Started = true;
                    any = true;
                    Call(mb, "Start", null);
                }
                if (!any) break;
            }
        }

        private static void CallRunning(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.m_Started && Running(mb)) Call(mb, message, null);
        }

        private static bool Running(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Enabled && IsLive(mb.m_GameObject) && mb.m_GameObject.activeInHierarchy;
        }

        private static void Raise(Action action)
        {
            if (action == null) return;
            foreach (Action a in action.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { LogException(e); }
            }
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            go.m_IsAsset = assetBuilding > 0;
            objects.Add(go);
        }

        internal static bool IsLive(GameObject go) { return go is not null && !go.m_Destroyed && !go.m_IsAsset; }

        internal static List<Object> FindAll(Type type, bool first, bool includeInactive = false)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (!IsLive(go) || !(includeInactive || go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) { list.Add(go); if (first) return list; }
                foreach (Component c in go.components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) { list.Add(c); if (first) return list; }
            }
            return list;
        }

        // Objects made inside build are assets (prefabs): no messages, not found, kept by scene loads.
        public static GameObject MakeAsset(Func<GameObject> build)
        {
            assetBuilding++;
            try { return build(); }
            finally { assetBuilding--; }
        }

        private static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddTree(root.transform, list);
            return list;
        }

        private static void AddTree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform c in t.m_Children) AddTree(c, list);
        }

        // ---- coming alive ----

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            GameObject go = c.m_GameObject;
            if (mb != null && building == 0 && IsLive(go) && go.activeInHierarchy) Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake", null);
            }
            if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_EnableSent && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableSent = true;
                Call(mb, "OnEnable", null);
            }
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (!IsLive(go)) return;
            if (!go.activeInHierarchy) Deactivate(go);
            else if (building == 0) Activate(go);
        }

        internal static void Activate(GameObject root)
        {
            if (!IsLive(root)) return;
            foreach (GameObject go in Subtree(root))
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && go.activeInHierarchy) Wake(mb);
                }
        }

        private static void Deactivate(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    StopCoroutines(mb);
                    if (mb.m_EnableSent)
                    {
                        mb.m_EnableSent = false;
                        Call(mb, "OnDisable", null);
                    }
                }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (!IsLive(go) || mb.m_Destroyed) return;
            if (mb.m_Enabled)
            {
                if (building == 0 && go.activeInHierarchy) Wake(mb);
            }
            else if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Call(mb, "OnDisable", null);
            }
        }

        // After a scene build: Awake/OnEnable for everything that waited.
        private static void Flush()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!IsLive(go)) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && go.activeInHierarchy) Wake(mb);
                }
            }
        }

        // ---- messages ----

        private static Message FindMessage(Type type, string name, int argc)
        {
            (Type, string, int) key = (type, name, argc);
            Message m;
            if (messageCache.TryGetValue(key, out m)) return m;
            MethodInfo exact = null, bare = null;
            for (Type k = type; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                foreach (MethodInfo mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    int n = mi.GetParameters().Length;
                    if (n == argc && exact == null) exact = mi;
                    if (n == 0 && bare == null) bare = mi;
                }
                if (exact != null) break;
            }
            MethodInfo chosen = exact ?? bare;
            m = chosen == null ? null : new Message { method = chosen, argc = chosen.GetParameters().Length };
            messageCache[key] = m;
            return m;
        }

        // Calls the script's method of that name (private and inherited too; with the args, or none if it takes none).
        // False when it has no such method. An exception is logged; a returned IEnumerator runs as a coroutine.
        internal static bool Call(MonoBehaviour mb, string name, object[] args)
        {
            Message m = FindMessage(mb.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return false;
            try
            {
                IEnumerator routine = m.method.Invoke(mb, m.argc == 0 ? null : args) as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
            return true;
        }

        // Calls a message on every live script of an active object that has it.
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && IsLive(mb.m_GameObject) && mb.m_GameObject.activeInHierarchy)
                    Call(mb, message, args);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
        {
            invokes.Add(new InvokeCall { owner = mb, name = name, time = Time.timeD + delay, rate = rate, order = ++invokeCounter });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (InvokeCall i in invokes)
                if (ReferenceEquals(i.owner, mb) && (name == null || i.name == name)) i.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            foreach (InvokeCall i in invokes)
                if (!i.cancelled && ReferenceEquals(i.owner, mb) && (name == null || i.name == name)) return true;
            return false;
        }

        private static void RunInvokes()
        {
            List<InvokeCall> due = new List<InvokeCall>();
            foreach (InvokeCall i in invokes)
                if (!i.cancelled && i.time <= Time.timeD + 1e-6) due.Add(i);
            due.Sort((a, b) => a.time != b.time ? a.time.CompareTo(b.time) : a.order.CompareTo(b.order));
            foreach (InvokeCall i in due)
            {
                if (i.cancelled) continue;
                if (i.owner.m_Destroyed) { i.cancelled = true; continue; }
                if (i.rate >= 0f) i.time += i.rate;
                else i.cancelled = true;
                if (!Call(i.owner, i.name, null))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || !IsLive(go) || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static Coroutine StartCoroutineByName(MonoBehaviour mb, string methodName, object[] args)
        {
            Message m = FindMessage(mb.GetType(), methodName, args.Length);
            if (m == null || m.argc != args.Length)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started! (" + mb.GetType().Name + " has no " + methodName
                    + " taking " + args.Length + " parameter(s))");
                return null;
            }
            IEnumerator routine;
            try { routine = m.method.Invoke(mb, m.argc == 0 ? null : args) as IEnumerator; }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { LogException(e); return null; }
            return routine == null ? null : StartCoroutine(mb, routine, methodName);
        }

        // Runs the coroutine up to its next yield and notes what it waits for.
        private static void Step(Coroutine c)
        {
            if (c.done) return;
            object y;
            try
            {
                if (!c.routine.MoveNext()) { Finish(c); return; }
                y = c.routine.Current;
            }
            catch (Exception e)
            {
                LogException(e);
                Finish(c);
                return;
            }
            if (c.done) return;
            IEnumerator nested = y as IEnumerator;
            if (nested != null && !(y is CustomYieldInstruction)) y = StartCoroutine(c.owner, nested, null);
            c.wait = y;
            c.waitFrame = Time.frameCount;
            WaitForSeconds w = y as WaitForSeconds;
            if (w != null) c.resumeAt = Time.timeD + w.seconds;
            Coroutine child = y as Coroutine;
            if (child != null) child.parent = c;
        }

        // A coroutine waiting for this one goes on at once.
        private static void Finish(Coroutine c)
        {
            c.done = true;
            Coroutine p = c.parent;
            if (p != null && !p.done && ReferenceEquals(p.wait, c) && !p.owner.m_Destroyed) Step(p);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.waitFrame) return false;
            if (w is WaitForSeconds) return Time.timeD + 1e-6 >= c.resumeAt;
            Coroutine child = w as Coroutine;
            if (child != null) return child.done;
            WWW www = w as WWW;
            // Unity polls a WWW each frame without blocking the main thread. Here the whole loop
            // stalls on the request for up to 35 seconds.
            if (www != null) { www.WaitDone(); return true; }
            CustomYieldInstruction custom = w as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.m_Destroyed) { c.done = true; continue; }
                bool ready;
                try { ready = Ready(c, endOfFrame); }
                catch (Exception e) { LogException(e); c.done = true; continue; }
                if (ready) Step(c);
            }
        }

        private static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, mb)) c.done = true;
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay));
        }

        private static void RunDestroys()
        {
            for (int pass = 0; pass < 10 && destroys.Count > 0; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = destroys.Count - 1; i >= 0; i--)
                    if (destroys[i].Value <= Time.timeD + 1e-6) { due.Insert(0, destroys[i].Key); destroys.RemoveAt(i); }
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            GameObject go = o as GameObject;
            if (go is not null) { DestroyObject(go); return; }
            Component c = o as Component;
            if (c == null) { o.m_Destroyed = true; return; }
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && IsLive(c.m_GameObject))
            {
                StopCoroutines(mb);
                if (mb.m_EnableSent) { mb.m_EnableSent = false; Call(mb, "OnDisable", null); }
                if (mb.m_Awoken) Call(mb, "OnDestroy", null);
            }
            RemoveRef(c.m_GameObject.components, c);
            c.m_Destroyed = true;
        }

        // The object and all its children: OnDisable, OnDestroy, then gone.
        private static void DestroyObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            List<GameObject> all = Subtree(go);
            if (IsLive(go))
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy", null);
                    }
            }
            Transform t = go.transform;
            if (t.m_Parent is not null) { RemoveRef(t.m_Parent.m_Children, t); t.m_Parent = null; }
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.components) c.m_Destroyed = true;
            }
        }

        private static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        private static void Compact()
        {
            objects.RemoveAll(g => g.m_Destroyed);
            behaviours.RemoveAll(b => b.m_Destroyed);
            coroutines.RemoveAll(c => { if (c.owner.m_Destroyed) c.done = true; return c.done; });
            invokes.RemoveAll(i => i.cancelled || i.owner.m_Destroyed);
        }

        // ---- scenes ----

        // During a frame the load happens at its end (as the engine does it on the next frame).
        internal static void LoadScene(string name, bool additive)
        {
            sceneLoads.Add(new KeyValuePair<string, bool>(name, additive));
            // Outside a frame the load runs at once, inside this call. Unity's LoadScene always
            // completes on the next frame.
            if (!inFrame && !loading) RunSceneLoads();
        }

        private static void RunSceneLoads()
        {
            for (int guard = 0; guard < 10 && sceneLoads.Count > 0; guard++)
            {
                KeyValuePair<string, bool> load = sceneLoads[0];
                sceneLoads.RemoveAt(0);
                DoLoad(load.Key, load.Value);
            }
        }

        private static void DoLoad(string name, bool additive)
        {
            loading = true;
            try
            {
                if (!additive)
                {
                    foreach (GameObject go in objects.ToArray())
                        if (IsLive(go) && go.transform.m_Parent is null && !go.m_DontDestroy) DestroyObject(go);
                    SceneManager.SetActive(name);
                    Compact();
                }
                building++;
                try { if (SceneManager.sceneBuilder != null) SceneManager.sceneBuilder(name); }
                catch (Exception e) { LogException(e); }
                finally { building--; }
                if (building == 0) Flush();
                if (!additive) Broadcast("OnLevelWasLoaded", SceneManager.IndexOf(name));
            }
            finally
            {
                loading = false;
            }
        }

        // ---- reset ----

        // Everything gone (no messages), time, input, random, scene, PlayerPrefs (re-read) and logged exceptions back to the start.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.components) c.m_Destroyed = true;
            }
            foreach (Coroutine c in coroutines) c.done = true;
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            sceneLoads.Clear();
            building = 0;
            assetBuilding = 0;
            inFrame = false;
            loading = false;
            fixedTime = 0;
            frameDeltaTime = DefaultFrameDeltaTime;
            Time.Reset();
            Input.Reset();
            Random.Reset();
            Physics.Reset();
            Screen.Reset();
            Application.Reset();
            QualitySettings.Reset();
            RenderSettings.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            lock (logLock) exceptions.Clear();
            Raise(onReset);
        }

        // ---- log ----

        internal static void Write(string text)
        {
            lock (logLock) Console.Out.WriteLine(text);
        }

        internal static void LogException(Exception e)
        {
            lock (logLock)
            {
                exceptions.Add(e);
                Console.Out.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }
    }
}

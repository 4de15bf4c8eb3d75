// The engine's side of the stand-in: object registry, life cycle, frame loop, destruction and scene loading.
// The host (example/) drives it: it registers scene builders and prefabs, feeds input and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long, unlike Unity, where deltaTime follows the real time
        /// between frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static int buildingAssets;
        internal static int frame;
        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static int suspended;
        static List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;

        public static string ActiveScene { get; private set; }
        public static bool QuitRequested { get; internal set; }

        // Objects made inside build are assets (prefabs): outside every scene, with no life cycle of their own
        public static GameObject BuildAsset(string name, Action<GameObject> build, params Type[] components)
        {
            buildingAssets++;
            try
            {
                var go = new GameObject(name, components);
                build(go);
                return go;
            }
            finally
            {
                buildingAssets--;
            }
        }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(o => o.live).ToArray();
        }

        public static IEnumerable<GameObject> SceneObjects() { return LiveObjects(); }

        internal static void Suspend() { suspended++; }

        internal static void Resume()
        {
            if (--suspended > 0) return;
            List<MonoBehaviour> queue = deferred;
            deferred = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in queue) Sync(mb);
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) Sync((MonoBehaviour)c);
            foreach (Transform child in go.transform.children.ToArray()) SyncTree(child.gameObject);
        }

        // brings a script's life cycle in line with its object's activity and its own enabled flag
        internal static void Sync(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (mb.destroyed || go == null || !go.live) return;
            bool active = go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                if (suspended > 0)
                {
                    if (!deferred.Contains(mb)) deferred.Add(mb);
                    return;
                }
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed) return;
                active = go.activeInHierarchy;
            }
            bool run = active && mb.awoken && mb.enabled;
            if (run && !mb.running)
            {
                mb.running = true;
                Send(mb, "OnEnable");
            }
            else if (!run && mb.running)
            {
                mb.running = false;
                Send(mb, "OnDisable");
            }
            if (!active) mb.StopAllCoroutines();
        }

        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            methods[key] = m;
            return m;
        }

        // calls a message by name (private methods too); an exception is logged, as Unity does
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m != null && m.GetParameters().Length == args.Length) Invoke(mb, m, args);
        }

        // a coroutine that a message or an RPC returns is started, as Unity and PUN do
        internal static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                if (result is System.Collections.IEnumerator && mb.gameObject.activeInHierarchy)
                    mb.StartCoroutine((System.Collections.IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // sends a message to every script on an active object, enabled or not (as trigger messages are)
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Send((MonoBehaviour)c, message, args);
        }

        static void ForEachRunning(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.running && !mb.destroyed) Send(mb, message);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.running && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.Stop();
                    continue;
                }
                if (c.Ready(endOfFrame)) c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // one frame, in Unity's order
        public static void Step()
        {
            frame++;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            PhotonNetwork.DeliverCallbacks();
            RunStarts();
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs once per frame with the frame's time, and only while the clock
                // isn't paused; Unity runs it zero or more times per frame at its own fixed
                // timestep.
                ForEachRunning("FixedUpdate");
                Physics.Simulate(Time.deltaTime);
            }
            RunStarts();
            ForEachRunning("Update");
            RunCoroutines(false);
            AdvanceComponents(Time.deltaTime);
            ForEachRunning("LateUpdate");
            RunCoroutines(true);
            EndOfFrame();
        }

        // the engine's own components: animator states and navigation agents
        static void AdvanceComponents(float dt)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Animator a in go.GetComponents<Animator>())
                    if (a.enabled) a.Advance(dt);
                foreach (AI.NavMeshAgent agent in go.GetComponents<AI.NavMeshAgent>())
                    if (agent.enabled) agent.Advance();
            }
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.transform.parentField = null;
                DestroyTree(go);
                return;
            }
            var c = o as Component;
            if (c != null) DestroyComponent(c);
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.running)
                {
                    mb.running = false;
                    Send(mb, "OnDisable");
                }
                if (mb.awoken) Send(mb, "OnDestroy");
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        public static void LoadNow(string name)
        {
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject go in LiveObjects())
                if (go.transform.parent == null && !go.keptOnLoad) DestroyTree(go);
            ActiveScene = name;
            Time.levelLoadTime = Time.time;
            Suspend();
            try
            {
                builder();
            }
            finally
            {
                Resume();
            }
        }

        // a fresh engine: every object gone, clock and input back to the start
        public static void Reset()
        {
            foreach (GameObject go in LiveObjects())
                if (go.transform.parent == null) DestroyTree(go);
            toDestroy.Clear();
            coroutines.Clear();
            pendingScene = null;
            ActiveScene = null;
            QuitRequested = false;
            frame = 0;
            Time.Reset();
            Input.Reset();
            PhotonNetwork.Reset();
            Physics.Reset();
        }
    }
}

// Stand-ins for Unity's Time, Input, Debug, Application, Resources, LayerMask, SceneManager and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static float levelLoadTime;
        /// <summary>
        /// Read-only here and equal to the engine's frame time, unlike Unity's fixedDeltaTime,
        /// which can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.FrameTime; } }

        internal static void Advance(float dt)
        {
            // Real time moves only by the host's step, not by the wall clock as in Unity.
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = deltaTime = realtimeSinceStartup = levelLoadTime = 0;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> next = new List<KeyValuePair<KeyCode, bool>>();
        static readonly List<KeyCode> releaseAfter = new List<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        // the host's side: a key goes down (or up) on the next frame; a press comes up the frame after
        public static void QueueKey(KeyCode key, bool pressed) { next.Add(new KeyValuePair<KeyCode, bool>(key, pressed)); }
        public static void QueuePress(KeyCode key)
        {
            QueueKey(key, true);
            releaseAfter.Add(key);
        }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            var releasing = new List<KeyCode>();
            foreach (KeyCode k in releaseAfter)
                if (!next.Exists(e => e.Key == k)) releasing.Add(k);
            foreach (KeyCode k in releasing)
            {
                releaseAfter.Remove(k);
                held.Remove(k);
                up.Add(k);
            }
            foreach (var e in next)
            {
                if (e.Value && held.Add(e.Key)) down.Add(e.Key);
                if (!e.Value && held.Remove(e.Key)) up.Add(e.Key);
            }
            next.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            next.Clear();
            releaseAfter.Clear();
            mousePosition = Vector3.zero;
        }

        static KeyCode Parse(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (name == "left shift") return KeyCode.LeftShift;
            // Only single digits and "left shift" map from Unity's spaced names; others must match
            // a KeyCode member, so names like "up" or "right shift" throw here.
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
    }

    public static class Debug
    {
        public static readonly List<string> history = new List<string>();

        static void Write(string kind, object message)
        {
            string line = kind + message;
            history.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context object is ignored here; in Unity it lets the editor's console highlight that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
    }

    public static class Application
    {
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        // the host's side: a prefab (or other asset) under a Resources path
        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static T Load<T>(string path) where T : Object
        {
            Object found;
            if (registered.TryGetValue(path, out found)) return found as T;
            // Unity's Load gives null for any missing asset; here only GameObject and Object
            // requests do, and other types get the placeholder below.
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object)) return null;
            // art that can't be had here: a blank placeholder named after the path's last part
            var placeholder = (T)Activator.CreateInstance(typeof(T), true);
            placeholder.name = path.Substring(path.LastIndexOf('/') + 1);
            registered[path] = placeholder;
            return placeholder;
        }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;
        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            // An unknown name is appended as a new layer here, while Unity's NameToLayer returns
            // -1 for it.
            names.Add(layerName);
            return names.Count - 1;
        }
        public static implicit operator int(LayerMask m) { return m.value; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
    }
}

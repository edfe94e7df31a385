// Stand-in for Unity's engine: the frame loop and lifecycle calls, Time, Application, Debug, PlayerPrefs, Input, GUI, JsonUtility.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;

namespace UnityEngine
{
    // What the player drives: frames, the scene's roots, the quit flag, the pointer and the IMGUI clicks.
    public static class EngineHost
    {
        public const float FrameLength = 0.02f;
        internal static readonly List<GameObject> roots = new();
        public static IReadOnlyList<GameObject> Roots => roots;
        public static bool Quitting { get; private set; }
        public static bool RealTime = true;          // each frame takes FrameLength of real time
        public static GameObject PointerTarget;       // what EventSystem.RaycastAll hits first
        public static string GuiClick;                // label whose GUI.Button answers true on the next OnGUI
        public static IReadOnlyList<string> GuiLabels { get; private set; } = new List<string>();
        internal static List<string> labels = new();
        static double nextFrame, fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static readonly Dictionary<string, Type> types = new();

        public static void Frame()
        {
            if (RealTime)
            {
                var now = Time.clock.Elapsed.TotalSeconds;
                if (nextFrame > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrame - now));
                nextFrame = Math.Max(nextFrame, now) + FrameLength;
            }
            // Every frame advances game time by FrameLength times timeScale, e.g. 0.02 s at scale
            // 1; Unity's deltaTime follows the real length of each frame.
            Time.frameDelta = FrameLength * Time.timeScale;
            fixedTime += Time.frameDelta;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixed = true;
                try { Phase("FixedUpdate", true); } finally { Time.inFixed = false; }
            }
            Phase(null, true);
            Phase("Update", true);
            Phase("LateUpdate", false);
            labels = new List<string>();
            Phase("OnGUI", false);
            GuiLabels = labels;
            GuiClick = null;
        }

        static void Phase(string method, bool startFirst)
        {
            foreach (var b in Behaviours(true))
            {
                if (b.go.asset || !b.go.activeInHierarchy) continue;
                if (!b.started)
                {
                    if (!startFirst) continue;
                    b.started = true;
                    Call(b, "Start");
                }
                if (method != null) Call(b, method);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects(bool activeOnly)
        {
            var l = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (activeOnly && !g._active) return;
                l.Add(g);
                foreach (var t in g.transform.children) Walk(t.go);
            }
            foreach (var r in roots) Walk(r);
            return l;
        }

        static List<MonoBehaviour> Behaviours(bool activeOnly) =>
            SceneObjects(activeOnly).SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(m => m.awoken).ToList();

        internal static void Awake(MonoBehaviour m)
        {
            if (m.awoken) return;
            m.awoken = true;
            Call(m, "Awake");
        }

        internal static void AwakeTree(GameObject g)
        {
            if (!g._active) return;
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToList()) Awake(m);
            foreach (var t in g.transform.children.ToList()) AwakeTree(t.go);
        }

        // A message as Unity sends it: the method of that name, public or not, if the script has one.
        internal static void Call(MonoBehaviour b, string name)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, name), out var mi))
            {
                for (var t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                methods[(type, name)] = mi;
            }
            // The returned value is discarded, so a Start or other message written as an
            // IEnumerator never runs its body, whereas Unity starts such a Start as a coroutine.
            try { mi?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Quit()
        {
            if (Quitting) return;
            Quitting = true;
            foreach (var b in Behaviours(false)) Call(b, "OnApplicationQuit");
        }

        // A component class by its simple name, among all loaded assemblies.
        public static Type ComponentType(string name)
        {
            if (types.TryGetValue(name, out var found)) return found;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
                found = ts.FirstOrDefault(t => t.Name == name && !t.IsAbstract && typeof(Component).IsAssignableFrom(t));
                if (found != null) return types[name] = found;
            }
            return null;
        }
    }

    public static class Time
    {
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static float frameDelta = EngineHost.FrameLength;
        internal static bool inFixed;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public enum RuntimePlatform { WindowsEditor = 7, LinuxPlayer = 13 }

    public static class Application
    {
        public static readonly string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/');
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void Quit() => EngineHost.Quit();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");
        public static void LogError(object message) => Console.Error.WriteLine(message?.ToString() ?? "Null");
        public static void LogException(Exception e) => Console.Error.WriteLine($"{e.GetType().FullName}: {e.Message}\n{e.StackTrace}");
    }

    // String preferences in a JSON file, written on each change.
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> prefs;
        static Dictionary<string, string> Prefs
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "PlayerPrefs.json");
                if (p != file)
                {
                    file = p;
                    try { prefs = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(p)); } catch { prefs = null; }
                    prefs ??= new Dictionary<string, string>();
                }
                return prefs;
            }
        }
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Unity keeps changes in memory until Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static void Save()
        {
            var p = Prefs;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonConvert.SerializeObject(p, Formatting.Indented));
        }
    }

    public static class Input
    {
        /// <summary>
        /// Always zero; Unity gives the pointer's position in screen pixels.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
    }

    public static class GUI
    {
        /// <summary>
        /// Nothing is drawn and position is ignored; the button reports true when
        /// EngineHost.GuiClick holds its label, then clears GuiClick, so only the first button with
        /// that label in the pass answers.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            EngineHost.labels.Add(text);
            if (EngineHost.GuiClick != text) return false;
            EngineHost.GuiClick = null;
            return true;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also fills public properties and reads dictionaries and top-level arrays,
        /// none of which Unity's JsonUtility handles.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}

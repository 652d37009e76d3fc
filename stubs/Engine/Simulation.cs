// Stand-in for the engine's (Unity's) player loop and its services: the frame loop on simulated
// time, message methods found by name, scene loading through builders that the host registers,
// Time, Input, Screen, Application, PlayerPrefs kept in a file, Resources and Debug.
// Simulation is the host's handle on it: register scenes and prefabs, step frames, give input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Simulation
    {
        public const float FrameStep = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<string, Action<string>> sceneBuilders = new Dictionary<string, Action<string>>();
        static readonly List<Func<string, Action<string>>> scenePatterns = new List<Func<string, Action<string>>>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        internal static bool buildingAsset;
        internal static int frameCount;
        static float fixedAccumulator;
        static string pendingScene;

        internal class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
        }

        /// <summary>Lines GUILayout.Label drew this frame.</summary>
        public static readonly List<string> GuiLabels = new List<string>();
        /// <summary>Every clip played at a point, in order (null when a clip was missing).</summary>
        public static readonly List<AudioClip> PlayedClips = new List<AudioClip>();
        public static bool QuitRequested { get; internal set; }
        static bool quitDone;

        /// <summary>The builder that creates the objects of the scene of that name.</summary>
        public static void RegisterScene(string name, Action<string> builder) { sceneBuilders[name] = builder; }

        /// <summary>A builder for every scene name the test accepts (one layout for many names).</summary>
        public static void RegisterScenes(Func<string, bool> matches, Action<string> builder)
        {
            scenePatterns.Add(n => matches(n) ? builder : null);
        }

        /// <summary>A prefab Resources.Load finds under that path.</summary>
        public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }

        /// <summary>Objects created inside the call are assets (prefabs): they are outside the scene until instantiated.</summary>
        public static GameObject CreateAsset(Func<GameObject> create)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            try { return create(); }
            finally { buildingAsset = was; }
        }

        public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => !g.destroyed && g.activeInHierarchy); } }

        /// <summary>Drops every object, kept ones too, and resets time, input, timers and the prefs store.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            loads.Clear();
            sceneBuilders.Clear();
            scenePatterns.Clear();
            prefabs.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            GuiLabels.Clear();
            PlayedClips.Clear();
            AndroidJavaObject.Calls.Clear();
            Physics.Reset();
            QuitRequested = quitDone = false;
            pendingScene = null;
            frameCount = 0;
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            // Here Random gets the same seed of 12345 on every reset, so random sequences repeat
            // from run to run. Unity seeds its generator differently on each run.
            Random.generator = new System.Random(12345);
            PlayerPrefs.Unload();
            Application.loadedLevel = "";
            Application.targetFrameRate = -1;
            Debug.Logged = null;
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            if (FindBuilder(name) == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            SwitchScene(name);
        }

        static Action<string> FindBuilder(string name)
        {
            if (sceneBuilders.TryGetValue(name, out Action<string> b)) return b;
            foreach (var p in scenePatterns)
            {
                Action<string> found = p(name);
                if (found != null) return found;
            }
            return null;
        }

        internal static void RequestScene(string name)
        {
            if (FindBuilder(name) == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
        }

        internal static bool SceneExists(string name) { return FindBuilder(name) != null; }

        static void SwitchScene(string name)
        {
            foreach (GameObject root in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keptOnLoad).ToList())
            {
                DestroyNow(root);
            }
            objects.RemoveAll(g => g.destroyed);
            Application.loadedLevel = name;
            int first = objects.Count;
            building = true;
            try { FindBuilder(name)(name); }
            finally { building = false; }
            List<GameObject> created = objects.Skip(first).ToList();
            foreach (GameObject g in created) WakeObject(g);
        }

        /// <summary>Awake then OnEnable for every active script of a new object tree.</summary>
        internal static void WakeTree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            root.Collect(tree);
            foreach (GameObject g in tree) WakeObject(g);
        }

        static void WakeObject(GameObject g)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
            {
                if (c is Behaviour b && !b.awoken)
                {
                    Awaken(b);
                    if (b.enabled && !b.destroyed && g.activeInHierarchy) Send(b, "OnEnable");
                }
            }
        }

        internal static void Awaken(Behaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Send(b, "Awake");
        }

        /// <summary>The message method of that name, the most derived one winning, private ones too.</summary>
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) break;
            }
            messageCache[(type, name)] = m;
            return m;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            if (c.destroyed) return;
            MethodInfo m = FindMessage(c.GetType(), message);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, c.name + "." + message);
            }
        }

        /// <summary>Sends a message to every script on the object, as the engine's SendMessage does.</summary>
        public static void SendMessage(GameObject target, string message, object arg = null)
        {
            foreach (Component c in target.components.ToArray())
            {
                if (c is MonoBehaviour) Send(c, message, arg);
            }
        }

        static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    if (c is Behaviour b && b.enabled && !b.destroyed && b.awoken) list.Add(b);
                }
            }
            return list;
        }

        static void SendAll(List<Behaviour> list, string message, bool startedOnly)
        {
            foreach (Behaviour b in list)
            {
                if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                if (startedOnly && !b.started) continue;
                Send(b, message);
            }
        }

        /// <summary>
        /// One frame: input, Starts due, FixedUpdates and physics, Update (the host's pointer events
        /// first, as the engine's event system does), Invokes, coroutines, tweens, GUI, end of frame.
        /// </summary>
        public static void Step(Action pointerEvents = null)
        {
            frameCount++;
            Time.BeginFrame();
            Input.BeginFrame();
            GuiLabels.Clear();

            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedUpdate = true;
                SendAll(LiveBehaviours(), "FixedUpdate", true);
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedUpdate = false;
            }

            pointerEvents?.Invoke();
            SendAll(LiveBehaviours(), "Update", true);

            foreach (PendingInvoke inv in invokes.Where(i => Time.time >= i.due).OrderBy(i => i.due).ToList())
            {
                if (invokes.Remove(inv)) Send(inv.owner, inv.method);
            }

            RunCoroutines(false);
            DG.Tweening.DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
            SendAll(LiveBehaviours(), "OnGUI", false);
            RunCoroutines(true);
            EndOfFrame();
            if (QuitRequested) Quit();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.finished = true;
                if (!c.Ready(endOfFrame)) continue;
                try { c.Step(); }
                catch (Exception e)
                {
                    c.finished = true;
                    Debug.LogException(e, c.owner.name + " coroutine");
                }
            }
            coroutines.RemoveAll(c => c.finished);
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> queue = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in queue)
                {
                    if (o is GameObject g) DestroyNow(g);
                    else if (o is Component c && !c.destroyed)
                    {
                        if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
                        if (!(c is Behaviour bb) || bb.awoken) Send(c, "OnDestroy");
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                    }
                }
            }
            objects.RemoveAll(g => g.destroyed);

            if (pendingScene == null)
            {
                AsyncOperation op = loads.FirstOrDefault(l => l.allowSceneActivation);
                if (op != null)
                {
                    loads.Remove(op);
                    op.isDone = true;
                    pendingScene = op.scene;
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                SwitchScene(name);
            }
        }

        static void DestroyNow(GameObject root)
        {
            if (root.destroyed) return;
            List<GameObject> tree = new List<GameObject>();
            root.Collect(tree);
            foreach (GameObject g in tree)
            {
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        if (active && b.enabled && b.awoken) Send(c, "OnDisable");
                        if (b.awoken) Send(c, "OnDestroy");
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        /// <summary>Application quit, once: OnApplicationQuit to every script, then the prefs are saved.</summary>
        public static void Quit()
        {
            if (quitDone) return;
            quitDone = QuitRequested = true;
            foreach (Behaviour b in LiveBehaviours()) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    public static class Time
    {
        static float scaledTime, unscaledTime, scale = 1f;
        internal static bool inFixedUpdate;

        public static float timeScale { get { return scale; } set { scale = value; } }
        /// <summary>
        /// Time.deltaTime here is always the fixed frame step of 1/60 second times timeScale, or
        /// 0.02 inside FixedUpdate. Unity measures the real time between frames, so its value
        /// changes from frame to frame. At a timeScale of 0.5, for example, this stub gives about
        /// 0.00833 on every frame.
        /// </summary>
        public static float deltaTime { get { return inFixedUpdate ? fixedDeltaTime : Simulation.FrameStep * scale; } }
        /// <summary>
        /// This is always 1/60 second, whatever timeScale is. Unity's unscaledDeltaTime is the
        /// measured real time of the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return Simulation.FrameStep; } }
        /// <summary>
        /// The 0.02 here matches Unity's default, but the stub has no setter. Unity lets the game
        /// assign a new fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return scaledTime; } }
        /// <summary>
        /// This adds 1/60 second each frame and ignores timeScale, so it counts simulated frames.
        /// Unity's realtimeSinceStartup reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        internal static void BeginFrame()
        {
            scaledTime += Simulation.FrameStep * scale;
            unscaledTime += Simulation.FrameStep;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            unscaledTime = 0;
            scale = 1f;
            inFixedUpdate = false;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        G = 103,
        H = 104,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>The host sets, for the next frame, keys pressed, the mouse, touches and acceleration.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static bool nextButton, button, down, up;
        static Vector3 nextMouse, mouse;
        static Touch[] nextTouches = new Touch[0], currentTouches = new Touch[0];

        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static Touch[] touches { get { return currentTouches; } }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Only button 0 (the left button) is tracked. Buttons 1 and 2 always give false, while
        /// Unity reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int b) { return b == 0 && button; }
        public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && up; }

        public static void PressKey(KeyCode key) { nextKeys.Add(key); }

        /// <summary>The mouse for the next frame: position and whether the left button is held.</summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            nextMouse = position;
            nextButton = held;
        }

        public static void SetTouches(params Touch[] list) { nextTouches = list; }

        internal static void BeginFrame()
        {
            keys.Clear();
            keys.UnionWith(nextKeys);
            nextKeys.Clear();
            down = nextButton && !button;
            up = !nextButton && button;
            button = nextButton;
            mouse = nextMouse;
            currentTouches = nextTouches;
            nextTouches = new Touch[0];
        }

        internal static void Reset()
        {
            nextKeys.Clear();
            keys.Clear();
            nextButton = button = down = up = false;
            nextMouse = mouse = Vector3.zero;
            nextTouches = currentTouches = new Touch[0];
            acceleration = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The stub always reports a fixed 1080 by 1920 portrait screen. Unity gives the actual
        /// size of the display or window.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        /// <summary>Unknown on this machine, as the engine reports it: 0.</summary>
        public static float dpi { get { return 0f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public class AsyncOperation
    {
        internal string scene;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Application
    {
        internal static string loadedLevel = "";

        public static string loadedLevelName { get { return loadedLevel; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// The value is only stored: the frame step stays 1/60 second whatever is set. In Unity,
        /// targetFrameRate changes how often frames run on platforms that honour it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Switches at the end of the frame.</summary>
        public static void LoadLevel(string name) { Simulation.RequestScene(name); }

        /// <summary>Switches at the end of a frame once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { scene = name };
            if (!Simulation.SceneExists(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                op.isDone = true;
                return op;
            }
            Simulation.loads.Add(op);
            return op;
        }

        /// <summary>The app ends at the end of this frame, as the host's quit command ends it.</summary>
        public static void Quit() { Simulation.QuitRequested = true; }
    }

    public static class Debug
    {
        /// <summary>Every logged line goes here too (the log viewer listens).</summary>
        internal static Action<string> Logged;

        static void Write(string level, object message)
        {
            string line = level + message;
            Console.Error.WriteLine(line);
            Logged?.Invoke(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        internal static void LogException(Exception e, string where) { Write("Exception in " + where + ": ", e); }
    }

    /// <summary>A real store in one file: PLAYERPREFS_FILE, else a file in the user's home; read at first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;
        static Dictionary<string, string> strings;

        class Store
        {
            public Dictionary<string, int> Ints { get; set; }
            public Dictionary<string, string> Strings { get; set; }
        }

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game_playerprefs.json") : path;
            }
        }

        static void Load()
        {
            if (ints != null) return;
            ints = new Dictionary<string, int>();
            strings = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            Store s = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath));
            if (s?.Ints != null) ints = s.Ints;
            if (s?.Strings != null) strings = s.Strings;
        }

        internal static void Unload() { ints = null; strings = null; }

        public static int GetInt(string key, int defaultValue)
        {
            Load();
            return ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static string GetString(string key, string defaultValue)
        {
            Load();
            return strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static void SetInt(string key, int value)
        {
            Load();
            ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Load();
            strings[key] = value;
        }

        public static void Save()
        {
            Load();
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(new Store { Ints = ints, Strings = strings }));
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered under that path, else a text file of that name (any extension) under Resources next to the game.</summary>
        public static Object Load(string path)
        {
            if (Simulation.prefabs.TryGetValue(path, out Object prefab)) return prefab;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        /// <summary>
        /// This unloads nothing and returns an operation that is already done. Unity's
        /// UnloadUnusedAssets frees assets that nothing references, and it finishes asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}

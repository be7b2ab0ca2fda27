// Stand-in for the game engine (UnityEngine): the host-side Engine (scenes, frames, input, prefabs, logs),
// coroutines, Time, Application, Input, Screen and Debug. Not the real engine: it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        static readonly List<GameObject> toWake = new List<GameObject>();
        static int building;
        static string pendingLoad;
        internal static double time, fixedAcc;
        static bool inDown, inUp, inMoved;
        static Vector3 inPos;
        static readonly HashSet<KeyCode> inKeys = new HashSet<KeyCode>();

        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; private set; }
        public static List<string> Gui { get; } = new List<string>();
        public static List<string> Sounds { get; } = new List<string>();
        public static List<string> Log { get; } = new List<string>();
        public static bool Echo = true;
        public static string ResourcesRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        // ---- scenes ----
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static bool HasScene(string name) => scenes.ContainsKey(name);

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, runs the builder with waking deferred,
        /// then wakes the new objects in creation order.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return; }
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT is null && !g.keep) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            Application.loadedLevelName = name;
            building++;
            try { build(); }
            finally { building--; }
            var list = toWake.ToArray();
            toWake.Clear();
            foreach (var g in list) Wake(g);
        }

        // ---- frames ----
        /// <summary>One frame of `seconds` unscaled time.</summary>
        public static void RunFrame(float seconds)
        {
            FrameCount++;
            Input.down = inDown; Input.up = inUp;
            if (inDown) Input.held = true;
            if (inUp) Input.held = false;
            if (inMoved) Input.mousePosition = inPos;
            Input.keys.Clear(); Input.keys.UnionWith(inKeys);
            inDown = inUp = inMoved = false; inKeys.Clear();

            float dt = seconds * Time.timeScale;
            time += dt;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = dt;
            RunStarts();
            fixedAcc += dt;
            while (fixedAcc >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                ForEach("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            RunStarts();
            ForEach("Update");
            RunCoroutines(false);
            Gui.Clear();
            ForEach("OnGUI");
            RunCoroutines(true);
            foreach (var l in later.Where(l => l.frame <= FrameCount).ToArray())
            {
                later.Remove(l);
                try { l.action(); } catch (Exception e) { LogException(e, null, "Engine.Later"); }
            }
            foreach (var d in destroys.ToArray())
                if (d.due <= time + 1e-6) { destroys.Remove(d); DestroyNow(d.obj); }
            objects.RemoveAll(g => g.destroyed);
            if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; LoadScene(n); }
        }

        /// <summary>RunFrame(1/60) repeated for that much time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds * 60)); i < n && !QuitRequested; i++) RunFrame(1f / 60f);
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            foreach (var g in objects.ToArray())
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour b && b.awake && !b.Dead) Messages.Call(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        public static void Later(Action action) => later.Add((FrameCount + 1, action));

        // ---- objects ----
        /// <summary>Turns root and its children into a prefab: outside the scene, no messages, not found.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (var g in Tree(root))
            {
                g.prefab = true;
                objects.Remove(g);
                toWake.Remove(g);
                foreach (var b in g.comps.OfType<MonoBehaviour>()) { startQueue.Remove(b); StopCoroutines(b); }
            }
            return root;
        }

        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed).ToArray();

        /// <summary>For tests: forgets every object without messages and resets time, input and logs.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); destroys.Clear(); startQueue.Clear(); later.Clear(); toWake.Clear();
            pendingLoad = null; building = 0; QuitRequested = false;
            inDown = inUp = inMoved = false; inKeys.Clear();
            Input.down = Input.up = Input.held = false; Input.keys.Clear(); Input.mousePosition = Vector3.zero;
            Gui.Clear(); Sounds.Clear(); Log.Clear();
            Time.timeScale = 1; Time.deltaTime = 0; time = 0; fixedAcc = 0; FrameCount = 0;
            Application.loadedLevelName = "";
            Physics.Clear();
            Random.rng = new System.Random(1);
        }

        // ---- input ----
        public static void MouseDown(Vector3 pixels) { inDown = true; MouseMove(pixels); }
        public static void MouseMove(Vector3 pixels) { inPos = pixels; inMoved = true; }
        public static void MouseUp(Vector3 pixels) { inUp = true; MouseMove(pixels); }
        public static void KeyDown(KeyCode key) => inKeys.Add(key);
        public static Vector3 WorldToScreen(Vector3 world) { var c = Camera.main; return c == null ? world : c.WorldToScreenPoint(world); }

        // ---- prefs ----
        public static void LoadPrefs(string path) => PlayerPrefs.Load(path);
        public static void SavePrefs(string path) => PlayerPrefs.Save(path);

        // ---- internals ----
        static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToArray()) foreach (var x in Tree(c.go)) yield return x;
        }

        /// <summary>Awake and OnEnable for the components not yet awake (deferred while a scene builder runs).</summary>
        internal static void Wake(GameObject g)
        {
            if (g.prefab || g.destroyed) return;
            if (building > 0) { if (!toWake.Contains(g)) toWake.Add(g); return; }
            if (!g.activeInHierarchy) return;
            for (int i = 0; i < g.comps.Count; i++)
            {
                var c = g.comps[i];
                if (c.awake || c.destroyed) continue;
                c.awake = true;
                if (!(c is MonoBehaviour b)) continue;
                startQueue.Add(b);
                Messages.Call(b, "Awake");
                if (b.on && !b.Dead && g.activeInHierarchy) Messages.Call(b, "OnEnable");
            }
        }

        internal static void Activate(GameObject g)
        {
            if (!g.active || g.destroyed) return;
            if (building == 0)
                foreach (var c in g.comps.Where(c => c.awake).ToArray())
                    if (c is MonoBehaviour b && b.on && !b.destroyed) Messages.Call(b, "OnEnable");
            Wake(g);
            foreach (var ch in g.transform.children.ToArray()) Activate(ch.go);
        }

        internal static void Deactivate(GameObject g, bool root)
        {
            if (!root && !g.active) return;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b);
                    if (b.awake && b.on && !b.destroyed) Messages.Call(b, "OnDisable");
                }
            foreach (var ch in g.transform.children.ToArray()) Deactivate(ch.go, false);
        }

        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, time + t));

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                if (g.destroyed) return;
                if (!g.prefab && g.activeInHierarchy) Deactivate(g, true);
                var tree = Tree(g).ToArray();
                foreach (var x in tree)
                    foreach (var c in x.comps.ToArray())
                        if (c is MonoBehaviour b) { StopCoroutines(b); if (b.awake && !x.prefab) Messages.Call(b, "OnDestroy"); }
                foreach (var x in tree) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
                g.transform.SetParentRaw(null);
            }
            else if (obj is Component c)
            {
                if (c.Dead || c is Transform) return;
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b);
                    if (b.awake && !c.go.prefab)
                    {
                        if (b.on && c.go.activeInHierarchy) Messages.Call(b, "OnDisable");
                        Messages.Call(b, "OnDestroy");
                    }
                }
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void RunStarts()
        {
            foreach (var b in startQueue.ToArray())
            {
                if (b.Dead) { startQueue.Remove(b); continue; }
                if (!b.on || !b.go.activeInHierarchy || b.go.prefab) continue;
                startQueue.Remove(b);
                b.started = true;
                Messages.Call(b, "Start");
            }
        }

        static void ForEach(string message)
        {
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour b && b.started && b.on && !b.destroyed && !g.destroyed && g.activeInHierarchy)
                        Messages.Call(b, message);
            }
        }

        internal static void LogException(Exception e, MonoBehaviour b, string where)
        {
            var f = new StackTrace(e, true).GetFrames()?.FirstOrDefault(x =>
                x.GetMethod()?.DeclaringType != null && x.GetMethod().DeclaringType.Assembly != typeof(object).Assembly);
            var m = f?.GetMethod();
            Debug.LogError(e.GetType().Name + " in " + (b is null ? "" : b.GetType().Name + ".") + where + ": " + e.Message +
                (m == null ? "" : " (at " + m.DeclaringType.Name + "." + m.Name + (f.GetFileLineNumber() > 0 ? " line " + f.GetFileLineNumber() : "") + ")"));
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.Dead || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                var n = co.routine.GetType().Name;
                LogException(e, co.owner, n.StartsWith("<") && n.IndexOf('>') > 1 ? n.Substring(1, n.IndexOf('>') - 1) : n);
                return;
            }
            co.frame = FrameCount;
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.at = time + w.seconds;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.Dead || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool ready = co.wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && FrameCount > co.frame && (co.wait is WaitForSeconds ? time >= co.at - 1e-5
                        : co.wait is Coroutine inner ? inner.done : true);
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded: it is not registered"); return; }
            pendingLoad = name;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double at;
        internal bool done;
    }
    /// <summary>
    /// Loads still happen at the end of the frame that asked for them, but this operation reports
    /// done and full progress at once. Unity's AsyncOperation instead has isDone and progress
    /// follow the load.
    /// </summary>
    public class AsyncOperation : YieldInstruction { public bool isDone => true; public float progress => 1f; }

    public static class Time
    {
        /// <summary>Scaled; inside FixedUpdate it is the fixed step.</summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)Engine.time;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => Engine.FrameCount;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed at true in this stub, while Unity gives false in the Editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>The scene loads at the end of the frame; an unknown name logs an error and changes nothing.</summary>
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static AsyncOperation LoadLevelAsync(string name) { Engine.RequestLoad(name); return new AsyncOperation(); }
        public static void Quit() => Engine.Quit();
    }

    public static class Input
    {
        internal static bool down, up, held;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>Pixels from the bottom left.</summary>
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here for down, up and
        /// held. Unity reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are settable here so the host can choose the screen size; in Unity they
        /// are read-only and change through Screen.SetResolution.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(Str(message));
        /// <summary>
        /// Warnings and errors are stored in Engine.Log and echoed as plain text lines with a
        /// prefix. Unity's console keeps them as separate log types instead.
        /// </summary>
        public static void LogWarning(object message) => Write("WARNING: " + Str(message));
        public static void LogError(object message) => Write("ERROR: " + Str(message));
        public static void LogException(Exception e) => Write("ERROR: " + e);
        static string Str(object m) => m is null ? "Null" : m.ToString();
        static void Write(string line)
        {
            Engine.Log.Add(line);
            if (Engine.Echo) Console.WriteLine(line);
        }
    }
}

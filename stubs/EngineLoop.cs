// Stand-in for the Unity engine's player loop, Time, coroutines, SceneManager and PlayerPrefs.
// Frames advance by a fixed real step; the host drives them with EngineLoop.Run. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal float resumeAt;
        internal int resumeFrame;
        internal Coroutine waitFor;

        internal bool Ready
        {
            get
            {
                if (waitFor != null) return waitFor.done;
                return Time.frameCount >= resumeFrame && Time.time >= resumeAt - EngineLoop.Epsilon;
            }
        }

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e)
            {
                done = true;
                throw new Exception("Coroutine of " + owner.GetType().Name + " on '" + owner.name + "' failed: " + e.Message, e);
            }
            if (!more) { done = true; return; }
            waitFor = routine.Current as Coroutine;
            resumeFrame = Time.frameCount + 1;
            // Anything yielded other than a Coroutine or WaitForSeconds, null included, resumes
            // the routine on the next frame in this stub. Unity gives its other yield instructions
            // their own waits, such as real time for WaitForSecondsRealtime.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }
    }

    /// <summary>Host-only: the engine loop. Run(seconds) plays the game for that many real seconds.</summary>
    public static class EngineLoop
    {
        public const float RealStep = 0.02f;
        internal const float Epsilon = 1E-04f;
        private static double time, realTime;
        internal static bool loading;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(float at, Action action)> realTimeQueue = new List<(float, Action)>();

        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        /// <summary>Runs frames for that many real seconds (0: only the end-of-frame work).</summary>
        public static void Run(float realSeconds)
        {
            int frames = (int)Math.Round(realSeconds / RealStep);
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
            EndOfFrame();
        }

        /// <summary>Host-only: a new run of the game starts its clocks at 0, with nothing scheduled.</summary>
        public static void Restart()
        {
            Reset();
            time = realTime = 0;
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
        }

        /// <summary>Calls action once this much real time has passed (native SDK answers).</summary>
        internal static void AfterRealTime(float seconds, Action action)
        {
            realTimeQueue.Add((Time.realtimeSinceStartup + seconds, action));
        }

        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.Error.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
            }
        }

        private static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.gameObject.activeInHierarchy;
        }

        private static void Frame()
        {
            Time.frameCount++;
            // Real time here advances by exactly RealStep per frame rather than being read from a
            // clock as in Unity. So realtimeSinceStartup, and deltaTime at timeScale 1, move by
            // 0.02 s each frame.
            realTime += RealStep;
            time += (double)RealStep * Time.timeScale;
            Time.realtimeSinceStartup = (float)realTime;
            Time.deltaTime = RealStep * Time.timeScale;
            Time.time = (float)time;

            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.enabled && Live(mb))
                {
                    mb.started = true;
                    Guard(() => Lifecycle.Call(mb, "Start"));
                }
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.enabled && Live(mb)) Guard(() => Lifecycle.Call(mb, "Update"));

            foreach (var co in coroutines.ToArray())
                if (!co.done && co.Ready) Guard(co.Step);
            coroutines.RemoveAll(c => c.done);

            foreach (var inv in invokes.ToArray())
                if (Time.time >= inv.at - Epsilon)
                {
                    invokes.Remove(inv);
                    if (inv.owner.destroyed) continue;
                    var m = Lifecycle.FindMethod(inv.owner.GetType(), inv.method);
                    if (m != null) Guard(() => m.Invoke(inv.owner, null));
                }

            foreach (var item in realTimeQueue.ToArray())
                if (Time.realtimeSinceStartup >= item.at - Epsilon)
                {
                    realTimeQueue.Remove(item);
                    Guard(item.action);
                }
            EndOfFrame();
        }

        private static void EndOfFrame()
        {
            // Destroyed objects and components get no OnDisable or OnDestroy call in this stub,
            // unlike Unity, which calls OnDestroy on each destroyed script that had been awoken.
            foreach (var obj in destroyQueue.ToArray())
            {
                if (obj is GameObject go) DestroyTree(go, true);
                else if (obj is Component c)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    StopOwnedBy(x => x == (object)c);
                }
            }
            destroyQueue.Clear();
            SceneManager.LoadPending();
            // PlayerPrefs changes are written to the file at the end of any frame that made them,
            // while Unity writes them only on Save or when the application quits.
            PlayerPrefs.Flush();
        }

        internal static void DestroyTree(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            if (detach)
            {
                var t = go.transform;
                if (t.parentTF != null) t.parentTF.children.Remove(t);
                else SceneManager.roots.Remove(go);
            }
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject, false);
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                behaviours.Remove(c as MonoBehaviour);
            }
            StopOwnedBy(mb => mb.gameObject == (object)go);
        }

        private static void StopOwnedBy(Func<MonoBehaviour, bool> test)
        {
            foreach (var co in coroutines) if (test(co.owner)) co.done = true;
            invokes.RemoveAll(i => test(i.owner));
        }

        internal static void Reset()
        {
            foreach (var root in SceneManager.roots.ToArray()) DestroyTree(root, false);
            SceneManager.roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            realTimeQueue.Clear();
        }
    }

    /// <summary>Kept in a text file (PlayerPrefs.FilePath, from the PLAYERPREFS_PATH setting).</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static bool dirty;
        private static string path;

        public static string FilePath
        {
            get { return path ?? (path = Path.GetFullPath(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.txt")); }
            set { path = value; values = null; dirty = false; }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), v = Unescape(parts[2]);
                    if (parts[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (parts[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else values[key] = v;
                }
                return values;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        private static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

        private static T Get<T>(string key, T def) { return Values.TryGetValue(key, out var v) && v is T t ? t : def; }

        private static void Set(string key, object value) { Values[key] = value; dirty = true; }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); dirty = true; }

        public static void Save() { dirty = true; Flush(); }

        internal static void Flush()
        {
            if (!dirty) return;
            dirty = false;
            var lines = Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" +
                Escape(p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(FilePath, lines);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects() { return SceneManager.roots.ToArray(); }
    }

    /// <summary>The host registers the scene it builds in code; LoadScene rebuilds it.</summary>
    public static class SceneManager
    {
        internal static readonly System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject>();
        private static readonly System.Collections.Generic.Dictionary<string, System.Action> scenes = new System.Collections.Generic.Dictionary<string, System.Action>();
        private static string active = string.Empty;
        private static string pending;

        public static void RegisterScene(string name, System.Action build) { scenes[name] = build; }

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        /// <summary>As in Unity, the load happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            EngineLoop.Reset();
            active = name;
            EngineLoop.loading = true;
            try { scenes[name](); }
            finally { EngineLoop.loading = false; }
            foreach (var root in roots.ToArray()) Lifecycle.AwakeTree(root);
        }
    }
}

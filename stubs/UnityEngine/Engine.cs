// A plain stand-in of the Unity engine, not Unity: the frame loop, scenes, time, keys, the log and
// the few static services that the game's scripts call. It draws nothing and plays no sound; the
// host (example/) registers the scenes, feeds the keys, runs the frames and shows what it likes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine. One call of Frame runs one frame of Step seconds.
    /// </summary>
    public static class Engine
    {
        public const float Step = 0.02f;
        public static readonly List<string> log = new List<string>();
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<GameObject> dying = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string scene, pending;
        internal static bool loading;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>The objects of the running scene, children included, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects;

        /// <summary>build makes a scene's objects; an object made outside it belongs to no scene (a prefab).</summary>
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        public static void Press(string key, bool down)
        {
            if (down) Input.held.Add(key); else Input.held.Remove(key);
        }

        public static void Frame()
        {
            if (pending != null) Load();
            Input.now = new HashSet<string>(Input.held);
            Time.deltaTime = Step * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.sinceLoad += Time.deltaTime;
            foreach (var b in Live<MonoBehaviour>())
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.Send("Start");
                }
            if (Time.deltaTime > 0)
            {
                Call("FixedUpdate");
                Physics();
            }
            Call("Update");
            foreach (var r in routines.ToArray())
                if (!r.owner.gameObject.activeInHierarchy || Time.now >= r.until - 1e-9 && !r.Next())
                    routines.Remove(r);
            foreach (var o in dying.ToArray()) Kill(o);
            dying.Clear();
            Input.before = Input.now;
        }

        /// <summary>Awake for each behaviour of an active object that has not had it yet.</summary>
        internal static void Wake()
        {
            foreach (var b in Live<MonoBehaviour>())
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
        }

        static void Load()
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) Kill(o);
            routines.Clear();
            dying.Clear();
            touching.Clear();
            scene = pending;
            pending = null;
            Time.sinceLoad = 0;
            loading = true;
            scenes[scene]();
            loading = false;
            Wake();
        }

        static List<T> Live<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        static void Call(string message)
        {
            foreach (var b in Live<MonoBehaviour>())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) b.Send(message);
        }

        /// <summary>Moves the bodies, then sends OnTriggerEnter to both objects of each pair of boxes that starts to overlap.</summary>
        static void Physics()
        {
            foreach (var body in Live<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
            var now = new HashSet<(Collider, Collider)>();
            var all = Live<Collider>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!Solid(a) || !Solid(b)) continue;
                    Vector3 d = a.transform.position - b.transform.position;
                    if (Math.Abs(d.x) >= 1 || Math.Abs(d.y) >= 1 || Math.Abs(d.z) >= 1) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) m.Send("OnTriggerEnter", b);
                    foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) m.Send("OnTriggerEnter", a);
                }
            touching = now;
        }

        static bool Solid(Collider c) => c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.dying;

        static void Kill(GameObject o)
        {
            foreach (var child in o.transform.children.ToArray()) Kill(child.gameObject);
            o.transform.parent?.children.Remove(o.transform);
            o.destroyed = o.transform.destroyed = true;
            foreach (var c in o.components) c.destroyed = true;
            objects.Remove(o);
        }
    }

    /// <summary>A running coroutine; it resumes once the scaled time reaches until.</summary>
    internal class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator steps;
        internal double until;

        internal bool Next()
        {
            try
            {
                if (!steps.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.Log(e.GetType().Name + ": " + e.Message + " in " + owner.GetType().Name);
                return false;
            }
            until = Time.now + (steps.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        internal static double now, sinceLoad;
        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
        public static float timeSinceLevelLoad => (float)sinceLoad;
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { LeftShift, RightShift }

    /// <summary>Keys by name: "space", "z", "1", "left shift", the arrows "up", "down", "left", "right".</summary>
    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), now = new HashSet<string>(), before = new HashSet<string>();

        public static bool GetKeyDown(string name) => now.Contains(name) && !before.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key == KeyCode.LeftShift ? "left shift" : "right shift");
        public static bool GetKeyUp(string name) => !now.Contains(name) && before.Contains(name);

        public static float GetAxisRaw(string axisName) =>
            axisName == "Horizontal" ? Down("right") - Down("left") : Down("up") - Down("down");

        static int Down(string name) => now.Contains(name) ? 1 : 0;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.log.Add(message?.ToString());
            if (Engine.log.Count > 200) Engine.log.RemoveAt(0);
        }
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>From min up to max, max left out.</summary>
        public static int Range(int min, int max) => source.Next(min, max);

        /// <summary>Between the two bounds, in either order.</summary>
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Floor(float f) => MathF.Floor(f);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>A load takes effect at the start of the next frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}

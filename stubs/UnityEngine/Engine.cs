// Stand-in for the game engine's (UnityEngine) frame loop, time, input, randomness, log, screen and
// camera. play/ and the tests drive it through Engine and the Input.Press/Move/Release calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameLength = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        private static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        private static readonly HashSet<string> logged = new HashSet<string>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static float time;

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        // Forgets every object, pending call and loaded save, as a fresh start of the game does.
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) if (!g.destroyed) g.Kill();
            invokes.Clear();
            touching.Clear();
            Resources.prefabs.Clear();
            SceneManager.pending = null;
            PlayerPrefs.Forget();
            Input.Release();
            Input.EndFrame();
            Time.timeScale = 1;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(Tuple.Create(target, method, time + delay));
        }

        // One frame: Awake, Start, Update, the due Invokes, trigger enters, then a pending scene load.
        // Returns whether a scene was loaded.
        public static bool Frame()
        {
            Time.deltaTime = FrameLength * Time.timeScale;
            time += Time.deltaTime;
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.awoken)) { b.awoken = again = true; Send(b, "Awake"); }
                foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.awoken && !b.started)) { b.started = again = true; Send(b, "Start"); }
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started)) if (b.gameObject.activeInHierarchy) Send(b, "Update");

            var due = invokes.Where(i => i.Item3 <= time + 1e-4f).OrderBy(i => i.Item3).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (var call in due) if (call.Item1 != null) Send(call.Item1, call.Item2);

            Trigger();
            Input.EndFrame();
            return SceneManager.Apply();
        }

        // The components of that type on the active objects.
        internal static List<T> Live<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        // Every pair of active colliders that starts to overlap tells the behaviours of both. The
        // colliders come in the objects' order, so a pair is the same tuple every frame.
        private static void Trigger()
        {
            var colliders = Live<Collider2D>();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].Overlaps(colliders[j]))
                        now.Add(Tuple.Create(colliders[i], colliders[j]));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                TriggerEnter(pair.Item1, pair.Item2);
                TriggerEnter(pair.Item2, pair.Item1);
            }
            touching = now;
        }

        private static void TriggerEnter(Collider2D self, Collider2D other)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, "OnTriggerEnter2D", other);
        }

        // Messages are found by name, private ones too. An exception is logged once and the frame
        // goes on, as in the engine.
        private static void Send(MonoBehaviour target, string name, params object[] args)
        {
            var key = Tuple.Create(target.GetType(), name);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || target.IsDestroyed) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                string error = target.GetType().Name + "." + name + ": " + e.InnerException;
                if (logged.Add(error)) Debug.Log(error);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Input
    {
        private static bool down, up, held;
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }

        // The touch screen: play/ and the tests press, move and release here.
        public static void Press(Vector3 point) { mousePosition = point; down = held = true; }
        public static void Move(Vector3 point) { mousePosition = point; }
        public static void Release() { up = held; held = false; }
        internal static void EndFrame() { down = up = false; }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // Upper bound exclusive; the bounds may come in either order.
        public static int Range(int min, int max)
        {
            return min == max ? min : random.Next(Math.Min(min, max), Math.Max(min, max));
        }

        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    // In the stand-in a screen point is a world point; the camera shows x -9 to 9, y -5 to 5.
    public class Camera
    {
        public static readonly Camera main = new Camera();
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}

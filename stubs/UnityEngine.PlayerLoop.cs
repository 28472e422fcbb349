// Stand-in for Unity's player loop (UnityEngine): the scene, a fixed simulated frame time, Awake,
// Start, Update and LateUpdate, coroutines and Invoke, Time, Input, Application and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is the simulated time, frame count times frame time, not wall-clock time as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;
        internal double until;
        internal int frame;
        internal bool stopped;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public static class Input
    {
        internal static bool down, up;
        internal static GameObject pointerTarget;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>
        /// The pointer is the world position of the pointed-at object, not screen pixels as in
        /// Unity.
        /// </summary>
        public static Vector3 mousePosition => pointerTarget != null ? pointerTarget.transform.position : Vector3.zero;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static string dataPath => AppContext.BaseDirectory;

        /// <summary>The folder named by the PERSISTENT_DATA_PATH setting, else PersistentData beside the build.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>Sends OnApplicationQuit to every active behaviour and ends the run.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Scene.Behaviours()) Scene.Call(b, "OnApplicationQuit");
            Scene.quit = true;
        }
    }

    internal static class Scene
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static float frameTime = 1f / 60f;
        internal static bool quit;
        static int frame;
        static double time;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(double at, MonoBehaviour owner, string method)> invokes = new List<(double, MonoBehaviour, string)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The tree below go, go first, children in sibling order.</summary>
        internal static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        /// <summary>Every active object of the scene in drawing order.</summary>
        internal static IEnumerable<GameObject> All() => roots.ToList().SelectMany(r => Tree(r.gameObject)).Where(g => g.activeInHierarchy);

        internal static List<MonoBehaviour> Behaviours() => All().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Calls a message method if the behaviour has it; an exception is logged, as Unity does.</summary>
        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception: " + e.InnerException);
                return null;
            }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (wasActive && !go.activeInHierarchy) StopRoutines(r => !r.owner.gameObject.activeInHierarchy);
            else if (!wasActive && go.activeInHierarchy)
            {
                foreach (GameObject g in Tree(go).Where(g => g.activeInHierarchy)) g.components.ToList().ForEach(Awake);
            }
        }

        /// <summary>A copy of the tree outside the scene, its components copied and not yet awake.</summary>
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, active = source.active };
            copy.transform.CopyFrom(source.transform);
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Component c in source.components.Where(c => !(c is Transform))) copy.components.Add(c.CloneTo(copy));
            foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform);
            return copy;
        }

        internal static void AddToScene(GameObject root)
        {
            foreach (GameObject g in Tree(root)) g.asset = false;
            roots.Add(root.transform);
            ActivationChanged(root, false);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (GameObject g in Tree(go).ToList())
                {
                    g.components.ToList().ForEach(Kill);
                    g.destroyed = true;
                }
                (go.transform.parent != null ? go.transform.parent.children : roots).Remove(go.transform);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                Kill(c);
            }
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                StopRoutines(r => r.owner == b);
                if (b.awoken) Call(b, "OnDestroy");
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.gameObject.name}' is inactive!");
                return null;
            }
            var r = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            routines.Add(r);
            Step(r);
            return r;
        }

        internal static void StopRoutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine r in routines.Where(r => which(r))) r.stopped = true;
            routines.RemoveAll(r => r.stopped);
        }

        static void Step(Coroutine r)
        {
            bool more;
            try
            {
                more = r.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
                more = false;
            }
            if (!more) r.stopped = true;
            if (r.stopped)
            {
                routines.Remove(r);
                return;
            }
            r.waitFor = r.routine.Current;
            r.frame = frame;
            if (r.waitFor is WaitForSeconds w) r.until = time + w.seconds - 1e-6;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine r in routines.ToList())
            {
                if (r.stopped || (r.waitFor is WaitForEndOfFrame) != endOfFrame) continue;
                // Any yielded value other than WaitForSeconds or WaitForEndOfFrame resumes on the
                // next frame, so yielding another Coroutine does not wait for it to finish, unlike
                // Unity.
                if (endOfFrame || (r.waitFor is WaitForSeconds ? time >= r.until : r.frame < frame)) Step(r);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((time + delay - 1e-6, owner, method));

        /// <summary>One frame of the player loop.</summary>
        internal static void Frame()
        {
            frame++;
            time += frameTime;
            Time.deltaTime = frameTime;
            Time.realtimeSinceStartup = (float)time;
            List<GameObject> objects = All().ToList();
            List<MonoBehaviour> behaviours = Behaviours();
            bool live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // Physics steps once per frame by the whole frame time and no FixedUpdate is sent,
            // unlike Unity, which runs physics at its own fixed step, several times or not at all
            // in a frame.
            Physics.Step(objects, frameTime);
            foreach (MonoBehaviour b in behaviours.Where(live)) Call(b, "Update");
            foreach (var due in invokes.Where(i => i.at <= time).ToList())
            {
                invokes.Remove(due);
                if (!due.owner.destroyed) Call(due.owner, due.method);
            }
            RunRoutines(false);
            foreach (Animation a in objects.SelectMany(g => g.components.OfType<Animation>())) a.Step(frameTime);
            DG.Tweening.DOTween.Step(frameTime);
            foreach (MonoBehaviour b in behaviours.Where(live)) Call(b, "LateUpdate");
            RunRoutines(true);
        }
    }
}

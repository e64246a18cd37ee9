// Stand-in for the Unity engine's player loop and its services (Time, Input, Screen, Application,
// Debug, PlayerPrefs, WaitForSeconds, AsyncOperation), written from the callers in src/. The host
// program drives it: it loads scenes, runs frames and presses taps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// One frame is this many seconds of unscaled time.
        /// </summary>
        public const float FrameStep = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        internal static bool building;
        internal static bool inFrame;

        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frameCount;
        static double fixedTimeLeft;
        static bool tapQueued;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int readyFrame;
        }

        /// <summary>
        /// A prefab stays out of the running scene: nothing runs on it, only its copies run.
        /// </summary>
        public static GameObject Prefab(GameObject prefab)
        {
            foreach (var go in prefab.Tree()) objects.Remove(go);
            return prefab;
        }

        /// <summary>
        /// Presses the left mouse button and the Jump button, at this screen point, for the next
        /// frame.
        /// </summary>
        public static void Tap(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            tapQueued = true;
        }

        public static void Run(float seconds)
        {
            // Each frame is a fixed FrameStep, 1/60 s, whatever wall time passes, whereas Unity
            // measures every frame. So "wait 1" runs exactly 60 frames.
            for (int i = 0; i < Math.Round(seconds / FrameStep); i++) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            Input.pressed = tapQueued;
            tapQueued = false;
            float step = FrameStep * Time.timeScale;

            ForEachScript(script => !script.started, script =>
            {
                script.started = true;
                Send(script, "Start");
            });

            fixedTimeLeft += step;
            while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                ForEachScript(script => script.started, script => Send(script, "FixedUpdate"));
                Physics.Step(Time.fixedDeltaTime);
            }

            Time.time += step;
            Time.deltaTime = step;
            ForEachScript(script => script.started, script => Send(script, "Update"));
            ResumeRoutines();

            Input.pressed = false;
            foreach (var entry in destroyQueue.FindAll(entry => entry.time <= Time.time))
            {
                destroyQueue.Remove(entry);
                if (entry.target is GameObject go) DestroyNow(go);
                else entry.target.destroyed = true;
            }
            inFrame = false;
            SceneManager.LoadPending();
        }

        static void ForEachScript(Predicate<MonoBehaviour> when, Action<MonoBehaviour> action)
        {
            foreach (var go in objects.ToArray())
            {
                foreach (var component in go.components.ToArray())
                {
                    if (component is MonoBehaviour script && script.enabled && go.activeInHierarchy && when(script)) action(script);
                }
            }
        }

        /// <summary>
        /// Calls the named message method of the script, private or public, if it has one.
        /// </summary>
        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            Type type = script.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(script, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// Sends the message to every script of an active object.
        /// </summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (!go.activeInHierarchy) return;
            foreach (var component in go.components.ToArray())
            {
                if (component is MonoBehaviour script) Send(script, message, arg);
            }
        }

        /// <summary>
        /// Awake once, then OnEnable, for the scripts of the objects that are active; nothing while
        /// a scene is being built.
        /// </summary>
        internal static void Wake(List<GameObject> list)
        {
            if (building) return;
            foreach (var go in list)
            {
                foreach (var component in go.components.ToArray())
                {
                    if (!(component is MonoBehaviour script) || !go.activeInHierarchy) continue;
                    if (!script.awoken)
                    {
                        script.awoken = true;
                        Send(script, "Awake");
                    }
                    if (script.enabled && go.activeInHierarchy) Send(script, "OnEnable");
                }
            }
        }

        internal static void Sleep(List<GameObject> list)
        {
            foreach (var go in list)
            {
                foreach (var component in go.components.ToArray())
                {
                    if (!(component is MonoBehaviour script)) continue;
                    routines.RemoveAll(routine => routine.owner == script);
                    if (script.awoken && script.enabled) Send(script, "OnDisable");
                }
            }
        }

        internal static void DestroyNow(GameObject root)
        {
            if (root.destroyed) return;
            List<GameObject> tree = root.Tree();
            Sleep(tree.FindAll(go => go.activeInHierarchy));
            root.transform.SetParent(null, false);
            foreach (var go in tree)
            {
                objects.Remove(go);
                go.destroyed = true;
                foreach (var component in go.components) component.destroyed = true;
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            var wait = routine.body.Current as WaitForSeconds;
            // Only WaitForSeconds delays. Any other yielded value resumes on the next frame, so a
            // yielded AsyncOperation does not wait for isDone as it would in Unity.
            routine.resumeAt = Time.time + (wait == null ? 0f : wait.seconds);
            routine.readyFrame = frameCount + 1;
        }

        static void ResumeRoutines()
        {
            foreach (var routine in routines.ToArray())
            {
                if (routines.Contains(routine) && routine.readyFrame <= frameCount && routine.resumeAt <= Time.time) Step(routine);
            }
        }

        /// <summary>
        /// Ends the running scene and builds the named one through its registered builder; the
        /// scripts wake once the whole scene is in place.
        /// </summary>
        internal static void Load(Action build)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent == null) DestroyNow(go);
            }
            routines.Clear();
            destroyQueue.Clear();
            Physics.ClearContacts();
            building = true;
            build();
            building = false;
            Wake(new List<GameObject>(objects));
        }

        /// <summary>
        /// A fresh start of the program: no scene, time at zero, nothing saved, services as new.
        /// </summary>
        internal static void Reset()
        {
            Load(() => { });
            frameCount = 0;
            fixedTimeLeft = 0;
            tapQueued = false;
            Time.time = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            PlayerPrefs.DeleteAll();
            Advertisements.Advertisement.Reset();
            Purchasing.UnityPurchasing.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        internal static bool pressed;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can be down. Unity also reports buttons 1 and 2.
            return button == 0 && pressed;
        }

        public static bool GetButtonDown(string buttonName)
        {
            // Only "Jump" is known, and any other name gives false. Unity throws an
            // ArgumentException for a button that is not set up.
            return buttonName == "Jump" && pressed;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 whatever the display, unlike Unity, which gives the
        /// current screen or window size. A tap with no point lands at 540, 960.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        /// <summary>
        /// Setting this changes nothing here, because frames always advance by FrameStep.
        /// </summary>
        public static int targetFrameRate = -1;

        /// <summary>
        /// The game is built for Android (Google Play).
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Saved ints, kept in memory for the whole run of the program.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> saved = new Dictionary<string, int>();

        public static bool HasKey(string key)
        {
            return saved.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return saved.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            saved[key] = value;
        }

        public static void DeleteAll()
        {
            saved.Clear();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

// Stand-in for the Unity engine (not Unity's code): the frame loop, scenes, clocks, input, log and
// saved preferences. Engine is the host's side: the example and the tests drive it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Call
        {
            public MonoBehaviour behaviour;
            public string method;
            public float due, rate;
        }

        /// <summary>The build scenes in order, each a name and the builder that makes its objects.</summary>
        public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        public static string scene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> toAwake = new List<Component>();
        internal static readonly List<(Object target, float due)> doomed = new List<(Object, float)>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static bool building;
        internal static string sceneToLoad;

        /// <summary>A GameObject kept out of every scene: no messages, never destroyed by a load.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name) { live = false };
            objects.Remove(prefab);
            return prefab;
        }

        /// <summary>Calls a message by name, private ones too; what it throws is logged, as Unity does.</summary>
        public static void Send(Component target, string message, params object[] args)
        {
            try
            {
                target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        internal static void SendAll(GameObject target, string message, object arg)
        {
            foreach (var c in target.components.OfType<MonoBehaviour>().ToList())
            {
                Send(c, message, arg);
            }
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            Physics.Step(Time.deltaTime);
            foreach (var b in Behaviours().Where(b => b.started))
            {
                Send(b, "Update");
            }
            foreach (var call in invokes.Where(c => c.due <= Time.time).ToList())
            {
                call.due += call.rate;
                if (call.rate <= 0 || !call.behaviour.gameObject.live)
                {
                    invokes.Remove(call);
                }
                if (call.behaviour.gameObject.live)
                {
                    Send(call.behaviour, call.method);
                }
            }
            foreach (var b in Behaviours().Where(b => b.started))
            {
                Send(b, "LateUpdate");
            }
            foreach (var d in doomed.Where(d => d.due <= Time.time).ToList())
            {
                doomed.Remove(d);
                if (d.target is GameObject g)
                {
                    Kill(g);
                }
                else
                {
                    d.target.Owner.components.Remove((Component)d.target);
                }
            }
            if (sceneToLoad != null)
            {
                Load(sceneToLoad);
            }
            Input.Upkeep();
        }

        private static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        private static void Kill(GameObject g)
        {
            g.live = false;
            objects.Remove(g);
            g.transform.Attach(null);
            foreach (Transform child in g.transform)
            {
                Kill(child.gameObject);
            }
        }

        private static void Load(string name)
        {
            sceneToLoad = null;
            foreach (var g in objects.Where(g => !g.kept && g.transform.parent == null).ToList())
            {
                Kill(g);
            }
            scene = name;
            Time.timeSinceLevelLoad = 0;
            building = true;
            scenes.Find(s => s.name == name).build();
            building = false;
            var awaking = toAwake.ToList();
            toAwake.Clear();
            foreach (var c in awaking)
            {
                Send(c, "Awake");
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed here, so every frame advances both clocks by exactly 1/60 s; in Unity, deltaTime
        /// is the measured length of the last frame.
        /// </summary>
        public const float deltaTime = 1f / 60;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    /// <summary>
    /// Only four platforms exist here, where Unity's enum has many more, so any other name fails to
    /// parse.
    /// </summary>
    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting, and the process keeps running until the host stops; in a Unity
        /// player, Quit also ends the application.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    /// <summary>
    /// Only Escape exists here, unlike Unity's full list of keys.
    /// </summary>
    public enum KeyCode { Escape }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    /// <summary>The host sets the public fields; the game reads them through the methods.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseButton;
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static Vector3 lastMousePosition;

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>"Fire1" is 1 while the mouse button is held; "Mouse X" is 0.1 x the mouse's x movement this frame.</summary>
        public static float GetAxis(string axisName) =>
            axisName == "Fire1" ? (mouseButton ? 1 : 0) : axisName == "Mouse X" ? 0.1f * (mousePosition.x - lastMousePosition.x) : 0;

        internal static void Upkeep()
        {
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++)
            {
                touches[i] = new Touch { phase = TouchPhase.Stationary, position = touches[i].position };
            }
            keysDown.Clear();
            lastMousePosition = mousePosition;
        }
    }

    /// <summary>Kept in PlayerPrefs.txt beside the running program: read at first use, written at each Set.</summary>
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, string> prefs;

        private static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out var v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static void SetInt(string key, int value) => SetString(key, value.ToString());
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.scenes.Count;

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }

    public static class SceneUtility
    {
        /// <summary>
        /// The path is built from the scene's name under a fixed Assets/Scenes folder, while Unity
        /// returns the path the scene really has in the build settings.
        /// </summary>
        public static string GetScenePathByBuildIndex(int buildIndex) => "Assets/Scenes/" + Engine.scenes[buildIndex].name + ".unity";
    }
}

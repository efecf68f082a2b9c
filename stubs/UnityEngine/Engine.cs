// Stand-in for the Unity engine's player loop (UnityEngine): the frame, messages found by
// reflection, time, touch input, screen, camera, PlayerPrefs, logging and scene loading.
// Not the engine: no rendering, no physics beyond box contacts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What the player drives: the world's roots, one frame at a time.
    /// A frame: Awake for objects that came alive, Start, Update, tweens, 2D contacts, answers
    /// that were due, destroys, then a pending scene load.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<(float time, int frame, Action action)> s_Later = new List<(float, int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// A fresh start of the player: no objects, time zero, every stand-in as it starts.
        /// </summary>
        public static void Reset()
        {
            s_Roots.Clear();
            s_PendingDestroy.Clear();
            s_Later.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Input.touches = new Touch[0];
            PlayerPrefs.s_Values = null;
            SceneManager.Reset();
            Physics2D.s_Contacts.Clear();
            Advertisements.Advertisement.Reset();
            DG.Tweening.DOTween.s_Tweens.Clear();
            Zenject.ProjectContext.Instance = null;
            VoxelBusters.NativePlugins.NPBinding.Reset();
        }

        /// <summary>
        /// Removes a hierarchy from the world and keeps it as a prefab to instantiate.
        /// </summary>
        public static GameObject AsPrefab(GameObject go)
        {
            s_Roots.Remove(go);
            return go;
        }

        /// <summary>
        /// Runs the action on a later frame, once the delay has passed.
        /// </summary>
        public static void Later(Action action, float delay = 0f)
        {
            s_Later.Add((Time.time + delay, Time.frameCount, action));
        }

        public static void Frame()
        {
            StartPass();
            foreach (var behaviour in Behaviours().Where(b => b.m_Started && b.enabled).ToList())
            {
                if (!behaviour.IsDestroyed) Send(behaviour, "Update");
            }
            DG.Tweening.DOTween.Update(Time.deltaTime);
            Physics2D.Step();
            foreach (var due in s_Later.Where(l => l.frame < Time.frameCount && l.time <= Time.time).ToList())
            {
                s_Later.Remove(due);
                Guard(due.action);
            }
            DestroyPending();
            SceneManager.LoadPending();
            Time.time += Time.deltaTime;
            Time.frameCount++;
        }

        internal static void AwakePass()
        {
            List<MonoBehaviour> pending;
            while ((pending = Behaviours().Where(b => !b.m_Awoken).OrderBy(Order).ToList()).Count > 0)
            {
                foreach (var behaviour in pending.Where(b => !b.m_Awoken && !b.IsDestroyed))
                {
                    behaviour.m_Awoken = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        static void StartPass()
        {
            List<MonoBehaviour> pending;
            AwakePass();
            while ((pending = Behaviours().Where(b => !b.m_Started && b.enabled).ToList()).Count > 0)
            {
                foreach (var behaviour in pending.Where(b => !b.m_Started && !b.IsDestroyed))
                {
                    behaviour.m_Started = true;
                    Send(behaviour, "Start");
                }
                AwakePass();
            }
        }

        static int Order(MonoBehaviour b) => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;

        /// <summary>
        /// Every object in the world whose hierarchy is active, parents first.
        /// </summary>
        internal static IEnumerable<GameObject> World()
        {
            var stack = new Stack<GameObject>(s_Roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                if (!go.m_ActiveSelf || go.m_Destroyed) continue;
                yield return go;
                for (var i = go.transform.m_Children.Count - 1; i >= 0; i--) stack.Push(go.transform.m_Children[i].gameObject);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() => World().ToList().SelectMany(go => go.m_Components.OfType<MonoBehaviour>()).ToList();

        static void DestroyPending()
        {
            var pending = s_PendingDestroy.ToList();
            s_PendingDestroy.Clear();
            foreach (var obj in pending.Where(o => !o.IsDestroyed))
            {
                if (obj is GameObject go) DestroyNow(go); else DestroyComponent((Component)obj);
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform); else s_Roots.Remove(go);
            go.transform.m_Parent = null;
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var component in go.m_Components.ToList()) DestroyComponent(component);
            foreach (var child in go.transform.m_Children.ToList()) MarkDestroyed(child.gameObject);
        }

        static void DestroyComponent(Component component)
        {
            component.m_Destroyed = true;
            if (component is MonoBehaviour behaviour) Send(behaviour, "OnDestroy");
        }

        /// <summary>
        /// Calls a message method (private ones too) if the behaviour has it; an exception is
        /// logged and the frame goes on, as in the engine.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string name, params object[] args)
        {
            var key = (behaviour.GetType(), name);
            if (!s_Methods.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                s_Methods[key] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, args));
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
        }
    }

    public static class Time
    {
        public static readonly float deltaTime = 1f / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>
    /// The player sets the touches of each frame.
    /// </summary>
    public static class Input
    {
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
    }

    /// <summary>
    /// Set by the player.
    /// </summary>
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Application
    {
        public static bool isEditor => false;
    }

    /// <summary>
    /// Orthographic; Camera.main is the active camera tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Engine.World().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var centre = transform.position;
            return new Vector3(
                centre.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                centre.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
                centre.z + position.z);
        }
    }

    /// <summary>
    /// Kept in a file, so a restart of the player keeps them. The environment variable
    /// PLAYERPREFS_FILE names the file.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_Values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-player", "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("exception: " + exception);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single }

    /// <summary>
    /// Scenes are what the player registered under a name. A load happens at the end of the
    /// frame: every object but the DontDestroyOnLoad ones goes, the new scene is built and
    /// awoken, then sceneLoaded fires.
    /// </summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static string s_Pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void Register(string name, Action build) => s_Scenes[name] = build;

        public static void LoadScene(string sceneName) => s_Pending = sceneName;

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Pending = null;
            sceneLoaded = null;
        }

        internal static void LoadPending()
        {
            if (s_Pending == null) return;
            var name = s_Pending;
            s_Pending = null;
            foreach (var root in Engine.s_Roots.Where(r => !r.m_DontDestroyOnLoad).ToList()) Engine.DestroyNow(root);
            s_Scenes[name]();
            Engine.AwakePass();
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }
    }
}

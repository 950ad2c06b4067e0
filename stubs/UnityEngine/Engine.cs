// Stand-in for the Unity engine, written from this project's calls: the player loop, scene
// loading, the screen and speakers (one line on Screen per thing a player sees or hears), and
// the small static services (Time, Input, Application, Debug, PlayerPrefs, Random).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

namespace UnityEngine
{
    /// <summary>The part a Unity player does: the start registers scenes and runs frames here.</summary>
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        public static TextWriter Screen = Console.Out, Log = Console.Error;
        public static bool HasQuit { get; internal set; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int frame;
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static (int index, Action then)? pendingScene;
        static float fixedTime;
        static bool building;

        /// <summary>Forgets every object, scene, room and clock, for a fresh start.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            keys.Clear();
            scenes.Clear();
            NetworkMatch.rooms.Clear();
            NetworkManager.singleton = null;
            pendingScene = null;
            Time.time = fixedTime = 0;
            frame = 0;
            HasQuit = false;
        }

        /// <summary>Registers the next scene in build order.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static void Press(KeyCode key) => keys.Add(key);

        /// <summary>A prefab is an asset: never woken or updated, only cloned.</summary>
        public static GameObject Prefab(GameObject prefab)
        {
            foreach (var g in Tree(prefab).ToList())
            {
                g.asset = true;
                objects.Remove(g);
            }
            return prefab;
        }

        /// <summary>Runs code that builds objects, then wakes them as a loaded scene's objects wake.</summary>
        public static void Build(Action build)
        {
            var first = objects.Count;
            building = true;
            build();
            building = false;
            foreach (var g in objects.Skip(first).ToList()) WakeOne(g);
            Flush();
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.time += deltaTime;
            foreach (var b in Live().Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            Time.deltaTime = FixedStep;
            for (fixedTime += deltaTime; fixedTime >= FixedStep * 0.999f; fixedTime -= FixedStep)
                foreach (var b in Live()) b.Send("FixedUpdate");
            Time.deltaTime = deltaTime;
            foreach (var b in Live()) b.Send("Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.owner.gameObject.destroyed) c.done = true;
                else if (!c.done && c.Ready) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            keys.Clear();
            Flush();
            if (pendingScene.HasValue)
            {
                var (index, then) = pendingScene.Value;
                pendingScene = null;
                destroyQueue.AddRange(objects.Where(g => g.transform.parent == null && !g.keep));
                Flush();
                Show("scene " + scenes[index].name);
                Build(scenes[index].build);
                then?.Invoke();
                Flush();
            }
        }

        internal static void Load(int index, Action then = null) => pendingScene = (index, then);

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        internal static void Show(string line, GameObject about = null)
        {
            if (!building && about?.asset != true) Screen.WriteLine(line);
        }

        static IEnumerable<Behaviour> Live() => objects.ToList()
            .SelectMany(g => g.components.OfType<Behaviour>().ToList())
            .Where(b => b.live && b.gameObject.activeInHierarchy);

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

        static void Flush()
        {
            foreach (var g in destroyQueue.ToList())
            {
                foreach (var x in Tree(g).ToList())
                {
                    x.destroyed = true;
                    objects.Remove(x);
                }
                g.transform.parent = null;
            }
            destroyQueue.Clear();
        }

        /// <summary>Awake once, then OnEnable, for each behaviour that has become active in the hierarchy.</summary>
        internal static void Wake(GameObject root)
        {
            foreach (var g in Tree(root).ToList()) WakeOne(g);
        }

        static void WakeOne(GameObject g)
        {
            if (building || g.asset) return;
            foreach (var b in g.components.OfType<Behaviour>().ToList())
            {
                if (!g.activeInHierarchy) b.live = false;
                if (b.live || !g.activeInHierarchy) continue;
                b.live = true;
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
                b.Send("OnEnable");
            }
        }

        /// <summary>Clones the hierarchy with its serialized fields; references inside it point at the clones.</summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var root = original.Owner;
            var copy = Copy(root, root.name + "(Clone)", parent, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var type = pair.Key.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        {
                            var value = field.GetValue(pair.Key);
                            field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out var clone) ? clone : value);
                        }
            if (position.HasValue) copy.transform.position = position.Value;
            if (copy.activeInHierarchy) Show("show " + copy.name, copy);
            Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, string name, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(name, source.transform.GetType()) { active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.parent = parent;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localEulerAngles = source.transform.localEulerAngles;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = g.Attach(c.GetType());
            foreach (Transform child in source.transform)
                Copy(child.gameObject, child.gameObject.name, g.transform, map);
            return g;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);

        /// <summary>
        /// KeyCode has only Escape here, so any other name gives false, whereas Unity throws for an
        /// unknown key name.
        /// </summary>
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Show("quit");
            Engine.HasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log.WriteLine(message);

        public static void LogError(object message) => Engine.Log.WriteLine("error: " + message);
    }

    /// <summary>Kept in a small text file in the working directory, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.txt";

        /// <summary>
        /// Values live in PlayerPrefs.txt in the working directory, and SetInt rewrites the file at
        /// once, unlike Unity, which uses per-platform storage and writes on Save or quit.
        /// </summary>
        static Dictionary<string, int> Read() => File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllLines(FileName, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);

        /// <summary>
        /// NextDouble stays below 1, so the maximum is never returned, unlike Unity's float Range,
        /// which includes it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    /// <summary>A load happens at the end of the frame: all but the kept objects go, then the scene is built.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);

        /// <summary>
        /// An unknown name gives index -1 here and throws when the frame ends, whereas Unity only
        /// logs an error.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.Load(Engine.SceneIndex(sceneName));

        /// <summary>
        /// The mode is ignored, and only Single exists here, while Unity also offers Additive.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
    }
}

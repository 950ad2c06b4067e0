// Stand-in for the Unity engine, written from this project's calls: objects, components,
// transforms and coroutines, all run by Engine's player loop in one process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal GameObject Owner => this as GameObject ?? ((Component)this).gameObject;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null);

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which gives the clone that
        /// rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Engine.Clone(original, parent, position);

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj.Owner);

        public static void DontDestroyOnLoad(Object target) => target.Owner.keep = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep, asset, destroyed;

        public Transform transform { get; }

        /// <summary>Gets a RectTransform instead of a Transform when RectTransform is listed.</summary>
        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            Engine.objects.Add(this);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                Attach(type);
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(typeof(T));
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool activeSelf => active;

        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active) return;
            active = value;
            Engine.Show((value ? "show " : "hide ") + name, this);
            Engine.Wake(this);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool awoken, live, started;

        /// <summary>Receives the engine's messages (Awake, Start, Update...) and animation events.</summary>
        internal virtual void Send(string message) { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal override void Send(string message)
        {
            var key = (GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>Runs the routine to its first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this };
            coroutine.stack.Push(routine);
            coroutine.Step();
            if (!coroutine.done) Engine.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Only adds up the ancestors' positions and ignores their rotation and scale, unlike
            // Unity's Transform.position, which applies both.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Adds the angles to localEulerAngles directly, whereas Unity composes the rotation as a
        /// quaternion.
        /// </summary>
        public void Rotate(Vector3 eulers) => localEulerAngles = localEulerAngles + eulers;

        /// <summary>Re-parenting puts it at the end of its parent's children.</summary>
        public void SetAsLastSibling() => parent = parent;

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = value;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    /// <summary>A running routine; a yielded IEnumerator runs nested on its stack.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;

        internal bool Ready => frame < Engine.frame && (wait switch
        {
            WaitForSeconds _ => Time.time >= until,
            WaitUntil w => w.predicate(),
            Coroutine c => c.done,
            _ => true,
        });

        internal void Step()
        {
            frame = Engine.frame;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                if (wait is WaitForSeconds seconds) until = Time.time + seconds.seconds;
                return;
            }
            done = true;
        }
    }
}

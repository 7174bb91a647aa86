// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that the
// game's scripts and the example call. UnityHost runs its frames; AudioSource is a device stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        static bool IsNull(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// This stub destroys at once and casts to GameObject, so passing a component throws
        /// InvalidCastException. Unity removes just that component and delays destruction until
        /// after the current update.
        /// </summary>
        public static void Destroy(Object obj) => UnityHost.Destroy((GameObject)obj);

        /// <summary>
        /// Casting to GameObject makes a component argument throw here, where Unity applies it to
        /// the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).persistent = true;

        public static T FindObjectOfType<T>() where T : Object =>
            UnityHost.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Copies the original's whole object with its children; the copy's references to the
        /// original's parts (fields, button listeners) point into the copy. The copy is active.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(original as GameObject ?? (original as Component).gameObject, parent, map);
            // Unity keeps the original's active state on the copy, but this stub always activates
            // it.
            copy.SetActive(true);
            foreach (Component component in map.Values.OfType<Component>())
                for (Type type = component.GetType(); type != null; type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        if (value is UnityEvent unityEvent)
                            field.SetValue(component, unityEvent.CopyFor(map));
                        else if (value != null && map.TryGetValue(value, out object mapped))
                            field.SetValue(component, mapped);
                    }
            foreach (Component component in copy.Tree().SelectMany(o => o.components).ToList())
                UnityHost.Awaken(component);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, IDictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                Component clone = (Component)component.MemberwiseClone();
                if (clone is MonoBehaviour behaviour)
                    behaviour.awoken = false;
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children.ToList())
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;

        /// <summary>
        /// Every object gets a RectTransform here, where Unity's constructor adds a plain
        /// Transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            Attach(new RectTransform());
            UnityHost.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];

        /// <summary>
        /// This only sets the flag. Unity also calls OnEnable and OnDisable, and runs Awake on the
        /// first activation, none of which this stub does.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A component with no parameterless constructor is still created, as Unity does.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            Type type = typeof(T);
            object component = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            Attach((T)component);
            UnityHost.Awaken((T)component);
            return (T)component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(child => child.gameObject.Tree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// This includes inactive objects, unlike Unity, whose GetComponentInChildren skips them by
        /// default.
        /// </summary>
        public T GetComponentInChildren<T>() => gameObject.Tree().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        // Enumerates a copy, so children can be destroyed while enumerating.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Component
    {
        internal bool awoken;

        public void StartCoroutine(IEnumerator routine) => UnityHost.StartCoroutine(this, routine);

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
    }

    public class ScriptableObject : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class AudioClip : Object { }

    /// <summary>
    /// Device stand-in: playing a clip prints its name.
    /// </summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// A yielded operation; the coroutine resumes in the next frame.
    /// </summary>
    public class AsyncOperation { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Random
    {
        // Fixed seed, so a run repeats.
        static readonly System.Random random = new System.Random(3);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored, so AddComponent never adds it as Unity does.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}

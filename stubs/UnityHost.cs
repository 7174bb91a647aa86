// Stand-in for the host's own part of Unity (the player loop and the scenes that the editor holds):
// frames, the game clock, coroutines, Awake/Start/OnDestroy, and scene loading through the
// builders that the start registers. Also UnityEngine.SceneManagement, which it drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class UnityHost
    {
        public const float frameTime = 0.1f;
        /// <summary>
        /// One builder per scene name; it creates the scene's objects as the editor saved them.
        /// </summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string sceneToLoad;
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static bool building;
        static float time;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float until;
            public int frame;
        }

        /// <summary>
        /// Every active object, roots in creation order, each followed by its children.
        /// </summary>
        public static IEnumerable<GameObject> Visible =>
            objects.Where(o => o.transform.parent is null).ToList().SelectMany(o => o.Tree()).Where(o => o.activeInHierarchy);

        public static void Frame()
        {
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject root in objects.Where(o => o.transform.parent is null && !o.persistent).ToList())
                    Destroy(root);
                building = true;
                scenes[name]();
                building = false;
                foreach (Component component in objects.ToList().SelectMany(o => o.components.ToList()))
                    Awaken(component);
                SceneManager.Loaded(name);
            }
            foreach (MonoBehaviour behaviour in toStart.ToList())
            {
                if (!behaviour || !behaviour.gameObject.activeInHierarchy)
                    continue;
                toStart.Remove(behaviour);
                behaviour.Send("Start");
            }
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner)
                    routines.Remove(routine);
                else if (frame > routine.frame && time >= routine.until && !Step(routine))
                    routines.Remove(routine);
            }
            time += frameTime;
            frame++;
        }

        /// <summary>
        /// Awake as a component is created, but for a scene only once the whole scene is built.
        /// </summary>
        internal static void Awaken(Component component)
        {
            if (building || !(component is MonoBehaviour behaviour) || behaviour.awoken || !component.gameObject.activeInHierarchy)
                return;
            behaviour.awoken = true;
            behaviour.Send("Awake");
            toStart.Add(behaviour);
        }

        internal static void Destroy(GameObject gameObject)
        {
            foreach (GameObject o in gameObject.Tree().ToList())
            {
                objects.Remove(o);
                o.destroyed = true;
                foreach (Component component in o.components)
                {
                    if (component is MonoBehaviour behaviour && behaviour.awoken)
                        behaviour.Send("OnDestroy");
                    component.destroyed = true;
                }
            }
            gameObject.transform.SetParent(null);
        }

        /// <summary>
        /// Runs the routine to its first yield at once; it resumes only in a later frame.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator enumerator)
        {
            Routine routine = new Routine { owner = owner };
            routine.stack.Push(enumerator);
            if (Step(routine))
                routines.Add(routine);
        }

        static bool Step(Routine routine)
        {
            while (routine.stack.Count > 0)
            {
                IEnumerator top = routine.stack.Peek();
                if (!top.MoveNext())
                {
                    routine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    routine.stack.Push(nested);
                    continue;
                }
                routine.until = top.Current is WaitForSeconds wait ? time + wait.seconds : 0;
                routine.frame = frame;
                return true;
            }
            return false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// As in Unity, the scene is loaded in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => UnityHost.sceneToLoad = sceneName;

        internal static void Loaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
    }
}

// Plain stand-in for the Unity engine's player loop, written from what the scripts call: scenes,
// frames, the Awake, Start, Update and OnCollisionEnter messages, coroutines and destruction, with
// Time, Input, Application and Debug. The host registers the scenes, sets the input and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float until;
            public int frame;
            public bool endOfFrame, stopped;
        }

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static int sceneToLoad = -1;
        internal static int loadedLevel;

        // Set by Application.Quit: the loop steps no more frames.
        public static bool quit;

        // Scenes in build order.
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static string SceneName(int index) => scenes[index].name;
        /// <summary>
        /// An unknown scene name gives -1 and so loads nothing, without a message; Unity logs an
        /// error for a scene that is not in the build.
        /// </summary>
        internal static void Load(int index) => sceneToLoad = index;

        // One frame of the given real length.
        public static void Step(float seconds)
        {
            if (quit)
            {
                return;
            }
            Time.Advance(seconds);
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.awoken && Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // No physics step while time is frozen.
            if (Time.deltaTime > 0)
            {
                Physics.Step();
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && Runs(behaviour))
                {
                    // Only Awake, Start, Update and OnCollisionEnter are ever sent; Unity also
                    // sends messages such as OnEnable, LateUpdate, FixedUpdate and OnDestroy.
                    Send(behaviour, "Update");
                }
            }
            Resume(false);
            Resume(true);
            foreach (Object obj in doomed.ToArray())
            {
                Remove(obj);
            }
            doomed.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            StopCoroutines();
            if (sceneToLoad >= 0)
            {
                LoadScene();
            }
            Input.EndFrame();
        }

        static bool Runs(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                // The method must take exactly the given arguments. Unity also calls an
                // OnCollisionEnter that has no parameter, where Invoke here throws a
                // TargetParameterCountException that the catch does not take. A Start that returns
                // an IEnumerator is not run as a coroutine here, as Unity runs it.
                method?.Invoke(behaviour, args);
            }
            // The engine logs a script's error and goes on.
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        // Awake, once, for the behaviours of an object that is active, and of its active children.
        internal static void Awaken(GameObject obj)
        {
            if (building)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Awaken(child.gameObject);
                }
            }
        }

        static void LoadScene()
        {
            foreach (GameObject obj in objects)
            {
                obj.destroyed = true;
                obj.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            StopCoroutines();
            loadedLevel = sceneToLoad;
            sceneToLoad = -1;
            building = true;
            scenes[loadedLevel].build();
            building = false;
            foreach (GameObject obj in objects.ToArray())
            {
                if (obj.transform.parent == null && obj.activeSelf)
                {
                    Awaken(obj);
                }
            }
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            bool wasBuilding = building;
            building = true;
            GameObject copy = Copy(original, null);
            building = wasBuilding;
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            if (copy.activeSelf)
            {
                Awaken(copy);
            }
            return copy;
        }

        // Copies each component's public and [SerializeField] fields, as the engine's serialization does.
        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            // Values are copied as they stand: a reference to an object inside the
                            // template still points to the template, and a list is shared. Unity
                            // instead points such references at the copy's own objects and gives
                            // the copy its own lists.
                            field.SetValue(clone, field.GetValue(component));
                        }
                    }
                }
                copy.Attach(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        internal static void Destroy(Object obj) => doomed.Add(obj);

        static void Remove(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject && !gameObject.destroyed)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Remove(child.gameObject);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(gameObject);
            }
            obj.destroyed = true;
        }

        internal static T[] Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Advance(routine);
        }

        static void Advance(Routine routine)
        {
            bool more = false;
            try
            {
                more = routine.steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            if (!more)
            {
                routine.stopped = true;
                routines.Remove(routine);
                return;
            }
            routine.endOfFrame = routine.steps.Current is WaitForEndOfFrame;
            // Any other yielded value, a nested routine among them, just resumes a frame later
            // here; Unity waits for a nested routine to finish.
            routine.until = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            routine.frame = Time.frameCount;
        }

        // WaitForSeconds resumes once that much scaled time has passed, WaitForEndOfFrame at the end of the frame.
        static void Resume(bool endOfFrame)
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.stopped && routine.endOfFrame == endOfFrame && (endOfFrame || (routine.frame < Time.frameCount && Time.time >= routine.until)))
                {
                    Advance(routine);
                }
            }
        }

        // Deactivating or destroying an object stops its coroutines; disabling a behaviour does not.
        internal static void StopCoroutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy)
                {
                    routine.stopped = true;
                    routines.Remove(routine);
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        internal static float realtimeSinceStartup { get; private set; }
        internal static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            // Real time is the sum of the stepped frame lengths, not the wall clock as in Unity.
            realtimeSinceStartup += seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode { Space = 32 }

    // The host sets the mouse, the buttons held and the keys pressed; a press counts as down for one frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        static readonly bool[] held = new bool[3], down = new bool[3];
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        public static void SetMouseButton(int button, bool value)
        {
            down[button] |= value && !held[button];
            held[button] = value;
        }

        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void EndFrame()
        {
            Array.Clear(down);
            pressed.Clear();
        }
    }

    public static class Application
    {
        // The scene is replaced at the end of the frame.
        public static void LoadLevel(string name) => Player.Load(Player.SceneIndex(name));
        public static void LoadLevel(int index) => Player.Load(index);
        public static int loadedLevel => Player.loadedLevel;
        public static string loadedLevelName => Player.SceneName(Player.loadedLevel);
        public static void Quit() => Player.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }
}

// Stand-in for the Unity engine's player loop. The host (Player, tests) sets the paths and the
// builders of scenes and avatar assets that Unity's scene files and bundles would hold, then drives
// the frames: Start, Update, coroutines, Destroy at the end of the frame, then scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Builds the objects of the named scene, as Unity's scene file would.</summary>
        public static Action<string> sceneBuilder;
        /// <summary>Builds the GameObject asset of the named bundle entry, as the bundle would hold it.</summary>
        public static Func<string, GameObject> assetBuilder;
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/');
        public static string persistentDataPath;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int frameCount;
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Tuple<string, bool, AsyncOperation>> sceneQueue = new List<Tuple<string, bool, AsyncOperation>>();
        private static List<MonoBehaviour> pendingAwake;
        private static string loadingScene;
        private static string activeScene;
        private static bool buildingAsset;

        internal static bool Building
        {
            get { return pendingAwake != null || buildingAsset; }
        }

        /// <summary>Forgets every object, coroutine and frame, and reads PlayerPrefs anew from the path: a new start of the app.</summary>
        public static void Reset(string persistentPath)
        {
            objects.ToList().ForEach(Kill);
            destroyQueue.Clear();
            coroutines.Clear();
            sceneQueue.Clear();
            frameCount = 0;
            Time.time = 0;
            activeScene = null;
            persistentDataPath = persistentPath;
            PlayerPrefs.Forget();
            Microphone.End(null);
        }

        public static AsyncOperation LoadScene(string sceneName, bool additive)
        {
            AsyncOperation operation = new AsyncOperation();
            sceneQueue.Add(Tuple.Create(sceneName, additive, operation));
            return operation;
        }

        public static AsyncOperation UnloadScene(string sceneName)
        {
            foreach (GameObject root in objects.Where(o => o.scene == sceneName && o.transform.parent is null))
            {
                Object.Destroy(root);
            }
            // The operation is done at once, though the roots go only at the end of the frame;
            // Unity's unload runs asynchronously and reports done later.
            return new AsyncOperation { isDone = true };
        }

        /// <summary>Sets the mouse position and releases the primary button in the next frame.</summary>
        public static void Tap(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
            Input.upFrame = frameCount + 1;
        }

        /// <summary>
        /// Only Awake, Start, Update and coroutines are run; Unity also calls OnEnable, LateUpdate,
        /// FixedUpdate, OnDisable and OnDestroy, which no behaviour receives in this stub.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Microphone.Fill();
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Live(behaviour) && behaviour.awoken && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Live(behaviour) && behaviour.started)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.steppedFrame < frameCount && Running(coroutine.owner) && coroutine.Ready)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.done || !Running(c.owner));
            foreach (Object obj in destroyQueue.ToArray())
            {
                Kill(obj);
            }
            destroyQueue.Clear();
            // A queued load is built and marked done before this Frame returns, so a coroutine
            // waiting on it resumes next frame; Unity spreads an async load over later frames.
            foreach (Tuple<string, bool, AsyncOperation> load in sceneQueue.ToArray())
            {
                sceneQueue.Remove(load);
                if (!load.Item2)
                {
                    // A single load kills every object here; Unity keeps objects marked
                    // DontDestroyOnLoad.
                    objects.ToList().ForEach(Kill);
                    activeScene = load.Item1;
                }
                loadingScene = load.Item1;
                Build(() => sceneBuilder(load.Item1));
                loadingScene = null;
                load.Item3.isDone = true;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutine.Step();
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        internal static void Register(GameObject gameObject)
        {
            if (!buildingAsset)
            {
                gameObject.scene = loadingScene ?? activeScene;
                objects.Add(gameObject);
            }
        }

        internal static void Awake(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.awoken || behaviour.gameObject.scene == null)
            {
                return;
            }
            if (pendingAwake != null)
            {
                pendingAwake.Add(behaviour);
                return;
            }
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        /// <summary>Awakes the components of an object that has become active, and of its children.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                Awake(component);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Awaken(child.gameObject);
                }
            }
        }

        internal static GameObject BuildAsset(string assetName)
        {
            buildingAsset = true;
            try
            {
                return assetBuilder(assetName);
            }
            finally
            {
                buildingAsset = false;
            }
        }

        /// <summary>Copies an object with its children and components; references inside the copied tree point to the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CloneTree(original, null, copies);
                foreach (KeyValuePair<object, object> pair in copies)
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, copies);
                    }
                }
            });
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = copy;
            copy.transform.parent = parent;
            copy.transform.position = original.transform.position;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component added = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(added);
                copies[component] = added;
            }
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> copies)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (value is GameObject[] array)
                    {
                        value = Array.ConvertAll(array, g => copies.TryGetValue(g, out object c) ? (GameObject)c : g);
                    }
                    else if (value != null && copies.TryGetValue(value, out object copied))
                    {
                        value = copied;
                    }
                    // Every instance field, private or not, is copied, and arrays other than
                    // GameObject[] and lists stay shared with the original; Unity's Instantiate
                    // copies only serialized fields and gives the copy its own arrays and lists.
                    field.SetValue(to, value);
                }
            }
            if (from is MonoBehaviour behaviour)
            {
                ((MonoBehaviour)to).enabled = behaviour.enabled;
            }
            Awake(to);
        }

        /// <summary>Runs a build with Awake held back until every object and field is in place, as a scene load does.</summary>
        private static void Build(Action build)
        {
            List<MonoBehaviour> outer = pendingAwake;
            List<MonoBehaviour> pending = pendingAwake = new List<MonoBehaviour>();
            try
            {
                build();
            }
            finally
            {
                pendingAwake = outer;
            }
            foreach (MonoBehaviour behaviour in pending)
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    Awake(behaviour);
                }
            }
        }

        private static bool Live(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static bool Running(MonoBehaviour owner)
        {
            return !owner.destroyed && owner.gameObject.activeInHierarchy;
        }

        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method == null)
            {
                return;
            }
            try
            {
                // A Start that returns IEnumerator is invoked but its result is dropped, so its
                // body never runs; Unity runs such a Start as a coroutine.
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static void Kill(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Kill(child.gameObject);
                }
                gameObject.transform.parent = null;
                gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }
    }
}

// Unity engine stand-in: the player loop. It keeps the scene's objects, steps frames of 1/30 s
// (Start, answers, Update, coroutines, Invoke timers, LateUpdate, OnGUI, delayed Destroy, level
// load), clones objects for Instantiate and loads the scenes that the host registers. Nothing is
// drawn; Output receives every log line, scene load and opened URL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        public static Action<string> Output = Console.WriteLine;

        /// <summary>
        /// Every exception a script threw since the last Reset; Unity logs them and goes on.
        /// </summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Timer> invokes = new List<Timer>();
        private static readonly List<Timer> destroys = new List<Timer>();
        private static List<Action> answers = new List<Action>();
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static int pendingLevel = -1;

        public static int frameCount { get; private set; }

        public static int loadedLevel { get; private set; }

        private class Timer
        {
            public Object target;
            public string methodName;
            public float at;
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// Runs the action on the next frame, after Start: how the stand-ins deliver their
        /// answers and the host its taps.
        /// </summary>
        public static void Later(Action action)
        {
            answers.Add(action);
        }

        /// <summary>
        /// A prefab: an object kept out of the scene for Instantiate to copy.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefab = true;
            return go;
        }

        /// <summary>
        /// Forgets every object, scene, timer and answer, and resets time and input.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            Errors.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            answers.Clear();
            scenes.Clear();
            pendingLevel = -1;
            loadedLevel = 0;
            frameCount = 0;
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.Clear(true);
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.transform.root.gameObject.isPrefab)
                    yield return go;
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
            for (int i = 0; i < frames; i++)
                Step();
        }

        /// <summary>
        /// Unlike Unity's loop, a frame here has no FixedUpdate or physics step and draws nothing.
        /// Time always advances by the fixed FrameTime scaled by timeScale, so Run(1) steps 30
        /// frames.
        /// </summary>
        public static void Step()
        {
            frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (behaviour.awoken && !behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    StartIfRoutine(behaviour, CallMessage(behaviour, "Start"));
                }
            }

            List<Action> due = answers;
            answers = new List<Action>();
            foreach (Action action in due)
                Guard(action);

            CallStarted("Update");
            RunCoroutines();
            RunInvokes();
            CallStarted("LateUpdate");
            GUILayout.BeginFrame();
            // OnGUI is called once per frame, whereas Unity calls it several times per frame, once
            // for each GUI event such as layout and repaint.
            CallStarted("OnGUI");
            GUILayout.EndFrame();
            RunDestroys();
            if (pendingLevel >= 0)
                LoadPendingLevel();
            Input.Clear(false);
        }

        private static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component component in go.components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                        yield return behaviour;
                }
            }
        }

        private static void CallStarted(string message)
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (behaviour.started && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                    CallMessage(behaviour, message);
            }
        }

        private static void StartIfRoutine(MonoBehaviour behaviour, object result)
        {
            IEnumerator routine = result as IEnumerator;
            if (routine != null)
                behaviour.StartCoroutine(routine);
        }

        internal static object CallMessage(Component component, string message)
        {
            MethodInfo method = FindMethod(component.GetType(), message);
            if (method == null || method.GetParameters().Length != 0)
                return null;
            return Invoke(component, method, new object[0]);
        }

        /// <summary>
        /// A method of that name, public or not, declared on the type or a base type.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && (found == null || method.GetParameters().Length < found.GetParameters().Length))
                        found = method;
                }
            }
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// Calls a script's method; an exception is logged and the frame goes on, as in Unity.
        /// </summary>
        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Activation

        /// <summary>
        /// Applies a change to the hierarchy, then wakes, enables or disables the scripts whose
        /// objects became active or inactive; deactivation stops their coroutines.
        /// </summary>
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            bool[] before = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++)
                before[i] = tree[i].activeInHierarchy;
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i])
                    continue;
                foreach (Component component in tree[i].components.ToArray())
                {
                    if (now)
                        Activate(component);
                    else
                        Deactivate(component);
                }
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
                CollectTree(child.gameObject, tree);
        }

        internal static void Activate(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null)
                return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                CallMessage(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                CallMessage(behaviour, "OnEnable");
        }

        private static void Deactivate(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null)
                return;
            if (behaviour.enabled)
                CallMessage(behaviour, "OnDisable");
            StopCoroutines(behaviour, null);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.routine = routine;
            coroutine.methodName = methodName;
            if (routine == null)
            {
                coroutine.done = true;
                return coroutine;
            }
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Stops the owner's coroutines started by that method name, or all of them for null.
        /// </summary>
        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == owner && (methodName == null || coroutine.methodName == methodName))
                {
                    coroutine.done = true;
                    coroutines.Remove(coroutine);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.lastFrame != frameCount && IsDue(coroutine))
                    Resume(coroutine);
            }
        }

        private static bool IsDue(Coroutine coroutine)
        {
            object waitingFor = coroutine.waitingFor;
            if (waitingFor is WaitForSeconds)
                return Time.time >= coroutine.resumeAt - 0.0001f;
            Coroutine other = waitingFor as Coroutine;
            if (other != null)
                return other.done;
            WWW www = waitingFor as WWW;
            // A yielded WWW makes this check call WaitUntilDone and then resume the coroutine in
            // this same frame, whereas Unity lets frames pass until the download finishes.
            if (www != null)
                www.WaitUntilDone();
            return true;
        }

        private static void Resume(Coroutine coroutine)
        {
            coroutine.lastFrame = frameCount;
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || coroutine.done)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.waitingFor = coroutine.routine.Current;
            WaitForSeconds wait = coroutine.waitingFor as WaitForSeconds;
            if (wait != null)
                coroutine.resumeAt = Time.time + wait.seconds;
        }

        // Invoke and Destroy timers

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
        {
            invokes.Add(new Timer { target = owner, methodName = methodName, at = Time.time + time });
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return invokes.Exists(t => t.target == owner && t.methodName == methodName);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(t => t.target == owner && t.methodName == methodName);
        }

        private static void RunInvokes()
        {
            foreach (Timer timer in invokes.ToArray())
            {
                if (Time.time < timer.at - 0.0001f || !invokes.Remove(timer) || !timer.target)
                    continue;
                MethodInfo method = FindMethod(timer.target.GetType(), timer.methodName);
                if (method != null)
                    Invoke(timer.target, method, new object[0]);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new Timer { target = obj, at = Time.time + delay });
        }

        private static void RunDestroys()
        {
            foreach (Timer timer in destroys.ToArray())
            {
                if (Time.time < timer.at - 0.0001f)
                    continue;
                destroys.Remove(timer);
                DestroyNow(timer.target);
            }
        }

        /// <summary>
        /// Destroyed scripts get no OnDisable or OnDestroy call here, unlike Unity, which sends
        /// both. Their coroutines and pending Invoke timers are dropped.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component component = (Component)obj;
                StopOwner(component);
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            go.transform.SetParent(null);
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject member in tree)
            {
                foreach (Component component in member.components)
                {
                    StopOwner(component);
                    component.destroyed = true;
                }
                member.destroyed = true;
                objects.Remove(member);
            }
        }

        private static void StopOwner(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null)
                return;
            StopCoroutines(behaviour, null);
            invokes.RemoveAll(t => t.target == behaviour);
        }

        // Levels

        internal static void LoadLevel(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else
                pendingLevel = index;
        }

        internal static void LoadLevel(int index)
        {
            if (index < 0 || index >= scenes.Count)
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
            else
                pendingLevel = index;
        }

        internal static string LevelName(int index)
        {
            return index < scenes.Count ? scenes[index].Key : null;
        }

        /// <summary>
        /// Every object not kept by DontDestroyOnLoad goes, with its coroutines and timers; then
        /// the scene's builder runs.
        /// </summary>
        private static void LoadPendingLevel()
        {
            int index = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.persistent)
                    DestroyNow(go);
            }
            destroys.RemoveAll(t => !t.target);
            loadedLevel = index;
            Output("[scene] " + scenes[index].Key);
            Guard(scenes[index].Value);
        }

        // Instantiate

        /// <summary>
        /// Copies the object with its children and components; fields that point into the copied
        /// hierarchy point at the copies. The copies wake at once when active.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(copy, tree);
            foreach (GameObject go in tree)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component component in go.components.ToArray())
                    Activate(component);
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(original.name);
            go.activeSelfValue = original.activeSelfValue;
            go.transform.SetParent(parent);
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        private static void CopyFields(Component source, Component destination, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field that is neither readonly nor NonSerialized is copied, private
                    // ones included, whereas Unity's Instantiate copies only serialized fields,
                    // which are public or marked SerializeField.
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly)
                        field.SetValue(destination, Remap(field.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object mapped;
            if (obj != null)
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                // A generic list whose element type is Object is rebuilt as a new list of the same
                // type, with each item remapped into the copied hierarchy.
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            // Any other value, such as a dictionary, is set on the copy as the same reference the
            // original holds, so both share it. Unity's Instantiate does not copy dictionaries at
            // all.
            return value;
        }
    }
}

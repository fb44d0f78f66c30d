// Unity engine stand-in: a GameObject with its components, activation and messages. Objects whose
// root is a prefab (Engine.Prefab) are outside the scene: not found, not updated, not awoken.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isPrefab;
        internal bool persistent;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.owner = this;
            components.Add(t);
            transform = t;
            Engine.Register(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object reads as inactive here; in Unity, reading this from a
                // destroyed GameObject throws MissingReferenceException.
                if (destroyed || !activeSelfValue)
                    return false;
                Transform parent = transform.parent;
                return parent == null ? !isPrefab : parent.gameObject.activeInHierarchy;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue != value)
                Engine.ChangeHierarchy(this, () => activeSelfValue = value);
        }

        public void SetActiveRecursively(bool state)
        {
            Engine.ChangeHierarchy(this, () => SetActiveSelfRecursively(this, state));
        }

        private static void SetActiveSelfRecursively(GameObject go, bool state)
        {
            go.activeSelfValue = state;
            foreach (Transform child in go.transform.children)
                SetActiveSelfRecursively(child.gameObject, state);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                    return component;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, found);
            return found.ToArray();
        }

        private void CollectInChildren(Type type, List<Component> found)
        {
            if (!activeSelfValue)
                return;
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                    found.Add(component);
            }
            foreach (Transform child in transform.children)
                child.gameObject.CollectInChildren(type, found);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            if (activeInHierarchy)
                Engine.Activate(component);
            return component;
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>
        /// Calls the method on every script of an active object, without the argument where it
        /// takes none; a handler that returns IEnumerator runs as a coroutine.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
                return;
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                MethodInfo method = behaviour == null ? null : Engine.FindMethod(component.GetType(), methodName);
                // Scripts without the method are skipped, and nothing is reported if none has it;
                // Unity's SendMessage by default logs an error when no receiver is found.
                if (method == null)
                    continue;
                object[] args = method.GetParameters().Length == 0 ? new object[0] : new object[] { value };
                object result = Engine.Invoke(behaviour, method, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                    behaviour.StartCoroutine(routine);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }
    }
}

// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): only the members that the game and its host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Clones a GameObject with its components and children.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            // Only a GameObject can be cloned here; a component throws InvalidCastException, where
            // Unity clones its object and returns the copy's component. The rotation is ignored.
            GameObject copy = ((GameObject)(Object)original).Clone(original.name + "(Clone)", parent);
            copy.transform.position = position;
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            // Removal takes effect at once and no OnDestroy is called. Unity delays destruction to
            // the end of the frame, calls OnDestroy and can also destroy a single component.
            GameObject target = (GameObject)obj;
            target.transform.parent = null;
            target.Unlist(true);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).ownScene = SceneManager.kept;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.Live<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal Scene ownScene;
        internal bool destroyed;

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public Scene scene => transform.parent != null ? transform.parent.gameObject.scene : ownScene;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object gets a RectTransform here, while Unity gives one only to UI objects.
            transform = Attach(new RectTransform());
            ownScene = SceneManager.loading ?? SceneManager.active;
            live.Add(this);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            return live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>Components of type T on every active object, in creation order.</summary>
        internal static List<T> Live<T>()
        {
            return live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        /// <summary>Activating an object wakes the scripts that were added while it was inactive.</summary>
        public void SetActive(bool value)
        {
            // Only Awake is ever called here. Unity also calls OnEnable when an object is
            // activated and OnDisable when it is deactivated.
            activeSelf = value;
            foreach (MonoBehaviour script in GetComponentsInChildren<MonoBehaviour>())
            {
                script.Wake();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return Attach(new T());
        }

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.ToList().SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }

        /// <summary>Calls the named method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                script.Call(methodName, value);
            }
        }

        internal GameObject Clone(string cloneName, Transform parent)
        {
            GameObject copy = new GameObject(cloneName) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1))
            {
                // This is a shallow copy, so fields still point at the original's objects. Unity
                // redirects references inside the cloned hierarchy to the copies.
                Component twin = component.Copy();
                if (twin is MonoBehaviour script)
                {
                    script.awake = script.started = false;
                }
                copy.Attach(twin);
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Clone(child.name, copy.transform).transform.localPosition = child.localPosition;
            }
            return copy;
        }

        /// <summary>Takes the object and its children out of the world; destroyed ones get no further call.</summary>
        internal void Unlist(bool destroy)
        {
            destroyed |= destroy;
            live.Remove(this);
            foreach (Transform child in transform.children)
            {
                child.gameObject.Unlist(destroy);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Scripts: Awake, Start, Update and LateUpdate are called by name, as Unity does.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }

        /// <summary>Runs to the first yield now; each yield return null waits one frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.coroutines.Add((this, routine));
            }
        }

        internal void Wake()
        {
            if (!awake && gameObject.activeInHierarchy)
            {
                awake = true;
                Call("Awake");
            }
        }

        /// <summary>An exception is printed and the frame goes on, as in the engine.</summary>
        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || gameObject.destroyed)
            {
                return;
            }
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            // Only the parents' positions are added. Unity also applies their rotation and scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}

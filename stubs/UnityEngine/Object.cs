// Stands in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and
// ScriptableObject, with Unity's null semantics for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal readonly int id;
        private string objectName = "";

        public Object()
        {
            id = Engine.Track(this);
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public override string ToString()
        {
            // The type is given by its short name, such as "Player (GameObject)", whereas Unity's
            // text uses the full name, such as UnityEngine.GameObject.
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null, false, null, default);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Engine.Clone(original, parent, false, null, default);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Engine.Clone(original, parent, instantiateInWorldSpace, null, default);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                // Only components are collected, so FindObjectsOfType<GameObject>() and
                // FindObjectOfType<GameObject>() find nothing here, while Unity returns loaded
                // GameObjects as well.
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed)
                        found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool kept;
        [NonSerialized] internal bool asset;
        [NonSerialized] internal bool pending;
        private bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Attach(rect ? new RectTransform() : new Transform());
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                    AddComponent(type);
            }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                // The name is compared whole, so a path such as "Parent/Child" matches only an
                // object with that literal name, whereas Unity's Find reads a '/' as a step down
                // the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        internal bool IsAsset
        {
            get { return transform.root.gameObject.asset; }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.WakeTree(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
                transform = t;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            component.OnAdded();
            Engine.WakeSelf(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                    return found;
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default;
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        internal virtual void OnAdded()
        {
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject.activeInHierarchy; }
        }

        internal virtual void OnEnabledChanged()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool onEnableCalled;

        internal override void OnEnabledChanged()
        {
            Engine.WakeSelf(gameObject);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutine(routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }
    }
}

// Stand-in for UnityEngine.GameObject: components, active state with the Unity message
// lifecycle (Awake/OnEnable on activation, OnDisable on deactivation), SendMessage and
// BroadcastMessage by reflection, Find by name or tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_active = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool keepOnLoad;

        public int layer;
        /// <summary>
        /// Plain field, so any string is kept, while Unity throws when a tag that isn't defined is
        /// set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            m_transform = new Transform();
            m_transform.gameObject = this;
            components.Add(m_transform);
            if (!isAsset)
            {
                Engine.Register(this);
            }
        }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                Transform t = m_transform;
                while (t != null)
                {
                    if (!t.gameObject.m_active)
                    {
                        return false;
                    }
                    t = t.parent;
                }
                return true;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            // On a destroyed object this quietly does nothing, whereas Unity throws a
            // MissingReferenceException.
            if (m_active == value || destroyed)
            {
                return;
            }
            bool wasLive = activeInHierarchy;
            m_active = value;
            bool isLive = activeInHierarchy;
            if (wasLive != isLive && !isAsset)
            {
                Engine.ActivationChanged(this, isLive);
            }
        }

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        #region Components
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return m_transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset && activeInHierarchy)
            {
                Engine.Awaken(c);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return GetComponent(typeof(T)) as T;
        }

        public Component GetComponent(Type type)
        {
            for (int i = 0; i < components.Count; ++i)
            {
                Component c = components[i];
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            for (int i = 0; i < components.Count; ++i)
            {
                Component c = components[i];
                if (!c.destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                {
                    list.Add((T)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentInChildren(typeof(T)) as T;
        }

        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy && !isAsset)
            {
                return null;
            }
            Component c = GetComponent(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in m_transform.children)
            {
                if (!child.gameObject.m_active)
                {
                    continue;
                }
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive) where T : Component
        {
            if (!includeInactive && !m_active)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                {
                    list.Add((T)c);
                }
            }
            foreach (Transform child in m_transform.children)
            {
                child.gameObject.CollectInChildren(list, includeInactive);
            }
        }

        public T GetComponentInParent<T>() where T : Component
        {
            Transform t = m_transform;
            while (t != null)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
                t = t.parent;
            }
            return null;
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animator animator { get { return GetComponent<Animator>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        #endregion

        #region Messages
        public void SendMessage(string methodName)
        {
            Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(this, methodName, value, true, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Messages.Send(this, methodName, null, false, options);
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object value)
        {
            BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            List<GameObject> targets = new List<GameObject>();
            CollectActive(targets);
            bool received = false;
            foreach (GameObject go in targets)
            {
                received |= Messages.Send(go, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        void CollectActive(List<GameObject> list)
        {
            if (!m_active)
            {
                return;
            }
            list.Add(this);
            foreach (Transform child in m_transform.children)
            {
                child.gameObject.CollectActive(list);
            }
        }
        #endregion

        #region Find
        /// <summary>
        /// Compares the whole name only; Unity's Find also reads a name containing '/' as a path
        /// down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// A tag that isn't defined just finds nothing here, while Unity throws a UnityException
        /// for it; FindGameObjectsWithTag behaves the same way.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
        #endregion
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}

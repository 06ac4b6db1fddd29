// Stand-in for Unity 4's GameObject: a named, taggable node with components, active or inactive in
// the hierarchy. Activating one runs Awake/OnEnable of its components and of its active children,
// deactivating it runs OnDisable and stops its coroutines, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        private Transform m_transform;

        /// <summary>
        /// Any tag string is accepted and compared exactly as given. Unity instead checks a tag
        /// against the project's defined tags and reports an error for one that is not defined,
        /// both when it is set and in CompareTag.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.Register(this);
            m_transform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform { get { return m_transform; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf)
                    return false;
                Transform parent = m_transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
                return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive)
                PlayerLoop.Activate(this);
            else if (wasActive && !isActive)
                PlayerLoop.Deactivate(this);
        }

        public bool CompareTag(string tagName)
        {
            return tag == tagName;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                    AddComponent(require.m_Type0);
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_gameObject = this;
            Serialization.FillSerializedFields(component);
            m_components.Add(component);
            PlayerLoop.OnComponentAdded(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentsInChildren(type, false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(this, type, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.m_children.ToArray())
                CollectInChildren(child.gameObject, type, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!PlayerLoop.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy)
                return;
            bool received = PlayerLoop.SendMessageTo(this, methodName, parameter);
            foreach (Transform child in transform.m_children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    // Any active child counts as a receiver whether or not it has the method. So
                    // the RequireReceiver error below shows only when this object has no receiver
                    // and no active children, whereas Unity reports it whenever nothing in the
                    // hierarchy handles the message.
                    child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
        }

        // Unity 4's shortcut properties.
        public Collider collider { get { return GetComponent<Collider>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        /// <summary>The first active GameObject with this name; a name with '/' is a path of parent
        /// names ending in the object's own (a leading '/' anchors it at a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            List<string> segments = parts.Where(p => p.Length > 0).ToList();
            if (segments.Count == 0)
                return null;
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.name != segments[segments.Count - 1])
                    continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = segments.Count - 2; i >= 0 && match; --i)
                {
                    t = t.parent;
                    match = t != null && t.name == segments[i];
                }
                if (match && (!rooted || t.parent == null))
                    return go;
            }
            return null;
        }

    }
}

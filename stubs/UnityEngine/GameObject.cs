// Stand-in for the Unity engine (UnityEngine.GameObject): components, active state, tags, lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        internal int m_scene = EngineLoop.SceneForNewObjects;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (live) EngineLoop.Created(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity rejects a tag that is not defined in
        /// the Tag Manager with an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here; Unity accepts only 0 to 31 and reports an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.parent) if (!t.gameObject.m_activeSelf) return false;
                return !m_destroyed;
            }
        }
        public UnityEngine.SceneManagement.Scene scene { get { return new UnityEngine.SceneManagement.Scene(m_scene); } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) EngineLoop.ActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { r.m_Type0, r.m_Type1 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            Object.InitSerializedFields(c);
            c.m_gameObject = this;
            m_components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        /// <summary>A UI element's RectTransform takes the place of its Transform, keeping its place in the hierarchy.</summary>
        internal Transform ReplaceTransform(Type type)
        {
            if (m_transform.GetType() == type) return m_transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_gameObject = this;
            t.TakePlaceOf(m_transform);
            m_components[m_components.IndexOf(m_transform)] = t;
            m_transform = t;
            return t;
        }

        internal IEnumerable<Component> Live(Type type) { return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return Live(type).FirstOrDefault(); }
        public T[] GetComponents<T>() { return Live(typeof(T)).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.Live(type));
            foreach (Transform c in go.m_transform.m_children) Collect(c.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.parent) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        /// <summary>
        /// Messages reach components of inactive objects here too; Unity sends none to an inactive
        /// GameObject.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !c.m_destroyed) received |= EngineLoop.Invoke(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform c in m_transform.m_children.ToArray()) c.gameObject.BroadcastMessage(methodName, parameter, options);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                // A path with a leading '/' starts at a root object; any other starts at an object of any depth.
                foreach (GameObject root in EngineLoop.LiveObjects().Where(g => (g.transform.parent == null || !name.StartsWith("/")) && g.name == first && g.activeInHierarchy))
                {
                    if (slash < 0) return root;
                    Transform t = root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineLoop.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            foreach (Transform c in m_transform.m_children.ToArray()) c.gameObject.DestroyNow();
            bool wasActive = activeInHierarchy;
            foreach (Component c in m_components.ToArray()) c.DestroyComponent(wasActive);
            m_transform.SetParent(null, true);
            base.DestroyNow();
            EngineLoop.Removed(this);
        }
    }
}

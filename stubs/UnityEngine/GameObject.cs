// Stand-in for Unity: GameObject, a named holder of components in a Transform tree. Activation runs
// Awake/OnEnable/OnDisable through Engine; objects built as prefab assets live in no scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal SceneData m_scene;      // null: a prefab asset
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components) {
            base.SetName(name);
            m_scene = Engine.NewObjectScene();
            bool rect = components != null && Array.Exists(components, t => typeof(Transform).IsAssignableFrom(t));
            m_transform = rect ? (Transform)Engine.CreateComponent(Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)), this)
                               : Engine.CreateComponent<Transform>(this);
            m_components.Add(m_transform);
            Engine.Register(this);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy {
            get {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.gameObject.m_activeSelf) return false;
                return true;
            }
        }
        /// <summary>
        /// Any string is accepted here, whereas Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }
        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public Scene scene { get { return new Scene(m_scene); } }
        public bool CompareTag(string tag) { return m_tag == tag; }

        public void SetActive(bool value) {
            if (m_activeSelf == value) return;
            bool before = activeInHierarchy;
            m_activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.ActivationChanged(this, after);
        }

        internal void SetScene(SceneData s) {
            m_scene = s;
            foreach (Transform c in m_transform.m_children) c.gameObject.SetScene(s);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) {
            foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type) {
            foreach (Component c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) {
            results.Clear();
            foreach (Component c in m_components) if (!c.m_destroyed && c is T t) results.Add(t);
        }
        public Component[] GetComponents(Type type) {
            var l = new List<Component>();
            foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in m_transform.m_children.ToArray()) {
                if (!includeInactive && !child.gameObject.m_activeSelf) continue;
                c = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); CollectInChildren(l, includeInactive); return l.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); CollectInChildren(results, false); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); CollectInChildren(results, includeInactive); }
        void CollectInChildren<T>(List<T> results, bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components) if (!c.m_destroyed && c is T t) results.Add(t);
            foreach (Transform child in m_transform.m_children.ToArray())
                if (includeInactive || child.gameObject.m_activeSelf) child.gameObject.CollectInChildren(results, includeInactive);
        }
        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
        public Component GetComponentInParent(Type type, bool includeInactive) {
            for (Transform t = m_transform; t != null; t = t.m_parent) {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>SendMessage to this object and each of its parents.</summary>
        public void SendMessageUpwards(string methodName) {
            bool any = false;
            for (Transform t = m_transform; t != null; t = t.m_parent) any |= Engine.SendMessage(t.gameObject, methodName, null);
            if (!any) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
            bool any = Broadcast(methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object parameter) {
            bool any = Engine.SendMessage(this, methodName, parameter);
            foreach (Transform c in m_transform.m_children.ToArray()) any |= c.gameObject.Broadcast(methodName, parameter);
            return any;
        }

        // ---- finding ----
        public static GameObject Find(string name) {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            bool rooted = name.StartsWith("/");
            string first = path.Split('/')[0];
            foreach (GameObject go in Engine.LiveObjects()) {
                if (!go.activeInHierarchy) continue;
                if (path.Contains("/")) {
                    if (go.name != first || (rooted && go.m_transform.m_parent != null)) continue;
                    Transform t = go.m_transform.Find(path.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                } else if (go.name == name) return go;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, whereas Unity throws; the first
        /// active live object with the tag wins.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) {
            foreach (GameObject go in Engine.LiveObjects()) if (go.activeInHierarchy && go.m_tag == tag) return go;
            return null;
        }
    }
}

// Stands in for the Unity engine API: GameObject and Component (the object tree and its components).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();

        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal RectTransform m_transform;
        [NonSerialized] internal bool m_activeSelf = true;
        // An asset (prefab, placeholder from a bundle) lives outside the scene: no Awake/Update, not found by Find.
        [NonSerialized] internal bool m_isAsset;
        // A placeholder grows the children and components that the code looks up.
        [NonSerialized] internal bool m_placeholder;
        [NonSerialized] int m_layer;
        [NonSerialized] string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, unlike Unity, where an object has a
            // plain Transform unless it is laid out as UI.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            s_objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal static GameObject CreateAsset(string name, bool placeholder)
        {
            GameObject go = new GameObject(name);
            go.m_isAsset = true;
            go.m_placeholder = placeholder;
            return go;
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored as the layer here, unlike Unity, which accepts only layers 0 to 31 and
        /// logs an error otherwise.
        /// </summary>
        public int layer { get { return m_layer; } set { m_layer = value; } }
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return m_tag == tag; }
        public bool isStatic { get; set; }

        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf) return false;
                }
                return true;
            }
        }
        // Active in the scene: the frame loop runs its behaviours.
        internal bool isLive
        {
            get
            {
                if (m_destroyed) return false;
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    GameObject g = t.m_gameObject;
                    if (!g.m_activeSelf || g.m_isAsset || g.m_destroyed) return false;
                }
                return true;
            }
        }
        internal bool inScene
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (t.m_gameObject.m_isAsset) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            RefreshTree();
        }

        // Runs Awake/OnEnable/OnDisable for every behaviour below this object whose state changed.
        internal void RefreshTree()
        {
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.Refresh();
            }
            for (int i = 0; i < m_transform.m_children.Count; i++)
            {
                m_transform.m_children[i].m_gameObject.RefreshTree();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return m_transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            // RequireComponent attributes on the type are not followed here, unlike Unity, which
            // also adds the components a type requires.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.Register(mb);
                mb.Refresh();
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return m_placeholder ? Grow(type) : null;
        }
        // A placeholder adds the component asked for, unless it is only an engine base type.
        Component Grow(Type type)
        {
            if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            return AddComponent(type);
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type) return c;
                }
            }
            if (m_placeholder)
            {
                Type t = TypeFinder.Find(type);
                if (t != null) return Grow(t);
            }
            return null;
        }
        public bool TryGetComponent<T>(out T component)
        {
            component = default(T);
            foreach (Component c in m_components)
            {
                if (c is T t) { component = t; return true; }
            }
            return false;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }
        public Component[] GetComponents(Type type)
        {
            return m_components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component found = FindInChildren(type, includeInactive);
            if (found == null && m_placeholder) found = Grow(type);
            return found;
        }
        Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            foreach (Transform child in m_transform.m_children)
            {
                Component c = child.m_gameObject.FindInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }
        public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            if (includeInactive || activeInHierarchy) Collect(includeInactive, result);
        }
        void Collect<T>(bool includeInactive, List<T> result)
        {
            if (!includeInactive && !m_activeSelf) return;
            foreach (Component c in m_components)
            {
                if (c is T t) result.Add(t);
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.m_gameObject.Collect(includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way up are searched too, unlike Unity, whose
            // GetComponentInParent without arguments finds components only on active objects.
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                foreach (Component c in t.m_gameObject.m_components)
                {
                    if (c is T found) return found;
                }
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_gameObject.activeInHierarchy) continue;
                foreach (Component c in t.m_gameObject.m_components)
                {
                    if (c is T found) list.Add(found);
                }
            }
            return list.ToArray();
        }

        // Calls the named method on every behaviour of this object.
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb) received |= Messages.Send(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Finds an active scene object by name or by path "a/b/c".
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            string path = rootOnly ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in SceneObjects())
            {
                if (go.name != first || !go.activeInHierarchy) continue;
                if (rootOnly && go.m_transform.m_parent != null) continue;
                if (slash < 0) return go;
                Transform t = go.m_transform.FindExisting(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// Any tag string is accepted and no match gives null, unlike Unity, which throws for a tag
        /// that is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.m_tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in SceneObjects())
            {
                if (go.m_tag == tag && go.activeInHierarchy) list.Add(go);
            }
            return list.ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only a MeshFilter and a MeshRenderer are added, with no mesh set and no collider,
            // unlike Unity, which assigns the built-in mesh and adds a matching collider.
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }

        // Live scene objects in creation order.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_objects)
            {
                if (!go.m_destroyed && go.inScene) list.Add(go);
            }
            return list;
        }
        internal static List<GameObject> AllObjects() { return new List<GameObject>(s_objects); }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            // Children go first; each behaviour gets OnDisable then OnDestroy.
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.m_gameObject.DestroyNow();
            }
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.Teardown();
            }
            if (m_transform.m_parent != null)
            {
                m_transform.m_parent.m_children.Remove(m_transform);
                m_transform.m_parent = null;
            }
            foreach (Component c in m_components) c.m_destroyed = true;
            m_destroyed = true;
            s_objects.Remove(this);
        }
        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) mb.Teardown();
            m_components.Remove(c);
            c.m_destroyed = true;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject != null ? m_gameObject.m_transform : null; } }
        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; }
        }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return m_gameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_gameObject.GetComponentsInChildren(includeInactive, result); }
        public void GetComponentsInChildren<T>(List<T> result) { m_gameObject.GetComponentsInChildren(false, result); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            if (this is Transform) { m_gameObject.DestroyNow(); return; }
            if (m_gameObject != null) m_gameObject.RemoveComponent(this);
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb) mb.Refresh();
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
    }

    // Type lookup by name across the loaded assemblies (prefab files, GetComponent(string)).
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> s_cache = new Dictionary<string, Type>();
        public static Type Find(string name)
        {
            Type found;
            if (s_cache.TryGetValue(name, out found)) return found;
            foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = asm.GetType(name, false);
                if (found != null) break;
            }
            if (found == null)
            {
                // A short name: prefer the engine's own namespaces, then any component type.
                foreach (string ns in new[] { "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems." })
                {
                    found = typeof(Object).Assembly.GetType(ns + name, false);
                    if (found != null) break;
                }
            }
            if (found == null)
            {
                foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                    {
                        if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                    }
                    if (found != null) break;
                }
            }
            s_cache[name] = found;
            return found;
        }
    }
}

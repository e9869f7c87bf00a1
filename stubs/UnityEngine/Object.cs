// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed, bNull = b is null || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.m_Destroyed; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Takes effect at the end of the frame (OnDisable, OnDestroy, then the object is null).</summary>
        public static void Destroy(Object obj) { Runtime.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go is null) return;
            go.m_Transform.Root.m_GameObject.m_KeepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Runtime.Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Runtime.Instantiate(original, t => { t.position = position; t.rotation = rotation; });
        }

        /// <summary>The first component of type T on an active scene object (prefabs excluded).</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            // Only components are tested against T, so FindObjectOfType<GameObject>() gives null
            // in this stub, whereas Unity can return a game object.
            foreach (GameObject go in Runtime.s_Objects)
            {
                if (go.m_Destroyed || go.IsPrefab || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (c is T t) return t;
            }
            return null;
        }

        internal Object MemberwiseCopy() { return (Object)MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_KeepOnLoad;
        internal bool m_PrefabRoot;
        internal bool m_DestroyQueued;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rectTransform)
        {
            m_Name = name;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Runtime.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        internal bool IsPrefab
        {
            get
            {
                for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
                    if (t.m_GameObject.m_PrefabRoot) return true;
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Runtime.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform)) return m_Transform as RectTransform ?? ReplaceTransform();
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && FindComponent(t) is null) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Runtime.Refresh(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) Runtime.s_Behaviours.Add(mb);
        }

        // Unity turns the Transform into a RectTransform when one is added; parent and children stay.
        RectTransform ReplaceTransform()
        {
            Transform old = m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (!(old.m_Parent is null)) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            m_Components[0] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        internal Component FindComponent(Type t)
        {
            foreach (Component c in m_Components)
                if (t.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>Null when absent (no auto-creation).</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type) { return FindComponent(type); }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        /// <summary>This object's own component first, then its descendants; active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found, false, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        /// <summary>Includes this object itself; inactive objects only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, includeInactive, false);
            return found.ToArray();
        }

        static bool Collect<T>(GameObject go, List<T> found, bool includeInactive, bool firstOnly)
        {
            if (includeInactive || go.activeInHierarchy)
                foreach (Component c in go.m_Components)
                    if (c is T t) { found.Add(t); if (firstOnly) return true; }
            foreach (Transform child in go.m_Transform.m_Children)
                if (Collect(child.m_GameObject, found, includeInactive, firstOnly) && firstOnly) return true;
            return false;
        }

        /// <summary>Calls the named method (private too) on every script of this active object; a missing receiver is silent.</summary>
        public void SendMessage(string methodName) { Runtime.SendMessage(this, methodName, null, false); }

        /// <summary>
        /// As with the overload above, a missing receiver logs nothing here, while Unity's
        /// SendMessage requires a receiver by default and logs an error when none is found.
        /// </summary>
        public void SendMessage(string methodName, object value) { Runtime.SendMessage(this, methodName, value, true); }

        /// <summary>Active scene objects only; "Parent/Child" paths match the last names of the hierarchy ("/A" = a root).</summary>
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Runtime.s_Objects)
            {
                if (go.m_Destroyed || go.IsPrefab || !go.activeInHierarchy) continue;
                Transform t = go.m_Transform;
                int i = parts.Length - 1;
                for (; i >= 0 && !(t is null) && t.m_GameObject.m_Name == parts[i]; i--) t = t.m_Parent;
                if (i < 0 && (!rootOnly || t is null)) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject?.m_Transform; } }

        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>A change runs OnEnable/OnDisable; setting the same value does nothing.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Runtime.Refresh(this);
            }
        }
    }
}

// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour: components, activation, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly int serial;
        internal SceneRecord ownScene;
        internal bool activeSelfValue = true;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            serial = Engine.Register(this);
            ownScene = SceneManager.SceneForNewObject();
            transform = (Transform)AddRaw(typeof(Transform));
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; internal set; }
        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only 0 to 31 and logs an error
        /// for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag in this stub, while Unity throws when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Scene scene => new Scene(transform.root.gameObject.ownScene);

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    var rect = new RectTransform { gameObject = this };
                    rect.TakeOver(transform);
                    components[0] = rect;
                    transform = rect;
                }
                return transform;
            }
            // [DisallowMultipleComponent] is not checked here, so a second copy of such a
            // component is still added, whereas Unity refuses it and logs an error.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && !r.m_Type0.IsAbstract && !r.m_Type0.IsInterface && GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0);
            return AddRaw(type);
        }

        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Engine.FillDefaults(c);
            components.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var go in Down(this))
                if (includeInactive || go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (var go in Down(this))
                if (includeInactive || go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T t) found.Add(t);
            return found.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var tr = transform; tr != null; tr = tr.parent)
                if (tr.gameObject.activeInHierarchy)
                    foreach (var c in tr.gameObject.components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var tr = transform; tr != null; tr = tr.parent)
                if (includeInactive || tr.gameObject.activeInHierarchy)
                    foreach (var c in tr.gameObject.components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        // Depth first, the object itself first.
        internal static IEnumerable<GameObject> Down(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var d in Down(child.gameObject)) yield return d;
        }
    }

    public class Component : Object
    {
        internal bool awoken, enableCalled;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal override string GetName() => gameObject != null ? gameObject.name : base.GetName();
        internal override void SetName(string value) { if (gameObject != null) gameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
    }
}

// Stand-in for Unity's Object: null-equal when destroyed, Destroy, DontDestroyOnLoad, Instantiate, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum HideFlags { HideInHierarchy = 1, NotEditable = 8 }

    public class Object
    {
        string objectName = "";
        internal bool destroyed, destroyPending;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj)
        {
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }
            if (obj) Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.ownScene = SceneManager.dontDestroyOnLoad;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        static Object Clone(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.destroyPending = false;
                var copied = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(original), copied));
                copy.name = original.name + "(Clone)";
                Engine.Send(copy, "Awake");
                Engine.Send(copy, "OnEnable");
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var originals = new List<Component>();
            Engine.BeginDefer();
            try
            {
                GameObject root = CloneTree(source, map, originals);
                root.name = source.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                else
                {
                    root.transform.localPosition = source.transform.position;
                    root.transform.localRotation = source.transform.rotation;
                }
                foreach (var c in originals) CopyFields(c, (Component)map[c], map);
                return (Object)map[original];
            }
            finally { Engine.EndDefer(); }
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> originals)
        {
            var go = new GameObject(source.name);
            go.activeSelfValue = source.activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            if (source.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.ToArray())
            {
                if (c is Transform) continue;
                map[c] = go.AddRaw(c.GetType());
                originals.Add(c);
            }
            foreach (var child in source.transform.children.ToArray())
                CloneTree(child.gameObject, map, originals).transform.SetParent(go.transform, false);
            return go;
        }

        // Every field below the engine's own base classes but delegates and events is copied; references into the
        // cloned hierarchy point at the clone, lists, arrays and [Serializable] class instances are copied too.
        static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            if (source is Behaviour b) ((Behaviour)target).enabledValue = b.enabledValue;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(target, Remap(f.GetValue(source), map));
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string || value is Delegate) return value;
            if (map.TryGetValue(value, out var done)) return done;
            if (value is Array a && a.Rank == 1)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[value] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (var item in (IList)value) copy.Add(Remap(item, map));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !(t.Namespace ?? "").StartsWith("System"))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                map[value] = copy;
                for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}

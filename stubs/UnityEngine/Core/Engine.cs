// Stand-in for Unity's player loop: object registry, lifecycle messages by name, deferred waking, end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly HashSet<GameObject> deferred = new HashSet<GameObject>();
        static int deferDepth, serials;
        internal static bool inFrame;

        internal static int Register(GameObject go)
        {
            objects.Add(go);
            return ++serials;
        }

        // Unity's serializer gives serialized fields of strings, lists, arrays and [Serializable] classes a value.
        internal static void FillDefaults(object o, int depth = 0)
        {
            // Nested [Serializable] classes get filled to at most six levels here, counting the
            // component itself, while Unity's serializer goes down to a depth of ten.
            for (var t = o.GetType(); depth < 6 && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(o) != null) continue;
                    var ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)
                             && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        v = Activator.CreateInstance(ft);
                        FillDefaults(v, depth + 1);
                    }
                    if (v != null) f.SetValue(o, v);
                }
        }

        internal static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            doomed.Clear();
            deferred.Clear();
            deferDepth = 0;
            inFrame = false;
            Coroutines.Clear();
        }

        // While deferred, objects that would wake are noted and woken, in creation order, when the outermost build ends.
        internal static void BeginDefer() => deferDepth++;

        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var list = deferred.OrderBy(g => g.serial).ToArray();
            deferred.Clear();
            foreach (var go in list)
                foreach (var c in go.components.ToArray())
                    if (!go.destroyed && go.activeInHierarchy) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (deferDepth > 0) { deferred.Add(c.gameObject); return; }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabledValue && !c.enableCalled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enableCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Send(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabledValue) Wake(b);
            else Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (go.activeInHierarchy) Wake(c);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        // Deactivation disables the behaviours and ends their coroutines, as in Unity.
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour b) Coroutines.StopAll(b);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Destroy(Object o)
        {
            if (o.destroyPending) return;
            o.destroyPending = true;
            doomed.Add(o);
        }

        internal static void FlushDestroyed()
        {
            while (doomed.Count > 0)
            {
                var list = doomed.ToArray();
                doomed.Clear();
                foreach (var o in list) Remove(o);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // Removes at once: OnDisable, then OnDestroy for what was awake, then the object equals null.
        internal static void Remove(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var tree = GameObject.Down(go).ToArray();
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c.awoken) Send(c, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    foreach (var c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour b) Coroutines.StopAll(b);
                    }
                }
            }
            else if (o is Component c)
            {
                Disable(c);
                if (c is MonoBehaviour b) Coroutines.StopAll(b);
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                Send(o, "OnDisable");
                Send(o, "OnDestroy");
                o.destroyed = true;
            }
        }

        // One frame: clock, scene loads, mouse messages, Start, Update, coroutines, LateUpdate, input, destruction.
        internal static void Frame(float frameTime)
        {
            inFrame = true;
            try
            {
                Time.Advance(frameTime);
                SceneManager.ProcessQueue();
                Input.SendMouseEvents();
                // No FixedUpdate is sent and there is no fixed timestep in this stub, unlike
                // Unity, which calls FixedUpdate on its physics step ahead of Update.
                foreach (var b in behaviours.ToArray())
                {
                    if (b.started || !b.enableCalled || b.destroyed) continue;
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
                foreach (var b in behaviours.ToArray())
                    if (b.started && b.enableCalled && !b.destroyed) Send(b, "Update");
                Coroutines.ResumeAll();
                foreach (var b in behaviours.ToArray())
                    if (b.started && b.enableCalled && !b.destroyed) Send(b, "LateUpdate");
                Input.NextFrame();
                FlushDestroyed();
            }
            finally { inFrame = false; }
        }

        internal static object Send(object target, string message, params object[] args)
        {
            if (!(target is MonoBehaviour || target is ScriptableObject)) return null;
            var m = FindMessage(target.GetType(), message, args.Length);
            return m == null ? null : Invoke(target, m, args);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        // An instance method of that name and arity on any access level, in the class or its bases.
        internal static MethodInfo FindMessage(Type type, string name, int argc)
        {
            if (messages.TryGetValue((type, name, argc), out var found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            return messages[(type, name, argc)] = found;
        }

        // Exceptions are logged and play goes on, as in Unity.
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
    }
}

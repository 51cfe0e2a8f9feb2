// Stand-in for Unity's player loop (the engine is not available here). Engine.Step, Load, Reset,
// CreatePrefab, Quit and Pause are the host's entry points; the rest is the engine's internals.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;

        /// <summary>The scene's root objects in order, for the host.</summary>
        public static GameObject[] Roots { get { return roots.ToArray(); } }

        /// <summary>Raised by Reset so stand-ins can clear their static state.</summary>
        public static event Action Resetting;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Coroutine handle = new Coroutine();
            public object wait;
            public float until;
            public int frame;
        }

        class Pending
        {
            public Object owner;
            public string method;
            public float time;
        }

        /// <summary>Builds a scene: lifecycle calls wait until build returns, then Awake/OnEnable run in hierarchy order.</summary>
        public static void Load(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (var root in roots.ToArray())
            {
                if (root.activeSelf && !root.destroyed)
                {
                    Activate(root);
                }
            }
        }

        /// <summary>A prefab asset root: it and its children get no lifecycle and are not found in the scene.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.isPrefabAsset = true;
            roots.Remove(go);
            return go;
        }

        /// <summary>Runs one frame: Start, Update, invokes, coroutines, end of frame.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            // Unity also sends FixedUpdate and LateUpdate each frame; this loop sends neither, so
            // those methods never run here.
            var all = Behaviours();
            foreach (var b in all)
            {
                if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            foreach (var b in all)
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Call(b, "Update", null);
                }
            }
            foreach (var p in invokes.ToArray())
            {
                if (p.time <= Time.time && invokes.Contains(p))
                {
                    invokes.Remove(p);
                    if (p.owner && !Call(p.owner, p.method, null))
                    {
                        Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
                    }
                }
            }
            Resume(false);
            Resume(true);
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        public static void Quit()
        {
            foreach (var b in Behaviours())
            {
                Call(b, "OnApplicationQuit", null);
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every live behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours())
            {
                Call(b, "OnApplicationPause", paused);
            }
        }

        /// <summary>Clears the world, time, timers and registries so a new scene starts fresh.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToArray())
            {
                // A Unity scene unload sends OnDisable and OnDestroy to its objects; here they are
                // only marked destroyed, with no message sent.
                MarkDestroyed(r, false);
            }
            roots.Clear();
            routines.Clear();
            invokes.Clear();
            Time.Reset();
            Resources.Clear();
            Resetting?.Invoke();
        }

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var root in roots.ToArray())
            {
                foreach (var b in root.GetComponentsInChildren<Behaviour>(false))
                {
                    list.Add(b);
                }
            }
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var root in roots.ToArray())
            {
                foreach (var c in root.GetComponentsInChildren<Component>(false))
                {
                    if (type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static bool IsLive(GameObject go)
        {
            var root = go.transform.root.gameObject;
            return !loading && !root.isPrefabAsset && !go.destroyed && roots.Contains(root);
        }

        internal static void Wake(Component c)
        {
            if (c is Behaviour b && !b.destroyed && b.go.activeInHierarchy)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake", null);
                }
                if (b.enabled && !b.enableSent && !b.destroyed && b.go.activeInHierarchy)
                {
                    b.enableSent = true;
                    Call(b, "OnEnable", null);
                }
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeSelf || go.destroyed)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Wake(c);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        /// <summary>OnDisable below go; top is the object just switched off itself.</summary>
        internal static void Deactivate(GameObject go, bool top = false)
        {
            if (!top && !go.activeSelf)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    if (b.enableSent)
                    {
                        b.enableSent = false;
                        Call(b, "OnDisable", null);
                    }
                    routines.RemoveAll(r => r.owner == b);
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!IsLive(b.go) || !b.go.activeInHierarchy || !b.awoken)
            {
                return;
            }
            if (b.enabled && !b.enableSent)
            {
                b.enableSent = true;
                Call(b, "OnEnable", null);
            }
            else if (!b.enabled && b.enableSent)
            {
                b.enableSent = false;
                Call(b, "OnDisable", null);
            }
        }

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name + withArg), out var found))
            {
                return found;
            }
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[(type, name + withArg)] = found;
            return found;
        }

        /// <summary>Calls a message method (with one argument when it takes one); false when there is none.</summary>
        internal static bool Call(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, true);
            if (m != null && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                Run(m, target, new[] { arg });
                return true;
            }
            m = Find(target.GetType(), name, false);
            if (m == null)
            {
                return false;
            }
            Run(m, target, null);
            return true;
        }

        static object Run(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown by a message method and goes on with the next
                // behaviour; here the inner exception is rethrown with its stack trace, so it
                // leaves Step, Load or whichever call sent the message.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // Coroutines.

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                // Unity logs the same error but returns null; this stub returns a Coroutine
                // already marked done, so a caller yielding it goes on at once.
                return new Coroutine { done = true };
            }
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        static void Advance(Routine r)
        {
            while (true)
            {
                if (r.owner.destroyed || !routines.Contains(r))
                {
                    routines.Remove(r);
                    return;
                }
                var it = r.stack.Peek();
                bool more;
                try
                {
                    more = it.MoveNext();
                }
                catch
                {
                    routines.Remove(r);
                    // Unity logs a coroutine's exception and ends that coroutine; here the routine
                    // is dropped too, but the exception reaches Step or StartCoroutine.
                    throw;
                }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        r.handle.done = true;
                        routines.Remove(r);
                        return;
                    }
                    continue;
                }
                var y = it.Current;
                if (y is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = y;
                r.frame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    r.until = Time.time + w.seconds;
                }
                return;
            }
        }

        static void Resume(bool atEndOfFrame)
        {
            foreach (var r in routines.ToArray())
            {
                if (!routines.Contains(r))
                {
                    continue;
                }
                bool ready;
                if (r.wait is WaitForEndOfFrame)
                {
                    ready = atEndOfFrame;
                }
                else if (atEndOfFrame)
                {
                    ready = false;
                }
                else if (r.wait is WaitForSeconds)
                {
                    ready = Time.time >= r.until;
                }
                else if (r.wait is Coroutine c)
                {
                    ready = c.done;
                }
                else
                {
                    ready = r.frame < Time.frameCount;
                }
                if (ready)
                {
                    Advance(r);
                }
            }
        }

        // Invoke.

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Pending { owner = owner, method = method, time = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(p => p.owner == owner && (method == null || p.method == method));
        }

        // Destroy.

        internal static void Destroy(Object obj)
        {
            // Unity's Object.Destroy waits until after the current Update loop; this stub takes
            // the object down at once, as DestroyImmediate would.
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (IsLive(go) && go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                var p = go.transform.parent;
                if (p != null)
                {
                    p.children.Remove(go.transform);
                }
                roots.Remove(go);
                MarkDestroyed(go, true);
            }
            else if (obj is Transform t)
            {
                // Unity refuses to destroy a Transform and logs an error; this stub destroys its
                // GameObject instead.
                Destroy(t.gameObject);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enableSent)
                {
                    b.enableSent = false;
                    Call(b, "OnDisable", null);
                }
                if (!(c is Behaviour awake) || awake.awoken)
                {
                    Call(c, "OnDestroy", null);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
                routines.RemoveAll(r => r.owner == c);
                invokes.RemoveAll(i => i.owner == c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go, bool notify)
        {
            foreach (var c in go.components.ToArray())
            {
                if (notify && c is Behaviour b && b.awoken && !go.destroyed)
                {
                    Call(c, "OnDestroy", null);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            routines.RemoveAll(r => r.owner.go == go);
            invokes.RemoveAll(i => i.owner is Component c && c.go == go);
            foreach (var child in go.transform.children.ToArray())
            {
                MarkDestroyed(child.gameObject, notify);
            }
        }

        // Instantiate: a deep copy of the hierarchy with references inside it pointed at the copies.

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is GameObject || original is Component)
            {
                var source = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var copy = Shell(source, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                if (parent != null)
                {
                    copy.transform.parentTransform = parent;
                    parent.children.Add(copy.transform);
                }
                else
                {
                    roots.Add(copy);
                }
                if (IsLive(copy) && copy.activeInHierarchy)
                {
                    Activate(copy);
                }
                return (Object)map[original];
            }
            return original.CloneAsset();
        }

        static GameObject Shell(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, false, src.transform.GetType());
            dst.transform.CopyFrom(src.transform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                if (c is Behaviour b)
                {
                    ((Behaviour)n).isEnabled = b.enabled;
                }
                dst.components.Add(n);
                map[c] = n;
            }
            dst.active = src.activeSelf;
            foreach (var child in src.transform.children)
            {
                var d = Shell(child.gameObject, map);
                d.transform.parentTransform = dst.transform;
                dst.transform.children.Add(d.transform);
            }
            return dst;
        }

        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Engine).Assembly;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly))
                    {
                        if (Copyable(f.FieldType, engine))
                        {
                            f.SetValue(dst, CopyValue(f.GetValue(src), map, engine));
                        }
                    }
                }
            }
        }

        static bool Copyable(Type t, bool engine)
        {
            if (engine)
            {
                return !typeof(Delegate).IsAssignableFrom(t);
            }
            if (t.IsArray)
            {
                return Copyable(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Copyable(t.GetGenericArguments()[0], false);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || typeof(UnityEventBase).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false)
                || (t.IsValueType && IsEngineType(t));
        }

        internal static object CopyValue(object v, Dictionary<object, object> map, bool engine)
        {
            // A null field of a [Serializable] class type stays null in the copy, whereas Unity's
            // Instantiate gives the copy a new instance of that class.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
            {
                return v;
            }
            if (map.TryGetValue(v, out var mapped))
            {
                return mapped;
            }
            if (v is Object || v is Delegate)
            {
                return v is Delegate ? null : v;
            }
            if (v is UnityEventBase e)
            {
                return e.CloneFor(map);
            }
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(CopyValue(a.GetValue(i), map, engine), i);
                }
                return n;
            }
            var type = v.GetType();
            if (v is IDictionary dict && engine)
            {
                var n = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dict)
                {
                    n[entry.Key] = CopyValue(entry.Value, map, engine);
                }
                return n;
            }
            if (v is IList list && type.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    n.Add(CopyValue(item, map, engine));
                }
                return n;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is IDictionary) && (!IsEngineType(type) || !type.IsValueType))
            {
                var n = type.IsValueType ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                // Recording the copy before its fields keeps shared references shared: two fields
                // that hold one instance end up holding one copy. Unity copies each such reference
                // into a separate instance.
                map[v] = n;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(n, CopyValue(f.GetValue(v), map, engine || IsEngineType(t)));
                    }
                }
                return n;
            }
            return v;
        }
    }
}

// Stand-in for Unity's UnityEngine.Events (UnityEvent and UnityAction).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public string method;
            public object[] args;
        }

        List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>
        /// A call wired in the scene (the Inspector's list): target's method by name, with fixed
        /// arguments, or with the event's own argument when none are given. Instantiate points the
        /// target at the copy.
        /// </summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            persistent.Add(new PersistentCall { target = target, method = method, args = args });
        }

        protected void InvokePersistent(object dynamicArg, bool hasDynamicArg)
        {
            foreach (var call in persistent.ToArray())
            {
                if (!call.target)
                {
                    continue;
                }
                var args = call.args.Length == 0 && hasDynamicArg ? new[] { dynamicArg } : call.args;
                MethodInfo m = null;
                for (var t = call.target.GetType(); t != null && m == null; t = t.BaseType)
                {
                    foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == call.method && candidate.GetParameters().Length == args.Length)
                        {
                            m = candidate;
                            break;
                        }
                    }
                    if (m == null && args.Length == 1)
                    {
                        m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), c => c.Name == call.method && c.GetParameters().Length == 0);
                        if (m != null)
                        {
                            args = new object[0];
                        }
                    }
                }
                if (m == null)
                {
                    Debug.LogError("Persistent call " + call.target.GetType().Name + "." + call.method + " not found");
                    continue;
                }
                try
                {
                    m.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var call in persistent)
            {
                var args = new object[call.args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = call.args[i] != null && map.TryGetValue(call.args[i], out var a) ? a : call.args[i];
                }
                copy.persistent.Add(new PersistentCall { target = map.TryGetValue(call.target, out var t) ? (Object)t : call.target, method = call.method, args = args });
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (var call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (var call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

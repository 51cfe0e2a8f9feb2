// Stand-in for Unity's UnityEngine.Events (UnityEvent and UnityAction).
using System;
using System.Collections.Generic;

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
        /// A call wired in the scene (the Inspector's list): target's method by name, with a fixed
        /// argument, or with the event's own argument when none is given. Instantiate points the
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
                var arg = call.args.Length == 1 ? call.args[0] : hasDynamicArg ? dynamicArg : null;
                if (call.target && !Engine.Call(call.target, call.method, arg))
                {
                    Debug.LogError("Persistent call " + call.target.GetType().Name + "." + call.method + " not found");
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

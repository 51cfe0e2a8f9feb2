// Stand-in for Unity's Animator and AnimatorStateInfo (engine not available here).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Parameters are stored and readable. The host configures states: setting a state's trigger
    /// starts it on the next Update, its events are sent as messages when its time passes them,
    /// and it goes back to "Idle" when it ends.
    /// </summary>
    public class Animator : Behaviour
    {
        private class State
        {
            public string name;
            public float length;
            public (float time, string message)[] events;
        }

        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<State> states = new List<State>();
        private State current;
        private float time;
        private int nextEvent;

        /// <summary>Stand-in host API: every parameter by name (triggers show as bool).</summary>
        public IEnumerable<KeyValuePair<string, object>> Parameters => parameters;

        /// <summary>
        /// Stand-in host API: a state named after its trigger, lasting length seconds, sending each
        /// event's message once when the state's time passes the event's time.
        /// </summary>
        public void AddState(string trigger, float length, params (float time, string message)[] events)
        {
            states.Add(new State { name = trigger, length = length, events = events.OrderBy(e => e.time).ToArray() });
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object value) && value is bool b && b;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public void ResetTrigger(string name)
        {
            parameters[name] = false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null)
                return new AnimatorStateInfo(0f, 0f);
            return new AnimatorStateInfo(current.length, time / current.length);
        }

        private void Update()
        {
            foreach (State s in states)
            {
                if (GetBool(s.name))
                {
                    parameters[s.name] = false;
                    current = s;
                    time = 0f;
                    nextEvent = 0;
                    break;
                }
            }
            if (current == null)
                return;

            State state = current;
            time += Time.deltaTime;
            // A receiver may disable the animator or start another state; then this one stops here.
            while (current == state && nextEvent < state.events.Length && state.events[nextEvent].time <= time)
            {
                string message = state.events[nextEvent++].message;
                gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
            }
            if (current == state && time >= state.length)
                current = null;
        }

        /// <summary>Disabling the animator drops it back to idle, as re-enabling rebinds it.</summary>
        private void OnDisable()
        {
            current = null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float length, float normalizedTime)
        {
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public float length { get; }

        public float normalizedTime { get; }
    }
}

// Stand-in for Firebase's Firebase.Analytics (SDK not available here): events are written to the log.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        /// <summary>Logs one line: the event name, then name=value for each parameter.</summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var line = new StringBuilder("FirebaseAnalytics.LogEvent " + name);
            foreach (Parameter parameter in parameters)
            {
                line.Append(' ').Append(parameter.Name).Append('=').Append(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
            }
            Debug.Log(line.ToString());
        }
    }

    public class Parameter
    {
        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        internal string Name { get; private set; }

        internal object Value { get; private set; }
    }
}

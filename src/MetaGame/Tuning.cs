using System;
using System.Collections.Generic;
using UnityEngine;
using Fabric.Internal.ThirdParty.MiniJSON;

namespace MetaGame
{
    /// <summary>
    /// The game's balance values (Resources/tuning.json, an object of Key name to number) and the
    /// challenge table (Resources/challenges.json, an array of rows).
    /// </summary>
    public class Tuning
    {
        Dictionary<string, object> values;

        /// <summary>
        /// The tuning loaded last. TuningFunctions reads it, since its static methods take no tuning.
        /// </summary>
        internal static Tuning Instance { get; private set; }

        public PlayerChallenges.ChallengeData[] Challenges { get; private set; }

        public Tuning()
        {
            values = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("tuning").text);

            List<object> rows = (List<object>)Json.Deserialize(Resources.Load<TextAsset>("challenges").text);
            Challenges = new PlayerChallenges.ChallengeData[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                Dictionary<string, object> row = (Dictionary<string, object>)rows[i];
                Challenges[i] = new PlayerChallenges.ChallengeData
                {
                    id = Convert.ToInt32(row["id"]),
                    name = (string)row["name"],
                    description = (string)row["description"],
                    target = Convert.ToInt32(row["target"]),
                    reward = Convert.ToInt32(row["reward"]),
                    levelUnlock = Convert.ToInt32(row["levelUnlock"])
                };
            }

            Instance = this;
        }

        public float this[Key key]
        {
            get { return Convert.ToSingle(values[key.ToString()]); }
        }
    }
}

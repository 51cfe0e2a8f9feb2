using System;
using System.Collections.Generic;
using UnityEngine;

namespace MetaGame
{
    /// <summary>
    /// The player's three challenge slots. A slot counts progress while InProgress, waits to be
    /// claimed once Completed, then rests in CoolDown until a new challenge from the table takes
    /// its place. Kept in PlayerPrefs through the profile.
    /// </summary>
    public class PlayerChallenges
    {
        public enum Status
        {
            InProgress,
            Completed,
            CoolDown
        }

        public class ChallengeData
        {
            public int id;
            public string name;
            /// <summary>
            /// Localisation key with {0} for the target.
            /// </summary>
            public string description;
            public int target;
            public int progress;
            public int reward;
            public Status status;
            public int levelUnlock;
            /// <summary>
            /// UTC time when the cooldown ends and a new challenge arrives.
            /// </summary>
            public DateTime coolDownEnd;
        }

        const int SlotCount = 3;

        public ChallengeData[] playerData;

        /// <summary>
        /// Progress only counts once the player has finished the first-time flow and can see the
        /// challenges.
        /// </summary>
        public bool ftueCompleted;

        /// <summary>
        /// UTC time from which a challenge can be reset again.
        /// </summary>
        public DateTime nextResetTime;

        Tuning tuning;
        Profile profile;

        public PlayerChallenges(Tuning tuning, Profile profile)
        {
            this.tuning = tuning;
            this.profile = profile;

            ftueCompleted = PlayerPrefs.GetInt("challenges_ftue", 0) == 1;
            nextResetTime = new DateTime(long.Parse(PlayerPrefs.GetString("challenges_next_reset", "0")), DateTimeKind.Utc);

            playerData = new ChallengeData[SlotCount];
            for (int i = 0; i < SlotCount; i++)
            {
                int id = PlayerPrefs.GetInt("challenge_" + i + "_id", -1);
                if (id >= 0)
                {
                    SetChallenge(i, GetDefinition(id));
                    playerData[i].progress = PlayerPrefs.GetInt("challenge_" + i + "_progress", 0);
                    playerData[i].status = (Status)PlayerPrefs.GetInt("challenge_" + i + "_status", 0);
                    playerData[i].coolDownEnd = new DateTime(long.Parse(PlayerPrefs.GetString("challenge_" + i + "_cooldown_end", "0")), DateTimeKind.Utc);
                }
                else
                {
                    // A new player starts with the first challenges of the table, in table order.
                    SetChallenge(i, GetAvailableChallenges()[0]);
                }
            }
        }

        public void Save()
        {
            PlayerPrefs.SetInt("challenges_ftue", ftueCompleted ? 1 : 0);
            PlayerPrefs.SetString("challenges_next_reset", nextResetTime.Ticks.ToString());
            for (int i = 0; i < SlotCount; i++)
            {
                PlayerPrefs.SetInt("challenge_" + i + "_id", playerData[i].id);
                PlayerPrefs.SetInt("challenge_" + i + "_progress", playerData[i].progress);
                PlayerPrefs.SetInt("challenge_" + i + "_status", (int)playerData[i].status);
                PlayerPrefs.SetString("challenge_" + i + "_cooldown_end", playerData[i].coolDownEnd.Ticks.ToString());
            }
        }

        /// <summary>
        /// Adds amount to every in-progress challenge with this name and completes those that
        /// reach their target.
        /// </summary>
        public void UpdateProgress(string challengeName, int amount)
        {
            if (!ftueCompleted)
                return;

            foreach (ChallengeData data in playerData)
            {
                if (data.status == Status.InProgress && data.name == challengeName)
                {
                    data.progress += amount;
                    if (data.progress >= data.target)
                        data.status = Status.Completed;
                }
            }

            profile.Save();
        }

        /// <summary>
        /// One kick: counts for "Kicks" challenges, and its distance for "Distance" challenges.
        /// </summary>
        public void EndGameReport(EndGameReport endGameReport)
        {
            UpdateProgress("Kicks", 1);
            UpdateProgress("Distance", endGameReport.distance);
        }

        /// <summary>
        /// Gives every slot whose cooldown has ended a new challenge and returns how many did so
        /// since the last call.
        /// </summary>
        public int CheckCoolDownProgress()
        {
            int ended = 0;
            for (int i = 0; i < SlotCount; i++)
            {
                if (playerData[i].status == Status.CoolDown && DateTime.UtcNow >= playerData[i].coolDownEnd)
                {
                    SetRandomChallenge(i);
                    ended++;
                }
            }

            if (ended > 0)
                profile.Save();

            return ended;
        }

        /// <summary>
        /// One reset is allowed per reset cooldown.
        /// </summary>
        public bool ResetChallengeAvailable()
        {
            return DateTime.UtcNow >= nextResetTime;
        }

        /// <summary>
        /// Swaps the slot's challenge for another one and starts the reset cooldown.
        /// </summary>
        public void ResetChallenge(int challengeID)
        {
            SetRandomChallenge(challengeID);
            nextResetTime = DateTime.UtcNow.AddSeconds(tuning[Key.ChallengeResetCoolDownSeconds]);
            profile.Save();
        }

        /// <summary>
        /// Returns the reward of a completed challenge and puts its slot into cooldown; any other
        /// status gives 0.
        /// </summary>
        public int ClaimReward(int challengeID)
        {
            ChallengeData data = playerData[challengeID];
            if (data.status != Status.Completed)
                return 0;

            data.status = Status.CoolDown;
            data.coolDownEnd = DateTime.UtcNow.AddSeconds(tuning[Key.ChallengeCoolDownSeconds]);
            profile.Save();
            return data.reward;
        }

        /// <summary>
        /// Time left in the slot's cooldown as "HH:MM:SS", "00:00:00" once it has ended.
        /// </summary>
        public string GetCoolDownTime(int challengeID)
        {
            TimeSpan left = playerData[challengeID].coolDownEnd - DateTime.UtcNow;
            if (left < TimeSpan.Zero)
                left = TimeSpan.Zero;

            return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }

        /// <summary>
        /// Debug: gives the slot the challenge that follows its current one in the table.
        /// </summary>
        public void DebugSetNextChallenge(int challengeID)
        {
            ChallengeData[] table = tuning.Challenges;
            int index = Array.FindIndex(table, c => c.id == playerData[challengeID].id);
            SetChallenge(challengeID, table[(index + 1) % table.Length]);
            profile.Save();
        }

        /// <summary>
        /// Table rows unlocked at the player's level and not held by any slot.
        /// </summary>
        List<ChallengeData> GetAvailableChallenges()
        {
            List<ChallengeData> available = new List<ChallengeData>();
            foreach (ChallengeData definition in tuning.Challenges)
            {
                if (definition.levelUnlock > profile.currentLevel)
                    continue;

                bool held = false;
                foreach (ChallengeData data in playerData)
                {
                    if (data != null && data.id == definition.id)
                        held = true;
                }

                if (!held)
                    available.Add(definition);
            }

            return available;
        }

        void SetRandomChallenge(int slot)
        {
            List<ChallengeData> available = GetAvailableChallenges();
            SetChallenge(slot, available[UnityEngine.Random.Range(0, available.Count)]);
        }

        /// <summary>
        /// Puts a fresh copy of the table row into the slot, in progress from zero.
        /// </summary>
        void SetChallenge(int slot, ChallengeData definition)
        {
            playerData[slot] = new ChallengeData
            {
                id = definition.id,
                name = definition.name,
                description = definition.description,
                target = definition.target,
                reward = definition.reward,
                levelUnlock = definition.levelUnlock,
                progress = 0,
                status = Status.InProgress
            };
        }

        ChallengeData GetDefinition(int id)
        {
            return Array.Find(tuning.Challenges, c => c.id == id);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace MetaGame
{
    /// <summary>
    /// The player's name, number, owned and chosen strips and balls. Every setter saves the whole
    /// profile.
    /// </summary>
    public class Customisation
    {
        /// <summary>
        /// Setters save through the profile, which writes all of its own fields and this
        /// customisation's, then flushes PlayerPrefs.
        /// </summary>
        Profile profile;

        List<string> unlockedStrips;
        List<string> unlockedBalls;

        public string PlayerName { get; private set; }
        public string PlayerNumber { get; private set; }
        public string ActiveStripId { get; private set; }
        public string ActiveBallId { get; private set; }
        public bool RandomStripActive { get; private set; }
        public bool RandomBallActive { get; private set; }

        public Customisation(Profile profile)
        {
            this.profile = profile;
        }

        /// <summary>
        /// Must run before any other member; until then the owned lists are null.
        /// </summary>
        public void Load()
        {
            PlayerName = PlayerPrefs.GetString("profile_name", "PLAYER");
            PlayerNumber = PlayerPrefs.GetString("profile_number", "10");
            ActiveStripId = PlayerPrefs.GetString("profile_active_strip", "default");
            ActiveBallId = PlayerPrefs.GetString("profile_active_ball", "default");
            RandomStripActive = PlayerPrefs.GetInt("profile_random_strip", 0) == 1;
            RandomBallActive = PlayerPrefs.GetInt("profile_random_ball", 0) == 1;
            // Owned ids are kept as one comma-separated list each.
            unlockedStrips = new List<string>(PlayerPrefs.GetString("profile_strips", "random,default").Split(','));
            unlockedBalls = new List<string>(PlayerPrefs.GetString("profile_balls", "random,default").Split(','));
        }

        public void Save()
        {
            PlayerPrefs.SetString("profile_name", PlayerName);
            PlayerPrefs.SetString("profile_number", PlayerNumber);
            PlayerPrefs.SetString("profile_active_strip", ActiveStripId);
            PlayerPrefs.SetString("profile_active_ball", ActiveBallId);
            PlayerPrefs.SetInt("profile_random_strip", RandomStripActive ? 1 : 0);
            PlayerPrefs.SetInt("profile_random_ball", RandomBallActive ? 1 : 0);
            // Joined the same way Load splits them, so an id must never contain a comma.
            PlayerPrefs.SetString("profile_strips", string.Join(",", unlockedStrips));
            PlayerPrefs.SetString("profile_balls", string.Join(",", unlockedBalls));
        }

        public void SetPlayerName(string name)
        {
            PlayerName = name;
            profile.Save();
        }

        public void SetPlayerNumber(string number)
        {
            PlayerNumber = number;
            profile.Save();
        }

        /// <summary>
        /// Selects the strip and marks it owned.
        /// </summary>
        public void SetStrip(string stripId, bool disableRandom)
        {
            // Unlock adds an id only once, so this never creates a duplicate.
            Unlock(unlockedStrips, stripId);
            ActiveStripId = stripId;
            // Passing false leaves random mode as it was.
            if (disableRandom)
                RandomStripActive = false;
            profile.Save();
        }

        /// <summary>
        /// Selects the ball and marks it owned; a level-up unlocks balls this way.
        /// </summary>
        public void SetBall(string ballId, bool disableRandom)
        {
            Unlock(unlockedBalls, ballId);
            ActiveBallId = ballId;
            if (disableRandom)
                RandomBallActive = false;
            profile.Save();
        }

        public void SetRandomStrip(bool active)
        {
            RandomStripActive = active;
            profile.Save();
        }

        public void SetRandomBall(bool active)
        {
            RandomBallActive = active;
            profile.Save();
        }

        public bool GetIsStripUnlocked(string stripId)
        {
            return unlockedStrips.Contains(stripId);
        }

        public bool GetIsBallUnlocked(string ballId)
        {
            return unlockedBalls.Contains(ballId);
        }

        public string GetRandomOwnedStripId()
        {
            return GetRandomOwnedId(unlockedStrips);
        }

        public string GetRandomOwnedBallId()
        {
            return GetRandomOwnedId(unlockedBalls);
        }

        /// <summary>
        /// True while some strip of the catalogue is still locked.
        /// </summary>
        public bool GetCanUnlockStrips(StoreItemData[] strips)
        {
            // An empty catalogue gives false.
            foreach (StoreItemData strip in strips)
            {
                if (!unlockedStrips.Contains(strip.itemId))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Fills availableStrips with the locked strips, unlocks one of them at random and returns
        /// its index in availableStrips.
        /// </summary>
        public int UnlockRandomStrip(StoreItemData[] allStrips, List<StoreItemData> availableStrips)
        {
            // Pass an empty list: it is not cleared, and the returned index points into it. Call
            // only while GetCanUnlockStrips is true; with nothing locked the list stays empty and
            // indexing it throws.
            foreach (StoreItemData strip in allStrips)
            {
                if (!unlockedStrips.Contains(strip.itemId))
                    availableStrips.Add(strip);
            }

            // The upper bound is exclusive, so the index runs from 0 to Count - 1.
            int index = Random.Range(0, availableStrips.Count);
            unlockedStrips.Add(availableStrips[index].itemId);
            profile.Save();
            return index;
        }

        public void UnlockEverything(StoreItemData[] allStrips, StoreItemData[] allBalls)
        {
            foreach (StoreItemData strip in allStrips)
                Unlock(unlockedStrips, strip.itemId);

            foreach (StoreItemData ball in allBalls)
                Unlock(unlockedBalls, ball.itemId);

            profile.Save();
        }

        void Unlock(List<string> unlocked, string id)
        {
            if (!unlocked.Contains(id))
                unlocked.Add(id);
        }

        /// <summary>
        /// Any owned id except "random" itself.
        /// </summary>
        string GetRandomOwnedId(List<string> unlocked)
        {
            List<string> owned = new List<string>(unlocked);
            // This removes one "random", which is enough while ids stay unique. If nothing else is
            // owned, the list is empty and indexing it throws.
            owned.Remove("random");
            return owned[Random.Range(0, owned.Count)];
        }
    }
}

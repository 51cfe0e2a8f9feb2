/*
 * Holds the player's saved progress and moves it to and from PlayerPrefs, one key per field and
 * per array entry. Load runs first and fills every field, with defaults for keys never saved.
 * LoadChallenges then builds the challenge slots. Save writes everything, the challenges only once
 * loaded, then flushes PlayerPrefs to disk.
 */
using System;
using UnityEngine;

namespace MetaGame
{
    /// <summary>
    /// The player's saved state. Every field has its own PlayerPrefs key, so a later run reads back
    /// what Save stored.
    /// </summary>
    public class Profile
    {
        public class Currency
        {
            public long Amount;
        }

        public class UpgradeState
        {
            public int Level;
        }

        public int currentLevel;
        public int bestDistance;
        public bool ftueCompleted;
        public Currency[] currencies;
        public UpgradeState[] upgradesState;

        public Customisation Customisation { get; private set; }

        /// <summary>
        /// Null until LoadChallenges runs.
        /// </summary>
        public PlayerChallenges PlayerChallenges { get; private set; }

        public void Load(Tuning tuning)
        {
            currentLevel = PlayerPrefs.GetInt("profile_level", 1);
            bestDistance = PlayerPrefs.GetInt("profile_best_distance", 0);
            ftueCompleted = PlayerPrefs.GetInt("profile_ftue", 0) == 1;

            // One entry per CurrencyId member, indexed by its value; the index also forms the key,
            // so reordering the enum moves saved amounts to other currencies.
            currencies = new Currency[Enum.GetValues(typeof(CurrencyId)).Length];
            for (int i = 0; i < currencies.Length; i++)
            {
                // Amounts are longs, which PlayerPrefs has no type for, so they are kept as text.
                long startAmount = i == (int)CurrencyId.Coins ? (long)tuning[Key.StartingCoins] : 0;
                // The default applies only when the key was never saved; stored text that is not a
                // number makes long.Parse throw.
                currencies[i] = new Currency { Amount = long.Parse(PlayerPrefs.GetString("profile_currency_" + i, startAmount.ToString())) };
            }

            upgradesState = new UpgradeState[Enum.GetValues(typeof(UpgradeId)).Length];
            for (int i = 0; i < upgradesState.Length; i++)
            {
                // Upgrades start at level 1, the level from which TuningFunctions.GetUpgradeCost
                // prices.
                upgradesState[i] = new UpgradeState { Level = PlayerPrefs.GetInt("profile_upgrade_" + i, 1) };
            }

            Customisation = new Customisation(this);
            Customisation.Load();
        }

        public void LoadChallenges(Tuning tuning)
        {
            // Must follow Load: the slots read currentLevel, and their changes call Save, which
            // needs Customisation.
            PlayerChallenges = new PlayerChallenges(tuning, this);
        }

        public void Save()
        {
            PlayerPrefs.SetInt("profile_level", currentLevel);
            PlayerPrefs.SetInt("profile_best_distance", bestDistance);
            PlayerPrefs.SetInt("profile_ftue", ftueCompleted ? 1 : 0);

            for (int i = 0; i < currencies.Length; i++)
            {
                PlayerPrefs.SetString("profile_currency_" + i, currencies[i].Amount.ToString());
            }

            for (int i = 0; i < upgradesState.Length; i++)
            {
                PlayerPrefs.SetInt("profile_upgrade_" + i, upgradesState[i].Level);
            }

            Customisation.Save();

            if (PlayerChallenges != null)
                PlayerChallenges.Save();

            PlayerPrefs.Save();
        }
    }
}

/*
 * Names the balance values Tuning reads from tuning.json; each member's name is the JSON key, so
 * renaming one breaks its lookup.
 */
namespace MetaGame
{
    /// <summary>
    /// Names of the values in Resources/tuning.json.
    /// </summary>
    public enum Key
    {
        NextLevelDistanceIncrement,
        LevelUpStrengthPercentIncrement,
        LevelUpCurrencyPercentIncrement,
        StartingCoins,
        StrengthUpgradeBaseCost,
        StrengthUpgradeCostIncrement,
        IncomeUpgradeBaseCost,
        IncomeUpgradeCostIncrement,
        StripUnlockBaseCost,
        StripUnlockCostIncrement,
        ChallengeCoolDownSeconds,
        ChallengeResetCoolDownSeconds
    }
}

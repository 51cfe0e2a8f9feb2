namespace MetaGame
{
    /// <summary>
    /// Prices worked out from the loaded tuning.
    /// </summary>
    public static class TuningFunctions
    {
        /// <summary>
        /// Price of the upgrade at the given level (levels start at 1): the base cost, plus the
        /// increment for every level above 1.
        /// </summary>
        public static long GetUpgradeCost(UpgradeId upgradeId, int level)
        {
            Tuning tuning = Tuning.Instance;
            float baseCost = upgradeId == UpgradeId.Strength ? tuning[Key.StrengthUpgradeBaseCost] : tuning[Key.IncomeUpgradeBaseCost];
            float increment = upgradeId == UpgradeId.Strength ? tuning[Key.StrengthUpgradeCostIncrement] : tuning[Key.IncomeUpgradeCostIncrement];
            return (long)(baseCost + increment * (level - 1));
        }

        /// <summary>
        /// Price of the next strip, given how many are unlocked already. "random" and "default"
        /// are owned from the start, so with a base of 300 and an increment of 100 the first
        /// unlock costs 500 and the second 600.
        /// </summary>
        public static long GetStripUnlockCost(int unlockedAmount)
        {
            Tuning tuning = Tuning.Instance;
            return (long)(tuning[Key.StripUnlockBaseCost] + tuning[Key.StripUnlockCostIncrement] * unlockedAmount);
        }
    }
}

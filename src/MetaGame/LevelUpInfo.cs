namespace MetaGame
{
    /// <summary>
    /// The new level and its bonuses in percent; the increments are what this level-up added.
    /// </summary>
    public class LevelUpInfo
    {
        public int level;
        public int currentStrengthBonus;
        public int strengthPercentIncrement;
        public int currentCurrencyBonus;
        public int currencyPercentIncrement;
    }
}

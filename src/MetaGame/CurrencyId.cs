namespace MetaGame
{
    /// <summary>
    /// Index into Profile.currencies.
    /// </summary>
    public enum CurrencyId
    {
        Coins
    }
}

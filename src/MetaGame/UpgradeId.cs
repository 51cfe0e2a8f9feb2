namespace MetaGame
{
    /// <summary>
    /// Index into Profile.upgradesState. The name also makes the challenge name, e.g. "Strength Upgrade".
    /// </summary>
    public enum UpgradeId
    {
        Strength,
        Income
    }
}

namespace DFTools
{
    /// <summary>
    /// The kinds of screen that UI adjustments are authored for.
    /// </summary>
    public enum UiAdjustDisplayType
    {
        Default,
        IPhoneX,
        Tablet
    }
}

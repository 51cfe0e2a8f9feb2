namespace MetaGame
{
    /// <summary>
    /// What one kick achieved, filled by the kick code and handed to ProfileManager.ReportEndGame.
    /// </summary>
    public class EndGameReport
    {
        public int distance;
    }
}

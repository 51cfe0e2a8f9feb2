namespace MetaGame
{
    /// <summary>
    /// One row of the challenge table in Resources/challenges.json. The description is a
    /// localisation key with {0} for the target.
    /// </summary>
    public class ChallengeDefinition
    {
        public int id;
        public string name;
        public string description;
        public int target;
        public int reward;
        public int levelUnlock;
    }
}

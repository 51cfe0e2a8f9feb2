using UnityEngine;

namespace MiniGame
{
    /// <summary>
    /// A named list of feedback texts, each a localisation key.
    /// </summary>
    public class StringsList : ScriptableObject
    {
        [SerializeField] private string[] strings;

        public string[] GetStrings()
        {
            return strings;
        }
    }
}

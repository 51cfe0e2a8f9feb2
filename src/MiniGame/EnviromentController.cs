using UnityEngine;

namespace MiniGame
{
    /// <summary>
    /// Holds the environment's per-level data: the level icon sprites (level 1 first) and the
    /// localisation keys of the level-up titles (level 2 first).
    /// </summary>
    public class EnviromentController : MonoBehaviour
    {
        [SerializeField] private Sprite[] levelSprites;
        [SerializeField] private string[] levelUpTexts;

        public Sprite[] GetLevelSprites()
        {
            return levelSprites;
        }

        public string[] GetLevelUpTexts()
        {
            return levelUpTexts;
        }
    }
}

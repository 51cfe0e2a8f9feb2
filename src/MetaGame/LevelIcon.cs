/*
 * Shows the environment's level sprite for a given level number, fetching the sprite list from an
 * EnviromentController when it is missing and replaying the last requested level once Start has
 * run.
 */
using UnityEngine;
using UnityEngine.UI;
using MiniGame;

namespace MetaGame
{
    public class LevelIcon : MonoBehaviour
    {
        Sprite[] levelSprites;
        EnviromentController enviromentController;
        Image image;
        /// <summary>
        /// Remembers the last requested level so Start can apply a level set before the image was
        /// fetched.
        /// </summary>
        int lastLevelSet = 1;

        private void Start()
        {
            //We need to find our environment controller, this is because we could have reloaded
            enviromentController = FindObjectOfType<EnviromentController>();
            if(enviromentController != null)
            {
                levelSprites = enviromentController.GetLevelSprites();
            }
            image = GetComponent<Image>();
            SetLevel(lastLevelSet);
        }

        public void SetLevel(int level)
        {
            if (levelSprites == null)
            {
                enviromentController = FindObjectOfType<EnviromentController>();
                if (enviromentController != null)
                {
                    levelSprites = enviromentController.GetLevelSprites();
                }
            }            
            if (levelSprites != null && levelSprites.Length > 0 && image != null)
            {
                // Level 1 maps to index 0, and levels beyond the list reuse the last sprite: with
                // 5 sprites, level 9 uses index 4.
                image.sprite = levelSprites[Mathf.Min(level -1, levelSprites.Length - 1)];
            }
            lastLevelSet = level;
        }
    }
}

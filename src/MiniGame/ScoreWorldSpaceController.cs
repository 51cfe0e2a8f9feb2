/*
 * Places and shows world-space score markers at the end of a minigame: a line marking the previous
 * high score and an animated final score. Reset hides both, using an animator trigger for the
 * final score and deactivation for the line.
 */
using TMPro;
using UnityEngine;

namespace MiniGame
{
    public class ScoreWorldSpaceController : MonoBehaviour
    {
        [SerializeField]
        private GameObject previousHighScoreLine;
        [SerializeField]
        private GameObject endMinigameScore;
        [SerializeField]
        private Animator endMiniGameAnimator;

        private const string endMiniGameReveal = "reveal";
        private const string hideMiniGameScore = "hide";
        [SerializeField]
        private TextMeshPro highScoreText;
        [SerializeField]
        private TextMeshPro endGameScoreText;

        public void ShowHighScoreLine(Vector3 position, int highScore)
        {
            highScoreText.text = highScore.ToString();
            previousHighScoreLine.SetActive(true);

            // x and y are used as given while z is divided by 1.67, placing the line at a reduced
            // depth.
            previousHighScoreLine.transform.position = new Vector3(position.x, position.y, position.z/1.67f);
        }

        public void ShowEndGameScore(Vector3 position, int endScore)
        {
            endGameScoreText.text = endScore.ToString();
            endMinigameScore.transform.position = position;
            // The score appears through the animator's "reveal" trigger rather than by activating
            // the object.
            endMiniGameAnimator.SetTrigger(endMiniGameReveal);
        }

        public void Reset()
        {
            endMiniGameAnimator.SetTrigger(hideMiniGameScore);
            previousHighScoreLine.SetActive(false);
        }
    }
}

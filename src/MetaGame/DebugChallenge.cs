/*
 * Debug panel for one challenge. SetUp binds it to an entry in playerChallenges.playerData and
 * wires three buttons: one adds to the entry's progress, one sets progress to one short of its
 * target, and one replaces the challenge through DebugSetNextChallenge. Update shows the entry's
 * id every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MetaGame
{
    public class DebugChallenge : MonoBehaviour
    {
        #region Private variables
        private int challengeID;
        private PlayerChallenges playerChallenges;
        private ChallengeCell challengeCell;
        #endregion

        #region Serialized variables
        [SerializeField]
        private Button incrementButton;
        [SerializeField]
        private Button penultimateButton;
        [SerializeField]
        private Button newChallengeButton;
        [SerializeField]
        private TextMeshProUGUI challengeIDText;
        #endregion

        #region Class methods
        /// <summary>
        /// Must run before Update reads playerChallenges. Each call adds the listeners again, so
        /// calling it twice makes every click run its handler twice.
        /// </summary>
        public void SetUp(int challengeID, PlayerChallenges playerChallenges, ChallengeCell challengeCell)
        {
            this.challengeID = challengeID;
            this.playerChallenges = playerChallenges;
            this.challengeCell = challengeCell;

            incrementButton.onClick.AddListener(Increment);
            penultimateButton.onClick.AddListener(Penultimate);
            newChallengeButton.onClick.AddListener(SetNextChallenge);
        }
        #endregion

        #region Local methods
        private void Increment()
        {
            playerChallenges.playerData[challengeID].progress++;
            // Completion is set only here. Progress keeps rising past the target, and Penultimate
            // does not clear a Completed status.
            if(playerChallenges.playerData[challengeID].progress >= playerChallenges.playerData[challengeID].target)
            {
                playerChallenges.playerData[challengeID].status = PlayerChallenges.Status.Completed;
            }
        }
        private void Penultimate()
        {
            playerChallenges.playerData[challengeID].progress = playerChallenges.playerData[challengeID].target - 1;
        }
        private void SetNextChallenge()
        {
            playerChallenges.DebugSetNextChallenge(challengeID);
            // The cell is refreshed so it shows the replacement challenge.
            challengeCell.RefreshUI();
        }
        #endregion

        #region Unity methods
        private void Update()
        {
            challengeIDText.text = playerChallenges.playerData[challengeID].id.ToString();
        }
        #endregion
    }
}

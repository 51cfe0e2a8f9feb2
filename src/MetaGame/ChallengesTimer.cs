/*
 * Each frame while no game is in progress, it finds challenges whose status has just become
 * Completed and queues a toast for one of them. It passes that toast to ChallengeToaster once no
 * level-up or collect dialogue is visible. toasterStatus moves from hidden to queued to showing,
 * and ChallengeToaster sets it back to hidden when it closes. The store badge is also updated
 * every such frame. SetUp must run before Update does any work.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MetaGame
{
    public class ChallengesTimer : MonoBehaviour
    {
        public MetaGameManager metaGameManager;
        public StoreController storeController;

        private PlayerChallenges playerChallenges;

        private PlayerLevelUpController levelUpController;
        private CollectDialogue collectDialogue;
        private UIConnections uiConnections;

        public enum ToasterStatus
        {
            hidden,
            queued,
            showing
        }
        public ToasterStatus toasterStatus;

        string challengeDescription;
        int challengeTarget;
        int challengeID;

        /// <summary>
        /// Holds each challenge's status from the previous Update, indexed the same way as
        /// playerData.
        /// </summary>
        PlayerChallenges.Status[] prevFrameStatus;

        [SerializeField]
        private ChallengeToaster toaster;

        [SerializeField]
        private GameObject challengesPanel;

        public int newChallengeAlerts = 0;

        public void SetUp(MetaGameManager metaGameManager, StoreController storeController)
        {
            this.metaGameManager = metaGameManager;
            this.storeController = storeController;

            uiConnections = this.metaGameManager.GetUIConnections();
            playerChallenges = metaGameManager.ProfileManager.GetPlayerChallenges();
            // Every entry starts as Completed, so challenges already complete at SetUp raise no
            // toast; only later changes to Completed do.
            prevFrameStatus = new PlayerChallenges.Status[playerChallenges.playerData.Length];
            for (int i = 0; i < playerChallenges.playerData.Length; i++)
            {
                prevFrameStatus[i] = PlayerChallenges.Status.Completed;
            }
            toasterStatus = ToasterStatus.hidden;
        }

        /// <summary>
        /// Overwrites any challenge already queued. If two challenges complete in the same frame,
        /// only the higher index is toasted. Nothing is queued while the challenges panel is
        /// visible, except in debug builds.
        /// </summary>
        private void QueueToaster(string description, int target, int i)
        {
            if (!challengesPanel.activeInHierarchy || Debug.isDebugBuild)
            {
                toasterStatus = ToasterStatus.queued;
                challengeDescription = description;
                challengeTarget = target;
                challengeID = i;
            }
        }

        private void Update()
        {
            if (metaGameManager != null && !metaGameManager.GameInProgress)
            {
                // Whatever CheckChallengeStatus returns is added every frame, and this class never
                // resets the total.
                newChallengeAlerts += metaGameManager.ProfileManager.CheckChallengeStatus();
            
                int challengesCompletedCount = 0;
                for (int i = 0; i < playerChallenges.playerData.Length; i++)
                {
                    if (playerChallenges.playerData[i].status == PlayerChallenges.Status.Completed)
                    {
                        challengesCompletedCount++;
                        
                        if (prevFrameStatus[i] != PlayerChallenges.Status.Completed)
                        {
                            QueueToaster(playerChallenges.playerData[i].description,
                                playerChallenges.playerData[i].target, i);
                        }
                    }

                    // Updated for every challenge, not only completed ones. A challenge that
                    // leaves Completed and later returns to it is toasted again.
                    prevFrameStatus[i] = playerChallenges.playerData[i].status;
                }
                
                if (!metaGameManager.GameInProgress && toasterStatus == ToasterStatus.queued &&
                    !uiConnections.levelUpController.IsVisible && !uiConnections.collectDialogue.IsVisible)
                {
                    if (!challengesPanel.activeInHierarchy || Debug.isDebugBuild)
                    {
                        // Checks the status again at show time. If the queued challenge is no
                        // longer Completed, the queue is dropped back to hidden.
                        if (playerChallenges.playerData[challengeID].status == PlayerChallenges.Status.Completed)
                        {
                            toaster.ShowToaster(challengeDescription, challengeTarget);
                            toasterStatus = ToasterStatus.showing;
                        }
                        else
                        {
                            toasterStatus = ToasterStatus.hidden;
                        }
                    }
                }
                else if (toasterStatus == ToasterStatus.showing)
                {
                    if (uiConnections.levelUpController.IsVisible || uiConnections.collectDialogue.IsVisible)
                    {
                        // AutoHideToaster sets the status to hidden, and then this line sets it to
                        // queued. The stored description, target and ID are kept, so the same
                        // toast shows again after the dialogue closes.
                        toaster.AutoHideToaster();
                        toasterStatus = ToasterStatus.queued;
                    }
                }
                
                // For example, 2 completed challenges plus 3 accumulated alerts give a badge count
                // of 5.
                storeController.SetChallengesBadgeAlert(challengesCompletedCount+newChallengeAlerts);
            }
        }
    }
}

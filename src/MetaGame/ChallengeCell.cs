/*
 * Drives one challenge card in the meta-game UI from the shared PlayerChallenges data, indexed by
 * challengeID. Setup binds the card once, draws the layout for the current status and wires the
 * claim and reset buttons. Update then polls the status every frame and compares it with the
 * status seen on the previous frame. A change of status fires Animator triggers, while an
 * unchanged status only refreshes progress, the reset button or the cooldown timer. The SetUp
 * methods switch sections, texts and colours, the Update methods refresh changing values, and the
 * button handlers log a Firebase Analytics event before changing the challenge data.
 */
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MetaGame
{
    /// <summary>
    /// Needs an Animator on the same GameObject, because Setup fetches it with GetComponent and
    /// every animation call goes through it.
    /// </summary>
    public class ChallengeCell : MonoBehaviour
    {
        // PREFAB CONNECTIONS
        private Animator challengeCellAnimator;

        [SerializeField]
        private TextMeshProUGUI descriptionText;

        [SerializeField]
        private TextMeshProUGUI rewardTitleText;

        [SerializeField]
        private TextMeshProUGUI claimRewardText;

        [SerializeField]
        private TextMeshProUGUI newChallengeText;

        [SerializeField]
        private TextMeshProUGUI progress;

        [SerializeField]
        private TextMeshProUGUI rewardAmount;

        [SerializeField]
        private TextMeshProUGUI newChallengeTimer;

        [SerializeField]
        private Image progressFillBar;

        [SerializeField]
        private Slider progressSlider;

        [SerializeField]
        private Color progressBarIncompleteColour;

        [SerializeField]
        private Color progressBarCompleteColour;

        [SerializeField]
        private Color rewardAvailableTextColour;

        [SerializeField]
        private Color rewardUnavailableTextColour;

        [SerializeField]
        private Button claimButton;

        [SerializeField]
        private Button resetButton;

        [SerializeField]
        private GameObject rewardSection;            

        [SerializeField]
        private GameObject coolDownSection;

        [SerializeField]
        private GameObject progressSection;        

        /// <summary>
        /// Lowest value the slider is given while in progress, so an empty bar still shows a
        /// sliver: 0 of 10 displays as 0.075 instead of 0.
        /// </summary>
        [SerializeField]
        private float minFillAmount = 0.075f;

        private int challengeID;

        /// <summary>
        /// These defaults are overwritten with localised strings in Setup before they are shown.
        /// </summary>
        private string challengeCooldown = "challengeCooldown";

        private string challengeReward = "challengeReward";

        private string challengeComplete = "new challenge available in";

        /// <summary>
        /// Cleared when a reset animation starts and set again by SetUpInProgress, so Update stops
        /// writing progress while the reset transition plays.
        /// </summary>
        private bool canUpdate = true;

        private MetaGameManager metaGameManager;

        private StoreController storeController;

        private PlayerChallenges playerChallenges;

        private LocalisationController localisationController;

        /// <summary>
        /// Status seen on the previous frame; Update compares against it to tell a fresh transition
        /// from a steady state.
        /// </summary>
        private PlayerChallenges.Status currentStatus;

        /// <summary>
        /// Cached so UpdateInProgress only rewrites the slider and text when the stored progress
        /// actually changes.
        /// </summary>
        private int currentProgress;

        private int currentTarget;

        /// <summary>
        /// Guards Setup so a second call cannot add duplicate button listeners or a second debug
        /// panel.
        /// </summary>
        private bool setup = false;

        private DebugChallenge debugPanel;

        /// <summary>
        /// Mirrors the Animator's "ShowReset" bool so it is only written when availability changes.
        /// </summary>
        private bool showReset;

        public void Setup(int challengeID, StoreController storeController, MetaGameManager metaGameManager)
        {            
            if (!setup)
            {
                challengeCellAnimator = GetComponent<Animator>();

                this.challengeID = challengeID;
                this.metaGameManager = metaGameManager;
                this.storeController = storeController;

                playerChallenges = metaGameManager.ProfileManager.GetPlayerChallenges();
                localisationController = metaGameManager.LocalisationController;

                descriptionText.text = localisationController.GetString(playerChallenges.playerData[challengeID].description, playerChallenges.playerData[challengeID].target);

                // Seeding currentStatus here means the first Update sees no change of status, so a
                // card shown already completed or cooling down does not replay its entry
                // animation.
                currentStatus = playerChallenges.playerData[challengeID].status;

                // Replaces the default strings with localised ones before they are written to the
                // labels below.
                challengeCooldown = localisationController.GetString("loc_challenge_cooldown");
                challengeReward = localisationController.GetString("loc_challenge_reward");
                challengeComplete  = localisationController.GetString("loc_challenge_complete");

                newChallengeText.text = challengeCooldown;
                rewardTitleText.text = challengeReward;

                switch (playerChallenges.playerData[challengeID].status)
                {
                    // CHALLENGE IS CURRENTLY AVAILABLE
                    case PlayerChallenges.Status.InProgress:
                        SetUpInProgress();
                        UpdateInProgress();
                        break;

                    // CHALLENGE COMPLETED
                    case PlayerChallenges.Status.Completed:
                        SetUpCompleted();
                        UpdateCompleted();
                        break;

                    // CHALLENGE INACTIVE
                    case PlayerChallenges.Status.CoolDown:
                        SetUpCoolDown();
                        UpdateCoolDown();
                        break;
                }

                // A reset is only offered when one is available and this challenge is still in
                // progress; completed or cooling-down cards never show it at setup.
                showReset = playerChallenges.ResetChallengeAvailable() && playerChallenges.playerData[challengeID].status == PlayerChallenges.Status.InProgress;

                challengeCellAnimator.SetBool("ShowReset", showReset);

                resetButton.onClick.AddListener(ResetChallenge);
                claimButton.onClick.AddListener(ClaimReward);

                setup = true;

                // DEBUG PANEL, ONLY IN DEBUG BUILDS
                if (Debug.isDebugBuild)
                {
                    // The panel is created under this card and hidden, and tapping the progress
                    // section toggles it through a Button added at runtime.
                    debugPanel = Instantiate(Resources.Load<DebugChallenge>("prefab_challenge_debug"), this.transform);
                    debugPanel.SetUp(challengeID, playerChallenges, this);
                    debugPanel.gameObject.SetActive(false);
                    progressSection.AddComponent<Button>().onClick.AddListener(ToggleDebugPanel);
                }
            }
        }

        // DEBUG PANEL, ONLY IN DEBUG BUILDS
        private void ToggleDebugPanel()
        {
            debugPanel.gameObject.SetActive(!debugPanel.gameObject.activeInHierarchy);
            // Redraws the layout after toggling so the card reflects any data the panel changed,
            // without restarting animations.
            RefreshUI();
        }

        // RESET THE CHALLENGE UI BUT NOT ANY OF THE CURRENT ANIMATIONS
        public void RefreshUI()
        {
            switch (playerChallenges.playerData[challengeID].status)
            {
                // CHALLENGE IS CURRENTLY AVAILABLE
                case PlayerChallenges.Status.InProgress:
                    SetUpInProgress();
                    break;

                // CHALLENGE COMPLETED
                case PlayerChallenges.Status.Completed:
                    SetUpCompleted();
                    break;

                // CHALLENGE INACTIVE
                case PlayerChallenges.Status.CoolDown:
                    SetUpCoolDown();
                    break;
            }           
        }

        /// <summary>
        /// Update does not run while the card is disabled, so reset availability may have changed
        /// meanwhile; this re-syncs the Animator bool on re-enable for an in-progress challenge.
        /// </summary>
        void OnEnable()
        {
            // IF IT'S SET UP JUST TEST THAT THE RESET BUTTON IS ACTIVE
            if (setup && playerChallenges.ResetChallengeAvailable() && playerChallenges.playerData[challengeID].status == PlayerChallenges.Status.InProgress)
            {
                showReset = playerChallenges.ResetChallengeAvailable();
                challengeCellAnimator.SetBool("ShowReset", showReset);
            }
        }

        void Update()
        {
            // playerChallenges is only assigned in Setup, so the card stays idle until Setup has
            // been called.
            if (playerChallenges != null)
            {
                switch (playerChallenges.playerData[challengeID].status)
                {
                    // CHALLENGE IS CURRENTLY AVAILABLE
                    case PlayerChallenges.Status.InProgress:
                        // CHECK IS THE CHALLENGE HAS JUST BECOME AVAILABLE AND SO NEEDS THE ANIMATION
                        if (playerChallenges.playerData[challengeID].status != currentStatus)
                        {
                            // A transition into InProgress only plays the "New" animation here;
                            // the layout is redrawn when SetUpInProgress runs, for example through
                            // RefreshUI.
                            SetInProgressAnim();
                        }
                        else
                        {
                            // IF JUST RESTARTED AN ANIMATION NEEDED THEN THE ANIMATOR UPDATE YRANSITIONS AND RESETS SOME SETTINGS
                            if (canUpdate)
                            {
                                UpdateInProgress();
                            }
                            // Checked every frame because reset availability can change without
                            // this challenge's status changing.
                            TestResetButton();
                        }

                        break;

                    // CHALLENGE COMPLETED
                    case PlayerChallenges.Status.Completed:
                        // IF IT'S NEWLY COMPLETED SET UP THE COMPLETE UI AND ANIMATE IT
                        if (playerChallenges.playerData[challengeID].status != currentStatus)
                        {
                            SetUpCompleted();
                            SetCompletedAnim();
                        }
                        else
                        {
                            UpdateCompleted();
                        }
                        break;

                    // CHALLENGE INACTIVE
                    case PlayerChallenges.Status.CoolDown:
                        // IF THE CHALLENGE HAS JUST BEEN ACCEPTED PREPARE AND ANIMATE FOR THAT
                        if (playerChallenges.playerData[challengeID].status != currentStatus)
                        {                            
                            // Entering cooldown fires the "Claimed" trigger; the sections are
                            // switched by SetUpCoolDown, which runs at setup or from RefreshUI.
                            SetCoolDownAnim();
                        }
                        else
                        {
                            UpdateCoolDown();
                        }
                        break;
                }

                // Must run after the switch so that next frame's comparison is against this
                // frame's status.
                currentStatus = playerChallenges.playerData[challengeID].status;
            }
        }

        private void SetInProgressAnim()
        {            
            // Clears the cooldown countdown so the old time is not left showing while the new
            // challenge animates in.
            newChallengeTimer.text = "00:00:00";
            challengeCellAnimator.ResetTrigger("Reset");
            challengeCellAnimator.SetTrigger("New");
            challengeCellAnimator.ResetTrigger("Claimed");
        }

        private void SetResetProgressAnim()
        {            
            // Resetting the other triggers stops a stale "New" or "Claimed" request from firing
            // after this transition.
            challengeCellAnimator.SetTrigger("Reset");
            challengeCellAnimator.ResetTrigger("New");
            challengeCellAnimator.ResetTrigger("Claimed");
            // SO UPDATE ISN'T CALLED BEFORE THE ANIMATION IS COMPLETED AND ACTIVATED
            canUpdate = false;
        }

        private void SetUpInProgress()
        {
            rewardAmount.text = "$" + playerChallenges.playerData[challengeID].reward.ToString();

            descriptionText.text = localisationController.GetString(playerChallenges.playerData[challengeID].description, playerChallenges.playerData[challengeID].target);
            currentProgress = playerChallenges.playerData[challengeID].progress;
            currentTarget = playerChallenges.playerData[challengeID].target;

            // InverseLerp maps progress into 0..1 and clamps, then the minimum fill is applied:
            // target 10 and progress 3 gives 0.3, progress 12 gives 1, and a target of 0 makes
            // InverseLerp return 0, which becomes 0.075.
            var normalisedProgress = Mathf.InverseLerp(0f, currentTarget, currentProgress);
            normalisedProgress = Mathf.Clamp(normalisedProgress, minFillAmount, 1f);
            progressSlider.value = normalisedProgress;

            progress.text = currentProgress + "/" + currentTarget;

            claimButton.gameObject.SetActive(false);
            progressSlider.gameObject.SetActive(true);
            rewardSection.SetActive(true);
            progressSection.SetActive(true);
            coolDownSection.SetActive(false);
            rewardAmount.color = rewardUnavailableTextColour;
            progressFillBar.color = progressBarIncompleteColour;            
            TestResetButton();            
            // Re-enables per-frame progress updates that SetResetProgressAnim turned off.
            canUpdate = true;
        }

        private void UpdateInProgress()
        {
            // ONLY CHECK IF THE PROGRESS HAS CHANGED
            if (currentProgress != playerChallenges.playerData[challengeID].progress)
            {
                // currentTarget is not re-read here; it keeps the value from the last
                // SetUpInProgress call.
                currentProgress = playerChallenges.playerData[challengeID].progress;
                var normalisedProgress = Mathf.InverseLerp(0f, currentTarget, currentProgress);
                normalisedProgress = Mathf.Clamp(normalisedProgress, minFillAmount, 1f);
                progressSlider.value = normalisedProgress;
                progress.text = currentProgress + "/" + currentTarget;
            }
        }

        // TOGGLE THE RESET BUTTON BASED ON WHETHER A RESET IS AVAILABLE
        private void TestResetButton()
        {
            // Writes the Animator only when availability differs from the cached value, so the
            // bool is not set every frame.
            if (showReset != playerChallenges.ResetChallengeAvailable())
            {
                showReset = playerChallenges.ResetChallengeAvailable();
                challengeCellAnimator.SetBool("ShowReset", showReset);
            }
        }

        private void SetCoolDownAnim()
        {
            challengeCellAnimator.ResetTrigger("Reset");
            challengeCellAnimator.ResetTrigger("New");
            challengeCellAnimator.SetTrigger("Claimed");
        }

        private void SetUpCoolDown()
        {
            // Cooldown keeps the slider object active but hides the reward and progress sections,
            // leaving only the timer section visible.
            progressSlider.gameObject.SetActive(true);
            claimButton.gameObject.SetActive(false);
            rewardSection.SetActive(false);
            progressSection.SetActive(false);
            coolDownSection.SetActive(true);
        }

        private void UpdateCoolDown()
        {
            // The displayed time string is formatted by PlayerChallenges and refreshed every frame
            // while the status stays CoolDown.
            newChallengeTimer.text = playerChallenges.GetCoolDownTime(challengeID);
        }

        private void SetCompletedAnim()
        {
            // USED ANIMATIONS TO TOGGLE ACTIVE-STATE, MORE REACTIVE AND EASIER
            challengeCellAnimator.ResetTrigger("Reset");
            challengeCellAnimator.ResetTrigger("New"); 
            challengeCellAnimator.ResetTrigger("Claimed"); 
        }

        private void SetUpCompleted()
        {
            descriptionText.text = localisationController.GetString(playerChallenges.playerData[challengeID].description, playerChallenges.playerData[challengeID].target);
            progressSlider.gameObject.SetActive(true);
            claimButton.gameObject.SetActive(true);
            rewardSection.SetActive(true);
            progressSection.SetActive(true);
            coolDownSection.SetActive(false);
            // A completed challenge cannot be reset, so the cached flag and the Animator bool are
            // both forced off rather than going through TestResetButton.
            showReset = false;
            challengeCellAnimator.SetBool("ShowReset", false);
            progress.text = challengeComplete;
            // The bar is shown full and in the complete colour regardless of minFillAmount or how
            // far progress exceeded the target.
            progressSlider.value = 1f;
            rewardAmount.color = rewardAvailableTextColour;
            progressFillBar.color = progressBarCompleteColour;
            rewardAmount.text = "$" + playerChallenges.playerData[challengeID].reward.ToString();
        }

        private void UpdateCompleted()
        {
        }

        /// <summary>
        /// Logs the reset with the player's level, session count, cohort and an identifier built as
        /// name_levelUnlock, then resets the challenge data and starts the reset animation.
        /// </summary>
        public void ResetChallenge()
        {
            // ANALYTICS CALLS
            FirebaseAnalytics.LogEvent("Challenge_Reset", new Parameter[] {
                    new Parameter("Player_Level", metaGameManager.ProfileManager.CurrentLevel),
                    new Parameter("Session_Count", metaGameManager.SessionCount),
                    new Parameter("Cohort", metaGameManager.TimeCohort),
                    new Parameter("Challenge_ID", playerChallenges.playerData[challengeID].name + "_" + playerChallenges.playerData[challengeID].levelUnlock) });

            playerChallenges.ResetChallenge(challengeID);
            // Runs after the data reset and turns off canUpdate, so Update does not push the new
            // progress while the animation is still playing.
            SetResetProgressAnim();
        }

        /// <summary>
        /// Does nothing unless the store controller allows a claim; otherwise it logs the
        /// completion, starts the "New" animation and hands the payout to the store.
        /// </summary>
        public void ClaimReward()
        {          
            // CLAIM THE REWARD FOR THE CHALLENGE AND PASS TO STORE CONTROLLER TO PASS TO UI TO HANDLE ANIMATIONS            
            if (storeController.CanClaimChallengeReward())
            {
                // ANALYTICS CALLS
                FirebaseAnalytics.LogEvent("Challenge_Completed", new Parameter[] {
                    new Parameter("Player_Level", metaGameManager.ProfileManager.CurrentLevel),
                    new Parameter("Session_Count", metaGameManager.SessionCount),
                    new Parameter("Cohort", metaGameManager.TimeCohort),
                    new Parameter("Challenge_ID", playerChallenges.playerData[challengeID].name + "_" + playerChallenges.playerData[challengeID].levelUnlock) });

                SetInProgressAnim();
                // playerChallenges.ClaimReward runs first as an argument, and its return value is
                // the coin amount passed to CollectChallengeCoins.
                storeController.CollectChallengeCoins(challengeID, CurrencyId.Coins, playerChallenges.ClaimReward(challengeID));
            }               
        }
    }
}

using System;
using UnityEngine;

namespace MetaGame
{
    /// <summary>
    /// The game's start, on the scene root: builds the tuning, profile, localisation and UI, and
    /// is the entry point the rest of the game calls.
    /// </summary>
    public class MetaGameManager : MonoBehaviour
    {
        /// <summary>
        /// The player's test group, from the publisher SDK; no cohort means Control.
        /// </summary>
        public enum Cohort
        {
            Control,
            EnableChallenges
        }

        [SerializeField]
        private UIConnections uiConnections;
        [SerializeField]
        private StoreController storeController;
        [SerializeField]
        private DebugFeedbackTexts debugFeedbackTexts;
        [SerializeField]
        private bool allFeaturesEnabled;

        Tuning tuning;

        public ProfileManager ProfileManager { get; private set; }
        public LocalisationController LocalisationController { get; private set; }
        public UIManager UIManager { get; private set; }

        /// <summary>
        /// Set by the kick code while a kick is being played.
        /// </summary>
        public bool GameInProgress { get; set; }

        public bool AllFeaturesEnabled
        {
            get { return allFeaturesEnabled; }
        }

        public Cohort PlayerCohort { get; private set; }

        /// <summary>
        /// How many times the game has started, this start included.
        /// </summary>
        public int SessionCount { get; private set; }

        /// <summary>
        /// The UTC date of the first session, "yyyy-MM-dd", sent with analytics events.
        /// </summary>
        public string TimeCohort { get; private set; }

        void Start()
        {
            SessionCount = PlayerPrefs.GetInt("session_count", 0) + 1;
            PlayerPrefs.SetInt("session_count", SessionCount);
            if (PlayerPrefs.GetString("time_cohort", string.Empty) == string.Empty)
                PlayerPrefs.SetString("time_cohort", DateTime.UtcNow.ToString("yyyy-MM-dd"));
            TimeCohort = PlayerPrefs.GetString("time_cohort", string.Empty);
            PlayerPrefs.Save();

            Cohort cohort;
            string cohortName = DalmevanSauce.GetPlayerCohort();
            PlayerCohort = cohortName != null && Enum.TryParse(cohortName, true, out cohort) ? cohort : Cohort.Control;

            tuning = new Tuning();
            ProfileManager = new ProfileManager(tuning);
            ProfileManager.LoadChallenges();
            LocalisationController = new LocalisationController();
            UIManager = new UIManager(this, ProfileManager, LocalisationController, uiConnections);
            storeController.Init(this);
            storeController.TestShirtBadgeStatus();

            if (Debug.isDebugBuild)
                debugFeedbackTexts.SetUp(this);
        }

        void OnApplicationQuit()
        {
            ProfileManager.OnApplicationQuit();
        }

        public UIConnections GetUIConnections()
        {
            return uiConnections;
        }

        public void RefreshUI()
        {
            UIManager.RefreshUI();
        }

        /// <summary>
        /// Selects (and owns) the strip; updatePlayer also dresses the player in it.
        /// </summary>
        public void SelectStrip(StoreItemData strip, bool disableRandom, bool updatePlayer)
        {
            ProfileManager.SelectStrip(strip.itemId, disableRandom);
            if (updatePlayer)
                RefreshPlayerCustomisation();
        }

        /// <summary>
        /// Selects the ball and marks it owned.
        /// </summary>
        public void SelectBall(StoreItemData ball, bool disableRandom)
        {
            ProfileManager.SelectBall(ball.itemId, disableRandom);
        }

        /// <summary>
        /// Applies the saved name, number and strip to the player outside the store. The kicker
        /// that wears them is not among these scripts, and the store's wall updates itself, so
        /// there is nothing to apply here.
        /// </summary>
        public void RefreshPlayerCustomisation()
        {
        }

        public void FadeUpgradeButtonsIn()
        {
            SetUpgradeButtonsVisible(true);
        }

        public void FadeUpgradeButtonsOut()
        {
            SetUpgradeButtonsVisible(false);
        }

        void SetUpgradeButtonsVisible(bool visible)
        {
            uiConnections.upgradeButtonsAnimator.SetBool("visible", visible);
            uiConnections.upgradeButtons.interactable = visible;
            uiConnections.upgradeButtons.blocksRaycasts = visible;
        }

        /// <summary>
        /// Pays a claimed challenge reward and flies the coins from that challenge's row.
        /// </summary>
        public void CollectChallengeCoins(int challengeID, CurrencyId currencyId, long amount)
        {
            long startAmount = ProfileManager.GetCurrency(currencyId);
            ProfileManager.AddCurrency(currencyId, amount);
            UIManager.CollectChallengeCoins(startAmount, amount, challengeID);
        }

        /// <summary>
        /// The end of a kick: keeps the best distance and, when the distance reaches the target,
        /// levels up and shows the level-up panel.
        /// </summary>
        public void ReportDistance(int distance)
        {
            if (distance > ProfileManager.BestDistance)
                ProfileManager.BestDistance = distance;

            if (ProfileManager.CheckLevelUp(distance))
            {
                LevelUpInfo info = new LevelUpInfo
                {
                    level = ProfileManager.CurrentLevel,
                    currentStrengthBonus = ProfileManager.LevelStrengthBonus,
                    strengthPercentIncrement = (int)tuning[Key.LevelUpStrengthPercentIncrement],
                    currentCurrencyBonus = ProfileManager.LevelCurrencyBonus,
                    currencyPercentIncrement = (int)tuning[Key.LevelUpCurrencyPercentIncrement]
                };

                uiConnections.levelUpController.ShowUIPanel(info, uiConnections.confetti, LocalisationController);
                storeController.PlayerLevelUp(info);
                RefreshUI();
            }

            // After the level check, since a level-up moves the target the marker is placed against.
            UIManager.UpdateBestDistanceUI();
        }

        /// <summary>
        /// Debug: shows the hit text for a localisation key.
        /// </summary>
        public void DebugShowHitText(string key)
        {
            uiConnections.hitText.text = LocalisationController.GetString(key);
            uiConnections.hitText.gameObject.SetActive(true);
        }
    }
}

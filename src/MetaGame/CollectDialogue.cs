using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MetaGame
{
    /// <summary>
    /// Offers coins to collect, or twice (rewardMultiplier times) as many after a rewarded video.
    /// The panel stays open while the coins fly and closes when CoinCollector reports them in.
    /// The component sits on an object that stays active, so the coins can also fly while the
    /// panel is closed.
    /// </summary>
    public class CollectDialogue : MonoBehaviour
    {
        [SerializeField]
        private GameObject panel;
        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private TextMeshProUGUI descriptionText;
        [SerializeField]
        private TextMeshProUGUI amountText;
        [SerializeField]
        private Button collectButton;
        [SerializeField]
        private Button collectDoubleButton;
        [SerializeField]
        private CoinCollector coinCollector;

        MetaGameManager metaGameManager;
        ProfileManager profileManager;
        long startAmount;
        long amount;
        int rewardMultiplier;

        public bool IsVisible
        {
            get { return panel.activeSelf; }
        }

        public void Init(MetaGameManager metaGameManager, ProfileManager profileManager)
        {
            this.metaGameManager = metaGameManager;
            this.profileManager = profileManager;
            collectButton.onClick.AddListener(OnCollect);
            collectDoubleButton.onClick.AddListener(OnCollectDouble);
        }

        /// <summary>
        /// Title and description are localisation keys; the description gets the amount as {0}.
        /// startAmount is the balance the coin label counts up from.
        /// </summary>
        public void Show(string title, string description, long startAmount, long amount, int rewardMultiplier, bool isOfflineEarnings)
        {
            this.startAmount = startAmount;
            this.amount = amount;
            this.rewardMultiplier = rewardMultiplier;

            LocalisationController locController = metaGameManager.LocalisationController;
            titleText.text = locController.GetString(title);
            descriptionText.text = locController.GetString(description, "$" + amount.ToString("N0"));
            amountText.text = "$" + amount.ToString("N0");

            SetButtonsInteractable(true);
            panel.SetActive(true);
        }

        public void CollectMidGame(long startAmount, long amount)
        {
            coinCollector.MidGameCollection(startAmount, amount);
        }

        public void CollectChallenge(long startAmount, long amount, int challengeID)
        {
            coinCollector.ChallengeCollection(startAmount, amount, challengeID);
        }

        /// <summary>
        /// Called by CoinCollector once the coins are in.
        /// </summary>
        public void CoinsCollected()
        {
            panel.SetActive(false);
            metaGameManager.RefreshUI();
        }

        void OnCollect()
        {
            SetButtonsInteractable(false);
            profileManager.AddCurrency(CurrencyId.Coins, amount);
            coinCollector.Collect(this, false, startAmount, amount);
        }

        void OnCollectDouble()
        {
            SetButtonsInteractable(false);
            DalmevanSauce.ShowRewardedVideo(watched =>
            {
                if (watched)
                {
                    long total = amount * rewardMultiplier;
                    profileManager.AddCurrency(CurrencyId.Coins, total);
                    coinCollector.Collect(this, true, startAmount, total);
                }
                else
                {
                    // No reward: the player can still choose either button.
                    SetButtonsInteractable(true);
                }
            });
        }

        /// <summary>
        /// The buttons are off while coins are being collected, so one offer pays once.
        /// </summary>
        void SetButtonsInteractable(bool interactable)
        {
            collectButton.interactable = interactable;
            collectDoubleButton.interactable = interactable;
        }
    }
}

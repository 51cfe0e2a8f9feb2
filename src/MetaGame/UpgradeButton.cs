/*
 * Shows one upgrade's level and price and buys a level when clicked. Init must run before Refresh
 * or a click, since both read the two managers it stores. A counter of pending free upgrades
 * overrides the price: while it is above zero, the cost reads as free and the button stays enabled
 * whatever the coin balance. A successful free purchase uses up one. After every click the
 * meta-game manager is asked to refresh the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MetaGame
{
    /// <summary>
    /// Buys one level of an upgrade. A pending free upgrade makes the next purchase cost nothing.
    /// </summary>
    public class UpgradeButton : MonoBehaviour
    {
        [SerializeField]
        private UpgradeId upgradeId;
        [SerializeField]
        private Button button;
        [SerializeField]
        private TextMeshProUGUI costText;
        [SerializeField]
        private TextMeshProUGUI levelText;

        MetaGameManager metaGameManager;
        ProfileManager profileManager;
        /// <summary>
        /// Pending free purchases. OfferFreeUpgrade sets this to exactly one, while
        /// IncrementFreeUpgradeCounter adds to any already pending.
        /// </summary>
        int freeUpgrades;

        public bool HasFreeUpgrade
        {
            get { return freeUpgrades > 0; }
        }

        public void Init(MetaGameManager metaGameManager, ProfileManager profileManager)
        {
            this.metaGameManager = metaGameManager;
            this.profileManager = profileManager;
            // Each call adds another OnClick listener, so Init is expected to run once per button.
            button.onClick.AddListener(OnClick);
        }

        public void Refresh()
        {
            LocalisationController locController = metaGameManager.LocalisationController;
            long cost = profileManager.GetUpgradeCost(upgradeId);

            levelText.text = locController.GetString("loc_level") + " " + profileManager.GetUpgradeLevel(upgradeId);
            // N0 adds group separators under the current culture, so a cost of 12500 shows as
            // $12,500 where commas group digits.
            costText.text = HasFreeUpgrade ? locController.GetString("loc_free") : "$" + cost.ToString("N0");
            // With 300 coins and a cost of 500 the button is disabled unless a free upgrade is
            // pending.
            button.interactable = HasFreeUpgrade || profileManager.GetCurrency(CurrencyId.Coins) >= cost;
        }

        public void OfferFreeUpgrade()
        {
            freeUpgrades = 1;
            Refresh();
        }

        public void IncrementFreeUpgradeCounter()
        {
            freeUpgrades++;
            Refresh();
        }

        void OnClick()
        {
            // Read before the purchase so that only a successful free purchase takes one off the
            // counter; a failed purchase leaves the free upgrade pending.
            bool free = HasFreeUpgrade;
            if (profileManager.PurchaseUpgrade(upgradeId, free) && free)
                freeUpgrades--;

            metaGameManager.RefreshUI();
        }
    }
}

/*
 * Connects the meta-game screen to the profile data. The constructor initialises every
 * UpgradeButton and the collect dialogue under the MetaGameManager object, translates its texts
 * once, draws the best-distance marker and then calls RefreshUI. RefreshUI repaints the buttons,
 * currency labels, level and target from ProfileManager, and it ends by re-evaluating the IAP
 * panel. The distance methods place markers on a shared 0.024..1 scale. The FTUE methods show or
 * hide the tip, mask and arrow, and the IAP methods drive two toggles through a cached shown flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MetaGame
{
    public class UIManager
    {
        MetaGameManager metagameManager;
        ProfileManager profileManager;
        LocalisationController locController;
        UIConnections connections;

        UpgradeButton[] upgradeButtons;
        CurrencyText[] currencyLabels;
        
        bool iapEnabled;
        bool iapShown;

        public UIManager (MetaGameManager metaManager, ProfileManager profileManager, LocalisationController localisationController, UIConnections uiConnections)
        {
            metagameManager = metaManager;
            this.profileManager = profileManager;
            this.locController = localisationController;
            this.connections = uiConnections;

            // Buttons and currency labels are collected once here, so ones added under the manager
            // later are not refreshed.
            this.upgradeButtons = metaManager.GetComponentsInChildren<UpgradeButton>();
            foreach (UpgradeButton but in upgradeButtons)
            {
                but.Init(metagameManager, profileManager);
            }

            uiConnections.collectDialogue.Init(metagameManager, profileManager);

            this.currencyLabels = metaManager.GetComponentsInChildren<CurrencyText>();

            LocaliseUI();
            UpdateBestDistanceUI();
            RefreshUI();
        }

        private void LocaliseUI()
        {
            // The true argument includes inactive objects. Each text's current content is used as
            // the key and replaced with its translation, so running this a second time would pass
            // already-translated strings as keys.
            var texts = metagameManager.gameObject.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true);
            foreach(var text in texts)
            {
                text.text = locController.GetString(text.text);
            }
        }

        public void UpdateCurrentDistanceUI(float distance, float targetDistance)
        {
            // Progress is mapped onto 0.024..1 so the bar never draws empty. For example, a
            // distance of 50 with a target of 100 gives 0.5 × 0.976 + 0.024 = 0.512. A distance
            // past the target clamps to 1.
            connections.levelBar.value = Mathf.Clamp01(distance / targetDistance) * 0.976f + 0.024f;

            connections.currentDistance.SetPosition(connections.levelBar.value);
            // The cast truncates toward zero, so 12.9 is shown as 12.
            connections.currentDistance.SetText((int)distance);
        }
        
        public void UpdateBestDistanceUI()
        {
            // A best distance of zero or below means there is no best run to mark, so the marker
            // is hidden.
            if (profileManager.BestDistance <= 0)
            {
                connections.bestDistance.gameObject.SetActive(false);
            }
            else
            {
                connections.bestDistance.gameObject.SetActive(true);

                // The same 0.024..1 mapping as the bar, so both markers agree at the same distance.
                float t = Mathf.Clamp01(profileManager.BestDistance / profileManager.TargetDistance) * 0.976f + 0.024f;

                connections.bestDistance.SetPosition(t);
                connections.bestDistance.SetText(profileManager.BestDistance);
            }
        }

        public void CheckFTUE()
        {
            bool ftue = profileManager.FTUECompleted;

            if(!ftue)
            {
                connections.tipText.gameObject.SetActive(true);

                // Until FTUE is completed, a player who cannot afford the Strength upgrade is told
                // to kick and sees no mask or arrow. Otherwise the mask and arrow point them at
                // the upgrade.
                if (profileManager.GetCurrency(CurrencyId.Coins) < profileManager.GetUpgradeCost(UpgradeId.Strength))
                {
                    connections.tipText.text = locController.GetString("loc_tap_to_kick");
                    connections.upgradeMask.gameObject.SetActive(false);
                    connections.arrow.gameObject.SetActive(false);
                }
                else
                {
                    connections.tipText.text = locController.GetString("loc_tap_to_upgrade");
                    connections.upgradeMask.gameObject.SetActive(true);
                    connections.arrow.gameObject.SetActive(true);
                }
            }
            else
            {
                connections.tipText.gameObject.SetActive(false);
                connections.upgradeMask.gameObject.SetActive(false);
                connections.arrow.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the same three elements as the completed branch of CheckFTUE, without reading the
        /// profile.
        /// </summary>
        public void TurnFTUEOff()
        {
            connections.tipText.gameObject.SetActive(false);
            connections.upgradeMask.gameObject.SetActive(false);
            connections.arrow.gameObject.SetActive(false);
        }
        
        public void RefreshUI()
        {
            foreach (var but in upgradeButtons)
            {
                but.Refresh();
            }

            foreach (var cur in currencyLabels)
            {
                // "N0" adds digit grouping and drops decimals using the current culture, for
                // example 12345 → "$12,345" under en-US.
                cur.text = "$" + profileManager.GetCurrency(cur.CurrencyId).ToString("N0");
            }

            connections.targetDistance.text = string.Empty + profileManager.TargetDistance;
            connections.levelText.text = profileManager.CurrentLevel + string.Empty;

            connections.levelIcon.SetLevel(profileManager.CurrentLevel);

            connections.levelInfoPopup.Refresh(profileManager, locController);
            // Called last because premium status, the game-in-progress flag or the enabled flag
            // may have changed since the previous refresh.
            ShowIAPPanel();
        }

        public void OfferFreeUpgrade()
        {
            UpgradeButton freeUpgradeButton = null;
            // If a button already holds a free upgrade, the first such button only has its counter
            // incremented.
            foreach (var but in upgradeButtons)
            {
                if (but.HasFreeUpgrade)
                {
                    freeUpgradeButton = but;
                    break;
                }
            }

            if (freeUpgradeButton == null)
            {
                // The int overload of Random.Range excludes its maximum, so the index runs from 0
                // to Length - 1.
                upgradeButtons[Random.Range(0, upgradeButtons.Length)].OfferFreeUpgrade();
            }
            else
            {
                freeUpgradeButton.IncrementFreeUpgradeCounter();
            }
        }

        public void ShowCollectDialogue(string title, string description, long startAmount, long amount, int rewardMultiplier, bool isOfflineEarnings)
        {
            connections.collectDialogue.Show(title, description, startAmount, amount, rewardMultiplier, isOfflineEarnings);
        }

        public void CollectMidGameCoins(long startAmount, long amount)
        {
            connections.collectDialogue.CollectMidGame(startAmount, amount);
        }

        public void CollectChallengeCoins(long startAmount, long amount, int challengeID)
        {
            connections.collectDialogue.CollectChallenge(startAmount, amount, challengeID);
        }

        public void EnableIAP()
        {
            iapEnabled = true;
            ShowIAPPanel();
        }

        /// <summary>
        /// Clears the flag and re-evaluates, so an open panel is closed.
        /// </summary>
        public void DisnableIAP()
        {
            iapEnabled = false;
            ShowIAPPanel();
        }

        public void ShowIAPPanel()
        {
            // The panel is wanted only when IAP is enabled, the player is not premium and no game
            // is in progress. Any change in these conditions is applied on the next call.
            if(iapEnabled && DalmevanSauce.IsPremium() == false && !metagameManager.GameInProgress)
            {
                // iapShown records the last state sent, so the toggles are only driven on a
                // change.
                if(!iapShown)
                {
                    connections.iapCogToggle.Set(true);
                    connections.iapToggle.Set(true);
                    iapShown = true;
                }
            }
            else
            {
                if(iapShown)
                {
                    connections.iapCogToggle.Set(false);
                    connections.iapToggle.Set(false);
                    iapShown = false;
                }
            }
        }
    }
}

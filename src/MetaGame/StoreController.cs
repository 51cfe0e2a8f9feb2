/*
 * Runs a tabbed store and settings menu with four categories: challenges, strips, balls and
 * settings. Init must be called after Start. It sorts the catalogues, wires each scrolling list to
 * a ProductsDataSource, and adds a badge to every tab but Settings. Selecting a tab sets the
 * shared currentCategory and restarts the slideTime of the panels involved. Update then animates
 * panels in and out, and disables itself once every panel has settled. Product choices, random
 * strip unlocks and name or number edits all pass through the metagame manager's profile and are
 * previewed live on the instantiated sponsor wall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MetaGame {
    public class StoreController : MonoBehaviour {
        /// <summary>
        /// Answers a yes/no question about one catalogue item, given its itemId; used to ask the
        /// profile whether an item is unlocked or selected.
        /// </summary>
        public delegate bool ProductStateDelegate(string id);

        [SerializeField] CurrencyId unlockCurrency;
        [SerializeField] Image tabsBar;
        [SerializeField] Color tabsBarColor;
        [SerializeField] Toggle audioToggle;
        [SerializeField] Toggle hapticToggle;
        [SerializeField] Button unlockButton;
        [SerializeField] Button changeNameButton;
        [SerializeField] Button changeNumberButton;
        [SerializeField] Button noAdsButton;
        [SerializeField] Button gdprButton;
        [SerializeField] Button leaderboardButton;
        [SerializeField] Canvas inputBlocker;
        [SerializeField] CinemachineVirtualCamera settingsCamera;
        [SerializeField] StoreItemCell productCellPrefab;
        [SerializeField] CanvasGroup canvas;
        [SerializeField] Image mainPanel;
        [SerializeField] Button mainPanelButton;
        [SerializeField] Animator customisationButtonsAnimator;

        /// <summary>
        /// One tab of the menu. It pairs the toggle with the panel it reveals, the tab bar colour
        /// and a badge created at runtime.
        /// </summary>
        [Serializable]
        class Category {
            /// <summary>
            /// Length in seconds of every panel slide. It is shared by all categories and used by
            /// Update to normalise slideTime.
            /// </summary>
            public static readonly float ANIM_DURATION = 0.4f;
            public CategoryId id;
            public Toggle tab;
            public RectTransform panel;
            public Color color;
            public BadgeNotification badge;
            /// <summary>
            /// Seconds since this panel's last slide began. Zero restarts the animation; a value
            /// above ANIM_DURATION means the panel has reached its end position.
            /// </summary>
            [HideInInspector] public float slideTime;
        }

        [Header("Challenges")]
        [SerializeField] ChallengeCell[] challengeCells;
        public ChallengesTimer challengeTimer;
        [SerializeField] ChallengeToaster challengeToaster;
        /// <summary>
        /// Time.time of the last collected challenge reward; CanClaimChallengeReward uses it for a
        /// two-second cooldown.
        /// </summary>
        float timeLastAcceptedReward;

        [Header("Catalogue")]
        [SerializeField] Category[] categories;
        [SerializeField] StoreItemData[] strips;
        [SerializeField] StoreItemData[] balls;
        [HideInInspector] public string stripsFolder;
        [HideInInspector] public string ballsFolder;

        public enum CategoryId { Challenges, Strips, Balls, Settings }

        // Runtime variables.
        MetaGameManager metaGameManager;
        Category currentCategory;
        KeyboardController keyboardController;
        SponsorWall sponsorWall;
        const string faceForwardBool = "face_forward";
        const string customisationBool = "customisation";
        const string stripSelectionTrigger = "strip_selected";
        /// <summary>
        /// Set by OnTapOnBlocker to end the random-unlock spin early, and cleared when the spin
        /// finishes.
        /// </summary>
        bool skip = false;
        /// <summary>
        /// Routes keyboard results: true sends them to the player name, false to the player number.
        /// </summary>
        bool changingName = false;
        /// <summary>
        /// Tracks whether the sponsor wall is active, so the store-opened analytics event is logged
        /// only on entry.
        /// </summary>
        bool customisationActive = false;
        [SerializeField] int unlockPrice = 500;

        bool AudioEnabled {
            // Defaults to 1 when the key has never been written, so audio starts enabled.
            get => (PlayerPrefs.GetInt("settings_audio", 1) == 1);
            set {
                PlayerPrefs.SetInt("settings_audio", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public bool SettingsActive { get; private set; }

        /// <summary>
        /// Update is disabled until a tab is chosen. Each panel starts with slideTime at
        /// ANIM_DURATION, moved up by its own height and inactive, so it counts as already settled
        /// and hidden.
        /// </summary>
        void Start() {
            SettingsActive = false;
            enabled = false;
            // We are going to hijack the slideTime variable to tell us if all of these panels are in the right position or not.
            foreach (var cat in categories) {
                cat.slideTime = Category.ANIM_DURATION;
                cat.panel.anchoredPosition = new Vector2(0, cat.panel.rect.height);
                cat.panel.gameObject.SetActive(false);
            }
        }

        public void Init(MetaGameManager metagameManager) {
            metaGameManager = metagameManager;

            foreach (var cat in categories) {
                // Attempt to find a LoopScrollRect.
                var scrollRect = cat.panel.GetComponentInChildren<UnityEngine.UI.LoopScrollRect>();

                switch (cat.id) {
                    // Strips and Balls sort their array in place before it is handed to the data
                    // source. The data source keeps a reference to that same array, so later
                    // in-place sorts reorder the list too.
                    case CategoryId.Strips:
                        // Sort!
                        Array.Sort(strips, StripsCompare);

                        // Set up the LoopScrollRect for this.
                        scrollRect.dataSource = new ProductsDataSource(this, strips, metaGameManager.ProfileManager.GetIsStripUnlocked, metagameManager.ProfileManager.GetIsStripSelected, scrollRect.content.GetComponent<UnityEngine.UI.ToggleGroup>());
                        scrollRect.totalCount = strips.Length;

                        // Instantiate a badge.
                        cat.badge = Instantiate(Resources.Load<BadgeNotification>("prefab_badge_notification"), cat.tab.transform);
                        cat.badge.SetUp(cat.id.ToString());
                        break;
                    case CategoryId.Balls:
                        // Sort!
                        Array.Sort(balls, BallsCompare);

                        // Set up the LoopScrollRect for this.
                        scrollRect.dataSource = new ProductsDataSource(this, balls, metaGameManager.ProfileManager.GetIsBallUnlocked, metagameManager.ProfileManager.GetIsBallSelected, scrollRect.content.GetComponent<UnityEngine.UI.ToggleGroup>());
                        scrollRect.totalCount = balls.Length;

                        // Instantiate a badge.
                        cat.badge = Instantiate(Resources.Load<BadgeNotification>("prefab_badge_notification"), cat.tab.transform);
                        cat.badge.SetUp(cat.id.ToString());
                        break;
                    case CategoryId.Challenges:

                        // Challenge UI is set up only for full-feature players or the challenges
                        // cohort, but the badge below is created either way.
                        if (metagameManager.AllFeaturesEnabled || metaGameManager.PlayerCohort == MetaGameManager.Cohort.EnableChallenges) {
                            challengeTimer.SetUp(metagameManager, this);
                            challengeToaster.SetUp(this, metagameManager.LocalisationController);
                            // Replaces the serialized array with every ChallengeCell under this
                            // object, inactive ones included; each cell receives its position as
                            // its index.
                            challengeCells = GetComponentsInChildren<ChallengeCell>(true);
                            for (int i = 0; i < challengeCells.Length; i++) {
                                challengeCells[i].Setup(i, this, metaGameManager);
                            }
                        }

                        // Instantiate a badge.
                        cat.badge = Instantiate(Resources.Load<BadgeNotification>("prefab_badge_notification"), cat.tab.transform);
                        cat.badge.SetUp(cat.id.ToString());
                        break;
                }

                // Handle positioning for each cell.
                if (scrollRect != null) {
                    var layoutGroup = scrollRect.content.GetComponent<UnityEngine.UI.GridLayoutGroup>();

                    // Fits four square cells per row: usable width minus three gaps, divided by
                    // four. For example, a 1000-wide content with 20 padding on each side and 10
                    // spacing gives (1000 - 40 - 30) / 4 = 232.5.
                    var width = (scrollRect.content.rect.width - layoutGroup.padding.left - layoutGroup.padding.right - layoutGroup.spacing.x * 3f) / 4f;
                    layoutGroup.cellSize = new Vector2(width, width);
                }

                // Init hides every panel again, just as Start does, so none is visible before a
                // tab is selected.
                cat.panel.anchoredPosition = new Vector2(0, cat.panel.rect.height);
                cat.panel.gameObject.SetActive(false);
            }

            keyboardController = gameObject.AddComponent<KeyboardController>();

            // The sponsor wall is a separate instance loaded from Resources. All strip, ball, name
            // and number previews go to it.
            sponsorWall = Instantiate(Resources.Load<SponsorWall>("prefab_customisation"));
            LocaliseUI();

            // Until first-time setup is done, the menu stays invisible and ignores input; FadeUIIn
            // later reveals it.
            if (!metagameManager.ProfileManager.FTUECompleted) {
                canvas.alpha = 0;
                canvas.blocksRaycasts = canvas.interactable = false;
            } else {
                canvas.alpha = 1;
                canvas.blocksRaycasts = canvas.interactable = true;
                metaGameManager.ProfileManager.SetChallengeFTUE();
            }

            // Without all features, the challenges tab and its indicator stay visible only for the
            // challenges cohort. Strips and Balls are switched back on right after this block, so
            // those two tabs end up active in every case.
            if (!metaGameManager.AllFeaturesEnabled) {
                var toggle = GetCategoryById(CategoryId.Challenges).tab;

                // The indicator is taken to be the sibling placed directly after the challenges
                // tab in the hierarchy.
                var indicator = toggle.transform.parent.GetChild(toggle.transform.GetSiblingIndex() + 1).gameObject;

                GetCategoryById(CategoryId.Challenges).tab.gameObject.SetActive(false);
                indicator.gameObject.SetActive(false);
                GetCategoryById(CategoryId.Strips).tab.gameObject.SetActive(false);
                GetCategoryById(CategoryId.Balls).tab.gameObject.SetActive(false);

                switch (metagameManager.PlayerCohort) {
                    case MetaGameManager.Cohort.EnableChallenges:
                        GetCategoryById(CategoryId.Challenges).tab.gameObject.SetActive(true);
                        indicator.gameObject.SetActive(true);

                        break;
                }
            }

            GetCategoryById(CategoryId.Strips).tab.gameObject.SetActive(true);
            GetCategoryById(CategoryId.Balls).tab.gameObject.SetActive(true);

            // Shows the saved haptic and audio preferences on the toggles.
            hapticToggle.isOn = (DallaVo.HapticFeedback.GetIsEnabled());
            audioToggle.isOn = AudioEnabled;
        }

        void LocaliseUI() {
            // Each text's current content is read as a localisation key and replaced with its
            // translation. Running it a second time would look up already translated text.
            TextMeshProUGUI[] tmps = gameObject.GetComponentsInChildren<TextMeshProUGUI>(true);
            foreach (TextMeshProUGUI tmp in tmps) {
                tmp.text = metaGameManager.LocalisationController.GetString(tmp.text);
            }
        }

        /// <summary>
        /// Linear search that returns the first category using this toggle, or null if none does.
        /// </summary>
        Category GetCategoryByTab(Toggle tab) {
            foreach (var cat in categories) {
                if (cat.tab == tab) {
                    return cat;
                }
            }

            return null;
        }

        public StoreItemData[] GetStrips() => strips;

        public StoreItemData[] GetBalls() => balls;

        /// <summary>
        /// The unlock cost depends only on how many strips are already unlocked, so each unlock
        /// raises or keeps the price according to TuningFunctions.
        /// </summary>
        long GetStripUnlockPrice() {
            int unlockedAmount = 0;
            for (int i = 0; i < strips.Length; i++) {
                if (metaGameManager.ProfileManager.GetIsStripUnlocked(strips[i].itemId)) {
                    unlockedAmount++;
                }
            }

            return TuningFunctions.GetStripUnlockCost(unlockedAmount);
        }

        /// <summary>
        /// Counts how many strips the player could buy in a row with current funds and shows that
        /// count on the Strips badge. When they cannot afford one, the badge is dismissed.
        /// </summary>
        public void TestShirtBadgeStatus() {
            if (metaGameManager.ProfileManager.GetCanUnlockStrips(strips)) {
                int unlockedAmount = 0;
                int possibleStrips = 0;
                int remainingStrips = strips.Length;

                for (int i = 0; i < strips.Length; i++) {
                    if (metaGameManager.ProfileManager.GetIsStripUnlocked(strips[i].itemId)) {
                        unlockedAmount++;
                    }
                }

                remainingStrips -= unlockedAmount;

                bool canPurchase = true;

                long currency = metaGameManager.ProfileManager.GetCurrency(unlockCurrency);
                // Simulates successive purchases, each priced at the next unlock count. For
                // example, 1000 currency with costs 300, 400 and 500 buys two: 300 + 400 = 700,
                // and the remaining 300 is below 500.
                while (canPurchase) {
                    long cost = TuningFunctions.GetStripUnlockCost(unlockedAmount);
                    if (currency >= cost) {
                        currency -= cost;
                        possibleStrips++;
                        unlockedAmount++;
                    } else {
                        canPurchase = false;
                    }
                }

                // The count cannot exceed the strips still locked, however much currency is left.
                possibleStrips = Mathf.Clamp(possibleStrips, 0, remainingStrips);

                if (possibleStrips > 0) {
                    GetCategoryById(CategoryId.Strips).badge.SetBadgeAlert(false, possibleStrips);
                } else {
                    GetCategoryById(CategoryId.Strips).badge.DismissBadge();
                }
            }
        }

        public void SetChallengesBadgeAlert(int value) {
            if (metaGameManager.AllFeaturesEnabled || metaGameManager.PlayerCohort == MetaGameManager.Cohort.EnableChallenges) {
                GetCategoryById(CategoryId.Challenges).badge.SetBadgeAlert(false, value);
            }
        }

        /// <summary>
        /// Only clears the timer's alert count; the badge itself is not touched here.
        /// </summary>
        public void TryDismissChallengesBadgeAlert() {
            if (metaGameManager.AllFeaturesEnabled || metaGameManager.PlayerCohort == MetaGameManager.Cohort.EnableChallenges) {
                challengeTimer.newChallengeAlerts = 0;
            }
        }

        /// <summary>
        /// Orders the strip list: "random" comes first, unlocked strips before locked ones, and
        /// unlocked pairs compare by the ordinal order of their localised names.
        /// </summary>
        public int StripsCompare(StoreItemData x, StoreItemData y) {
            var xUnlocked = metaGameManager.ProfileManager.GetIsStripUnlocked(x.itemId);
            var yUnlocked = metaGameManager.ProfileManager.GetIsStripUnlocked(y.itemId);

            if ((x.itemId == "random" && y.itemId != "random") || (xUnlocked && !yUnlocked)) {
                return -1;
            }

            if ((y.itemId == "random" && x.itemId != "random") || (yUnlocked && !xUnlocked)) {
                return 1;
            }

            if (xUnlocked && yUnlocked) {
                return string.CompareOrdinal(metaGameManager.LocalisationController.GetString(x.name), metaGameManager.LocalisationController.GetString(y.name));
            }

            // Two locked strips compare as equal. Array.Sort is not stable, so their relative
            // order can change between sorts.
            return 0;
        }

        /// <summary>
        /// Ranks "random" as 0, "default" as 1, and any other id as its numeric suffix after the
        /// last underscore plus 10. For example, "ball_7" ranks 17. Any other id needs an integer
        /// suffix, or int.Parse throws.
        /// </summary>
        public int BallsCompare(StoreItemData x, StoreItemData y) {
            // Random > Default > Everything else in ascending order.
            int xPriority = 0;
            if (x.itemId == "random") {
                xPriority = 0;
            } else if (x.itemId == "default") {
                xPriority = 1;
            } else {
                xPriority = (int.Parse(x.itemId.Substring(x.itemId.LastIndexOf('_') + 1))) + 10;
            }
            int yPriority = 0;
            if (y.itemId == "random") {
                yPriority = 0;
            } else if (y.itemId == "default") {
                yPriority = 1;
            } else {
                yPriority = (int.Parse(y.itemId.Substring(y.itemId.LastIndexOf('_') + 1))) + 10;
            }

            return xPriority.CompareTo(yPriority);
        }

        Category GetCategoryById(CategoryId cId) {
            foreach (var cat in categories) {
                if (cat.id == cId) {
                    return cat;
                }
            }

            return null;
        }

        /// <summary>
        /// Closes the open panel. Its slideTime resets to zero so Update slides it out.
        /// currentCategory is cleared before the toggle is turned off, so the resulting
        /// OnTabSelected call finds no match and does not run this again.
        /// </summary>
        void DeselectTab() {
            if (currentCategory != null) {
                var curtab = currentCategory.tab;
                currentCategory.slideTime = 0f;
                currentCategory = null;
                enabled = true;

                curtab.isOn = false;
                metaGameManager.FadeUpgradeButtonsIn();
                FadeCustomisationButtonsOut();
            }
        }

        void EnableUnlockStripButton() {
            if (metaGameManager.ProfileManager.GetCanUnlockStrips(strips)) {
                // The button is usable only when strips remain to unlock and the balance covers
                // the next price. The label shows the price with group separators, for example
                // 1500 as "1,500" in an English culture.
                unlockButton.interactable = (metaGameManager.ProfileManager.GetCurrency(unlockCurrency) >= GetStripUnlockPrice()) && metaGameManager.ProfileManager.GetCanUnlockStrips(strips);
                unlockButton.GetComponentInChildren<TextMeshProUGUI>().text = metaGameManager.LocalisationController.GetString("loc_unlock", GetStripUnlockPrice().ToString("N0"));
            } else {
                unlockButton.interactable = false;
                unlockButton.GetComponentInChildren<TextMeshProUGUI>().text = metaGameManager.LocalisationController.GetString("loc_challenge_complete");
            }
            // Child 0 is shown, and child 1 enabled, only while the button itself is interactable.
            unlockButton.transform.GetChild(0).gameObject.SetActive(unlockButton.interactable);
            unlockButton.transform.GetChild(1).GetComponent<Selectable>().interactable = unlockButton.interactable;
        }

        /// <summary>
        /// Refreshes the unlock button's state and price before the buttons animate in, so the
        /// label is up to date when it appears.
        /// </summary>
        void FadeCustomisationButtonsIn() {
            EnableUnlockStripButton();
            unlockButton.gameObject.SetActive(true);
            changeNameButton.gameObject.SetActive(true);
            changeNumberButton.gameObject.SetActive(true);
            customisationButtonsAnimator.SetBool("visible", true);
        }

        void FadeCustomisationButtonsOut() {
            customisationButtonsAnimator.SetBool("visible", false);
        }

        /// <summary>
        /// Returns the index of the selected strip in the current sorted order, or 0 if none is
        /// selected, so the list scrolls to the top.
        /// </summary>
        int GetSelectedStripCellIndex() {
            for (int i = 0; i < strips.Length; i++) {
                if (metaGameManager.ProfileManager.GetIsStripSelected(strips[i].itemId)) {
                    return i;
                }
            }

            return 0;
        }

        int GetSelectedBallCellIndex() {
            for (int i = 0; i < balls.Length; i++) {
                if (metaGameManager.ProfileManager.GetIsBallSelected(balls[i].itemId)) {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Turns the challenges toggle on and calls the handler directly, so the panel opens
        /// whether or not the toggle raises its own event.
        /// </summary>
        public void OpenChallengeTab() {
            foreach (var cat in categories) {
                if (cat.id == CategoryId.Challenges) {
                    cat.tab.isOn = true;
                    OnTabSelected(cat.tab);
                    break;
                }
            }
        }

        /// <summary>
        /// Toggle handler shared by every tab. Turning a new tab on makes it current and starts the
        /// slides. Turning the current tab off closes it. After either, it recolours all tabs to
        /// match whichever toggles are on.
        /// </summary>
        public void OnTabSelected(Toggle tab) {
            var selectedCategory = GetCategoryByTab(tab);

            if (tab.isOn) {
                mainPanel.enabled = true;
                // Reselecting the current tab changes nothing. Otherwise the outgoing panel gets
                // slideTime 0, so it restarts its slide-out while the new one slides in.
                if (selectedCategory != currentCategory) {
                    if (currentCategory != null) {
                        currentCategory.slideTime = 0f;
                    }
                    currentCategory = selectedCategory;

                    if (currentCategory.id == CategoryId.Balls) {
                        // Entering the ball screen automatically dismisses the badge.
                        currentCategory.badge.DismissBadge();

                    } else if (currentCategory.id == CategoryId.Challenges) {
                        TryDismissChallengesBadgeAlert();
                    }

                    // Drawn last so the incoming panel appears above the one sliding away.
                    currentCategory.panel.SetAsLastSibling();
                    currentCategory.panel.gameObject.SetActive(true);
                    currentCategory.slideTime = 0f;
                    switch (currentCategory.id) {
                        case CategoryId.Strips:
                        case CategoryId.Balls:
                            // Enable panel.
                            var scrollRect = currentCategory.panel.GetComponentInChildren<UnityEngine.UI.LoopScrollRect>();
                            // Reloads the count from the data source before refilling, so the list
                            // matches the array even after strips were unlocked or resorted.
                            scrollRect.totalCount = scrollRect.dataSource.GetTotalCount();
                            scrollRect.RefillCells(0);
                            metaGameManager.FadeUpgradeButtonsOut();

                            if (currentCategory.id == CategoryId.Strips) {
                                scrollRect.ScrollToCell(GetSelectedStripCellIndex(), 2500);

                                FadeCustomisationButtonsIn();
                            } else {
                                scrollRect.ScrollToCell(GetSelectedBallCellIndex(), 2500);

                                FadeCustomisationButtonsOut();
                            }

                            // Customisation.
                            // Bring customisation to line up with selection.
                            EnterCustomisation();
                            break;
                        case CategoryId.Settings:
                            // Check if IAP has already been purchased and turn off the iap button if so
                            if (DalmevanSauce.IsPremium()) {
                                noAdsButton.gameObject.SetActive(false);
                            }
                            // The GDPR button's visibility is set later, whenever the callback
                            // reports whether GDPR applies.
                            DalmevanSauce.RequestGdprApplicability((bool isApplicable) => {
                                gdprButton.gameObject.SetActive(isApplicable);
                            });

                            leaderboardButton.interactable = false;

                            break;

                        // With Strips, Balls and Settings handled above, only Challenges reaches
                        // this branch. It brings back the upgrade buttons and leaves
                        // customisation.
                        default:
                            metaGameManager.FadeUpgradeButtonsIn();
                            FadeCustomisationButtonsOut();
                            ExitCustomisation();
                            break;
                    }
                    enabled = true;
                }
            } else {
                // An off event counts only for the current tab. If another tab's on event has
                // already replaced currentCategory, the old tab's off event does nothing.
                if (selectedCategory == currentCategory) {
                    DeselectTab();
                }
            }

            // Any tab that is on gets white images and sets the tab bar colour. The others are
            // greyed to 0.6.
            bool focus = false;

            foreach (var cat in categories) {
                if (cat.tab.isOn) {
                    focus = true;
                    // Tabs bar.
                    tabsBar.color = cat.color;
                    // Hard coded ugly...
                    var tabImages = cat.tab.GetComponentsInChildren<UnityEngine.UI.Image>();
                    foreach (var ti in tabImages) {
                        ti.color = Color.white;
                    }
                } else {
                    var tabImages = cat.tab.GetComponentsInChildren<UnityEngine.UI.Image>();
                    Color unfocusedTabs = new Color(0.6f, 0.6f, 0.6f, 1f);
                    foreach (var ti in tabImages) {
                        ti.color = unfocusedTabs;
                    }
                }
            }

            // With no tab on, every tab returns to white and the bar takes its default colour.
            if (!focus) {
                // There are no focused tabs.
                foreach (var cat in categories) {
                    // Hard coded ugly...
                    var tabImages = cat.tab.GetComponentsInChildren<UnityEngine.UI.Image>();
                    foreach (var ti in tabImages) {
                        ti.color = Color.white;
                    }
                }
                tabsBar.color = tabsBarColor;
            }
        }

        public void PlayerLevelUp(LevelUpInfo levelUpInfo) {
            // Passes every ball from index 0 up to the player's level, capped at the last index,
            // to SelectBall in order. For example, level 3 with ten balls covers indices 0 to 3.
            for (int i = Mathf.Clamp(levelUpInfo.level, 0, balls.Length - 1), j = 0; j <= i; j++) {
                metaGameManager.SelectBall(balls[j], true);
            }
            GetCategoryById(CategoryId.Balls).badge.SetBadgeAlert(true, 1);
        }

        /// <summary>
        /// Runs only while some panel is still sliding. The current panel eases in from above its
        /// slot, and every other panel eases out upward.
        /// </summary>
        void Update() {
            int stoppedSlidingCount = 0;
            foreach (var cat in categories) {
                float slideFactor = cat.slideTime / Category.ANIM_DURATION;

                // Once settled, a panel that is not current has its list cells cleared and is
                // deactivated, so only the open panel stays live.
                if (cat.slideTime > Category.ANIM_DURATION) {
                    slideFactor = 1f;
                    if (cat != currentCategory) {
                        // Disable LoopScrollRect if we have one.
                        var scrollRect = cat.panel.GetComponentInChildren<UnityEngine.UI.LoopScrollRect>();
                        if (scrollRect != null) {
                            scrollRect.ClearCells();
                        }

                        cat.panel.gameObject.SetActive(false);
                    }

                    stoppedSlidingCount++;
                }

                if (currentCategory == cat) {
                    // Ease-out curve -f(f-2). Halfway through, at f = 0.5, the panel has covered
                    // 0.75 of the distance.
                    cat.panel.anchoredPosition = Vector2.Lerp(new Vector2(0, cat.panel.rect.height), Vector2.zero, -slideFactor * (slideFactor - 2)); // Decelerate faster.
                } else {
                    // Ease-in curve f². At f = 0.5, the panel has moved only 0.25 of the way out.
                    cat.panel.anchoredPosition = Vector2.Lerp(Vector2.zero, new Vector2(0, cat.panel.rect.height), slideFactor * slideFactor); // Accelerate.
                }

                cat.slideTime += Time.deltaTime;
            }

            // Stops Update once every category has settled. If no tab is open by then, it also
            // closes the sponsor wall and hides the main panel.
            enabled = !(stoppedSlidingCount == categories.Length);

            if (!enabled && currentCategory == null) {
                ExitCustomisation();
                mainPanel.enabled = false;
            }
        }

        /// <summary>
        /// Fades the menu in only after first-time setup is complete.
        /// </summary>
        public void FadeUIIn() {
            if (metaGameManager.ProfileManager.FTUECompleted) {
                metaGameManager.ProfileManager.SetChallengeFTUE();
                StartCoroutine(FadeUI(0, 1));
            }
        }

        public void FadeUIOut() {
            if (canvas.alpha > 0) {
                StartCoroutine(FadeUI(1, 0));
            }
        }

        /// <summary>
        /// Waits 0.3 s, then lerps alpha over 0.4 s. It finishes on the exact end value, and the
        /// menu accepts input only if that value is fully visible. Fading out first closes any open
        /// tab.
        /// </summary>
        IEnumerator FadeUI(float start, float end) {
            if (end <= 0f) {
                // If we are fading out then deselect the tab. Otherwise artifacting occurs.
                DeselectTab();
            }
            // Wait for a bit before fading.
            float time = 0;
            while (time < 0.3f) {
                time += Time.deltaTime;
                yield return null;
            }

            time = 0;
            float duration = 0.4f;

            while (time < duration) {
                canvas.alpha = Mathf.Lerp(start, end, time / duration);

                time += Time.deltaTime;
                yield return null;
            }
            canvas.alpha = end;
            canvas.blocksRaycasts = canvas.interactable = end == 1f;
            yield return null;
        }

        /// <summary>
        /// A "random" product hands the choice to the profile. Any other product is selected
        /// through the manager and shown on the sponsor wall at once.
        /// </summary>
        public void ProductSelected(StoreItemData product) {
            var isRandom = product.itemId == "random";
            switch (product.productType) {
                case StoreItemData.ProductType.Strip:
                    if (isRandom) {
                        metaGameManager.ProfileManager.ActivateRandomStrip();
                    } else {
                        metaGameManager.SelectStrip(product, true, true);
                        sponsorWall.ChangeStripTexture(product.texture, product.textColor);
                    }
                    break;
                case StoreItemData.ProductType.Ball:
                    if (isRandom) {
                        metaGameManager.ProfileManager.ActivateRandomBall();
                    } else {
                        metaGameManager.SelectBall(product, true);
                        sponsorWall.ChangeBallTexture(product.texture);
                    }

                    break;
            }
        }

        /// <summary>
        /// Cycles random strip textures on the sponsor wall, slowing over three seconds, then
        /// reveals the strip at unlockedIndex in randomChoices. It then reselects and resorts the
        /// list and scrolls to the new strip. A single choice skips the cycling.
        /// </summary>
        IEnumerator RandomStripUnlock(List<StoreItemData> randomChoices, int unlockedIndex) {
            skip = false;
            if (randomChoices.Count == 1) {
                skip = true;
            }

            FadeCustomisationButtonsOut();

            float time = 0;
            float changeTime = 0;
            while (!skip) {
                if (time > 3.0f) { break; }
                // The gap between texture changes grows from 0.12 s to 0.5 s. At 1.5 s it is 0.12
                // + 0.38 × 0.5 = 0.31 s.
                var speed = Mathf.Lerp(0.12f, 0.5f, time / 3.0f);
                if (changeTime >= speed) {
                    sponsorWall.ChangeStripTexture(randomChoices[UnityEngine.Random.Range(0, randomChoices.Count)].texture, Color.black);
                    DallaVo.HapticFeedback.ImpactVibrate(DallaVo.HapticFeedback.ImpactStyle.Light);
                    sponsorWall.PlayTickSound();
                    // Subtracting the interval, rather than zeroing it, carries leftover time into
                    // the next change.
                    changeTime -= speed;
                }
                time += Time.deltaTime;
                changeTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The pause before the reveal is shortened by the time already gathered toward the
            // next change.
            yield return new WaitForSeconds(0.5f - changeTime);
            sponsorWall.PlayUnlockSound();
            skip = false;
            // Removing the input blocker here ends the window in which a tap can skip the spin.
            inputBlocker.gameObject.SetActive(false);
            sponsorWall.ChangeStripTexture(randomChoices[unlockedIndex].texture, randomChoices[unlockedIndex].textColor);
            metaGameManager.SelectStrip(randomChoices[unlockedIndex], true, true);
            DallaVo.HapticFeedback.ImpactVibrate(DallaVo.HapticFeedback.ImpactStyle.Heavy);

            // Resorting moves the new strip among the unlocked ones. The data source shares this
            // array, so the refresh below shows the new order.
            Array.Sort(strips, StripsCompare);
            var scrollRect = GetCategoryById(CategoryId.Strips).panel.GetComponentInChildren<UnityEngine.UI.LoopScrollRect>();
            // We want our last unlocked item to be selected first, since we increment in random order.
            sponsorWall.UnlockStrip();
            scrollRect.RefreshCells();
            scrollRect.ScrollToCell(GetSelectedStripCellIndex(), 2500);
            FadeCustomisationButtonsIn();
            yield return null;
        }

        /// <summary>
        /// Currency is deducted first, and the unlock happens only if the deduction succeeds. The
        /// profile fills randomChoices and returns the index of the strip it unlocked within that
        /// list.
        /// </summary>
        public void OnUnlock() {
            if (metaGameManager.ProfileManager.DeductCurrency(unlockCurrency, GetStripUnlockPrice())) {
                var randomChoices = new List<StoreItemData>();
                var unlockedIndex = metaGameManager.ProfileManager.UnlockRandomStrip(strips, randomChoices);
                // Blocks other input while the spin plays. Taps on the blocker reach
                // OnTapOnBlocker instead.
                inputBlocker.gameObject.SetActive(true);
                metaGameManager.RefreshUI();
                GetCategoryById(CategoryId.Strips).badge.SetBadgeAlert(true, -1);
                StartCoroutine(RandomStripUnlock(randomChoices, unlockedIndex));
                Firebase.Analytics.FirebaseAnalytics.LogEvent("Kit_Unlock",
                    new Firebase.Analytics.Parameter("Session_Count", metaGameManager.SessionCount),
                    new Firebase.Analytics.Parameter("Player_Level", metaGameManager.ProfileManager.CurrentLevel),
                    new Firebase.Analytics.Parameter("Cohort", metaGameManager.TimeCohort));
            }
        }

        /// <summary>
        /// Both edit buttons share one keyboard. changingName decides whether later results go to
        /// the name or the number.
        /// </summary>
        public void OnChangeName() {
            changingName = true;
            inputBlocker.gameObject.SetActive(true);
            keyboardController.OpenKeyboard(metaGameManager.ProfileManager.PlayerName, TouchScreenKeyboardType.ASCIICapable, 10);
            EnterTextCustomisation();
        }

        public void OnChangeNumber() {
            changingName = false;
            inputBlocker.gameObject.SetActive(true);
            keyboardController.OpenKeyboard(metaGameManager.ProfileManager.PlayerNumber, TouchScreenKeyboardType.NumberPad, 2);
            EnterTextCustomisation();
        }

        /// <summary>
        /// A Done status saves the typed text and logs the edit. Any other status restores the
        /// saved name or number on the sponsor wall, undoing the live preview. Either way, input is
        /// unblocked and the close-up ends.
        /// </summary>
        public void TouchKeyboardDone(KeyboardController.KeyboardResult result) {
            if (result.status == TouchScreenKeyboard.Status.Done) {
                if (changingName) {
                    metaGameManager.ProfileManager.PlayerName = result.text;
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("Edit_Name",
                        new Firebase.Analytics.Parameter("Session_Count", metaGameManager.SessionCount),
                        new Firebase.Analytics.Parameter("Player_Level", metaGameManager.ProfileManager.CurrentLevel),
                        new Firebase.Analytics.Parameter("Cohort", metaGameManager.TimeCohort));
                } else {
                    metaGameManager.ProfileManager.PlayerNumber = result.text;
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("Edit_Number",
                        new Firebase.Analytics.Parameter("Session_Count", metaGameManager.SessionCount),
                        new Firebase.Analytics.Parameter("Player_Level", metaGameManager.ProfileManager.CurrentLevel),
                        new Firebase.Analytics.Parameter("Cohort", metaGameManager.TimeCohort));
                }
                metaGameManager.RefreshPlayerCustomisation();
            } else {
                if (changingName) {
                    sponsorWall.ChangeCharacterName(metaGameManager.ProfileManager.PlayerName);
                } else {
                    sponsorWall.ChangeCharacterNumber(metaGameManager.ProfileManager.PlayerNumber);
                }
            }
            inputBlocker.gameObject.SetActive(false);
            ExitTextCustomisation();
        }

        /// <summary>
        /// Previews each keystroke on the sponsor wall before anything is saved.
        /// </summary>
        public void TouchKeyboardUpdate(string text) {
            if (changingName) {
                sponsorWall.ChangeCharacterName(text);
            } else {
                sponsorWall.ChangeCharacterNumber(text);
            }
            metaGameManager.RefreshPlayerCustomisation();
        }

        public void OnTapOnBlocker() {
            skip = true;
        }

        public bool CanClaimChallengeReward() {
            // Claims are refused for two seconds after a collection. For example, after collecting
            // at 10.0 s, claims succeed again from 12.0 s.
            if (timeLastAcceptedReward + 2f > Time.time) {
                return false;
            }
            return true;
        }

        public void CollectChallengeCoins(int challengeID, CurrencyId currencyId, long amount) {
            timeLastAcceptedReward = Time.time;
            metaGameManager.CollectChallengeCoins(challengeID, currencyId, amount);
        }

        /// <summary>
        /// Always reloads the sponsor wall with the active strip, ball, name and number. The
        /// analytics event fires only when entering from an inactive state.
        /// </summary>
        void EnterCustomisation() {
            sponsorWall.Activate(metaGameManager.ProfileManager.GetActiveStripData(strips, true), metaGameManager.ProfileManager.GetActiveBallData(balls, true), metaGameManager.ProfileManager.PlayerName, metaGameManager.ProfileManager.PlayerNumber);
            mainPanelButton.interactable = true;
            if (!customisationActive) {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("Store_Opened",
                    new Firebase.Analytics.Parameter("Session_Count", metaGameManager.SessionCount),
                    new Firebase.Analytics.Parameter("Player_Level", metaGameManager.ProfileManager.CurrentLevel),
                    new Firebase.Analytics.Parameter("Cohort", metaGameManager.TimeCohort));
            }
            customisationActive = true;
        }

        void ExitCustomisation() {
            sponsorWall.Deactivate();
            mainPanelButton.interactable = true;
            customisationActive = false;
        }

        /// <summary>
        /// Zooms the sponsor wall in and hides the main panel while the player types;
        /// ExitTextCustomisation reverses both.
        /// </summary>
        void EnterTextCustomisation() {
            sponsorWall.CloseUp(true);
            mainPanel.GetComponent<CanvasGroup>().alpha = 0f;
        }

        void ExitTextCustomisation() {
            sponsorWall.CloseUp(false);
            mainPanel.GetComponent<CanvasGroup>().alpha = 1f;
        }

        /// <summary>
        /// Child 1 shows the on state. The choice is saved to PlayerPrefs and applied right away
        /// through the global listener volume.
        /// </summary>
        public void OnSoundButtonPressed(Toggle sound) {
            sound.transform.GetChild(1).gameObject.SetActive(sound.isOn);
            AudioEnabled = sound.isOn;
            AudioListener.volume = sound.isOn ? (1) : (0);
        }

        public void OnHapticButtonPressed(Toggle haptic) {
            haptic.transform.GetChild(1).gameObject.SetActive(haptic.isOn);
            DallaVo.HapticFeedback.SetEnabled(haptic.isOn);
        }

        public void OnGDPRPressed() {
            DalmevanSauce.ShowGDPRSettings(null);
        }

        public void OnTapOutside() {
            DeselectTab();
        }

        /// <summary>
        /// Adapts a catalogue array to the scrolling list. It holds the array by reference and asks
        /// the delegates for each item's unlocked and selected state as cells come into view.
        /// </summary>
        public class ProductsDataSource : UnityEngine.UI.LoopScrollDataSource {
            private StoreController storeController;
            private StoreItemData[] items;
            private ProductStateDelegate IsUnlockedDelegate;
            private ProductStateDelegate IsSelectedDelegate;
            private UnityEngine.UI.ToggleGroup toggleGroup;

            public ProductsDataSource(StoreController storeController, StoreItemData[] items, ProductStateDelegate isUnlockedDelegate, ProductStateDelegate isSelectedDelegate, UnityEngine.UI.ToggleGroup toggleGroup) {
                this.storeController = storeController;
                this.items = items;
                this.IsUnlockedDelegate = isUnlockedDelegate;
                this.IsSelectedDelegate = isSelectedDelegate;
                this.toggleGroup = toggleGroup;
            }

            /// <summary>
            /// Called for each visible cell with its index into items, so the cell always reflects
            /// the profile's current state for that item.
            /// </summary>
            public override void ProvideData(Transform transform, int idx) {
                transform.GetComponent<StoreItemCell>().Setup(storeController, storeController.metaGameManager.LocalisationController, idx, items[idx], IsUnlockedDelegate(items[idx].itemId), IsSelectedDelegate(items[idx].itemId), toggleGroup);
            }

            public override int GetTotalCount() {
                return items.Length;
            }
        }
    }
}

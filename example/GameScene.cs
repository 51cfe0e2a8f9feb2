/*
 * Builds the whole game scene in code at run time: camera, event system, the mini-game objects,
 * the prefabs later looked up by key, and two canvases, one for the MetaGameManager HUD and one
 * for the store. Build is the only entry point. It calls the other builders in a fixed order,
 * because later steps read objects that earlier steps made. Components are wired by passing values
 * under their member names to Set, so each name used here has to match a member of the component
 * that receives it. The small helpers at the end (Button, Item, Sprite, Strings, AdjustInfos) make
 * the repeated widgets and placeholder assets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DallaVo.Ui.UiAdjust;
using DFTools;
using DFTools.Data;
using MetaGame;
using MiniGame;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scene: MetaGameManager with its HUD on the "Game" canvas, the store on the "Store"
/// canvas, the mini-game objects, and the prefabs the code loads from Resources.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Shared by the last store tab colour and by the challenge cells' unavailable-reward text.
    /// </summary>
    static readonly Color Grey = new Color(0.6f, 0.6f, 0.6f, 1f);

    /// <summary>
    /// Order matters: the mini-game is built before the HUD because BuildHud looks up its "Ball"
    /// child, and the store canvas exists before the manager receives it.
    /// </summary>
    public static void Build()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // First, so that its Start adjusts the store's lists before the store hides their panels.
        new GameObject("UiAdjust").AddComponent<UiAdjustSceneController>();
        // The camera sits at (0, 1, -10) and the ball at z = 5, so the ball is in front of the
        // camera.
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<EnableCameraDepthInForward>();
        camera.transform.position = new Vector3(0, 1, -10);
        new GameObject("Facebook").AddComponent<FacebookBehaviour>();
        // The returned EnviromentController goes to the HUD marker and to the level-up controller.
        var environment = BuildMiniGame();
        // Registered under keys before any canvas is built, so later lookups by those keys can
        // find the prefabs.
        BuildPrefabs();

        // Both canvases use a 1080×1920 size placed at (540, 960), which is half of that size, and
        // the scaler's reference resolution matches it.
        var game = SceneBuilder.Add<Canvas>(null, "Game", 540, 960, 1080, 1920).gameObject;
        game.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        var manager = game.AddComponent<MetaGameManager>();
        var store = SceneBuilder.Add<Canvas>(null, "Store", 540, 960, 1080, 1920).gameObject.AddComponent<StoreController>();
        // The HUD and debug panel are built as children of the Game canvas and handed to the
        // manager in one chain. allFeaturesEnabled is set to true here.
        manager.Set("uiConnections", BuildHud(game.transform, environment))
            .Set("storeController", store)
            .Set("debugFeedbackTexts", BuildDebugFeedback(game.transform))
            .Set("allFeaturesEnabled", true);
        // The store is filled after the manager holds a reference to it. It only needs its own
        // canvas object to exist.
        BuildStore(store);

        var sounds = new GameObject("Sounds").AddComponent<SoundController>();
        // Two named clips are made from SceneBuilder.Clip with per-clip volumes. The crowd clip
        // plays quieter, at 0.6.
        sounds.Set("soundClips", new[]
        {
            new SoundClip { name = "kick", File = SceneBuilder.Clip("kick", 0.5f), Volume = 1f },
            new SoundClip { name = "crowd", File = SceneBuilder.Clip("crowd", 3f), Volume = 0.6f },
        });
    }

    /// <summary>
    /// Creates the "MiniGame" object with its controllers and returns its EnviromentController. The
    /// child named "Ball" is required by BuildHud.
    /// </summary>
    static EnviromentController BuildMiniGame()
    {
        var mini = new GameObject("MiniGame");
        // Three placeholder sprites, one per level image.
        var level = new[] { Sprite("level_1"), Sprite("level_2"), Sprite("level_3") };
        // Range(2, 9) yields 2 through 10, so the keys run from loc_level_up_title_2 to
        // loc_level_up_title_10. There is no key for level 1.
        var environment = mini.AddComponent<EnviromentController>().Set("levelSprites", level)
            .Set("levelUpTexts", Enumerable.Range(2, 9).Select(level => "loc_level_up_title_" + level).ToArray());
        mini.AddComponent<LaunchBallController>();
        mini.AddComponent<SetBallTrail>();
        var score = mini.AddComponent<ScoreWorldSpaceController>();
        var line = new GameObject("HighScoreLine");
        line.transform.SetParent(mini.transform, false);
        // The high-score line starts hidden. Its TextMeshPro is still handed to the score
        // controller below.
        line.SetActive(false);
        var end = new GameObject("EndScore");
        end.transform.SetParent(mini.transform, false);
        // One Animator and one TextMeshPro go on the end-score object. The line gets only a
        // TextMeshPro.
        score.Set("previousHighScoreLine", line).Set("endMinigameScore", end)
            .Set("endMiniGameAnimator", end.AddComponent<Animator>())
            .Set("highScoreText", line.AddComponent<TextMeshPro>())
            .Set("endGameScoreText", end.AddComponent<TextMeshPro>());
        // The name "Ball" is what BuildHud's transform.Find("Ball") depends on. Renaming it breaks
        // the HUD marker.
        var ball = new GameObject("Ball");
        ball.transform.SetParent(mini.transform, false);
        ball.transform.position = new Vector3(0, 0, 5);
        return environment;
    }

    /// <summary>
    /// Makes each prefab with Engine.CreatePrefab, wires its component, then registers the object
    /// under the same key it was created with.
    /// </summary>
    static void BuildPrefabs()
    {
        var badge = Engine.CreatePrefab("prefab_badge_notification");
        var badgeText = SceneBuilder.Add<TextMeshProUGUI>(badge.transform, "Count", 0, 0, 40, 40);
        badge.AddComponent<RectTransform>();
        badge.AddComponent<Image>().color = Color.red;
        // The badge's Count text is wired into BadgeNotification before the object is registered.
        Resources.Register("prefab_badge_notification", badge.AddComponent<BadgeNotification>().Set("notificationText", badgeText).gameObject);

        var debug = Engine.CreatePrefab("prefab_challenge_debug");
        debug.AddComponent<RectTransform>();
        // The three debug buttons sit 200 apart at x -300, -100 and 100, and the id text at 300.
        Resources.Register("prefab_challenge_debug", debug.AddComponent<DebugChallenge>()
            .Set("incrementButton", Button(debug.transform, "Increment", -300, 0, "+1"))
            .Set("penultimateButton", Button(debug.transform, "OneShort", -100, 0, "-1"))
            .Set("newChallengeButton", Button(debug.transform, "Next", 100, 0, ">"))
            .Set("challengeIDText", SceneBuilder.Add<TextMeshProUGUI>(debug.transform, "Id", 300, 0, 100, 60)).gameObject);

        var wall = Engine.CreatePrefab("prefab_customisation");
        var player = new GameObject("Player");
        player.transform.SetParent(wall.transform, false);
        // Registered before the Shader.Find("Standard") calls below.
        Shader.Register("Standard");
        // Body and Shorts each get their own Material instance, both named mat_football_player.
        foreach (var part in new[] { "Body", "Shorts" })
        {
            var mesh = new GameObject(part);
            mesh.transform.SetParent(player.transform, false);
            mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "mat_football_player" };
        }
        var ballMesh = new GameObject("Ball");
        ballMesh.transform.SetParent(wall.transform, false);
        var ballRenderer = ballMesh.AddComponent<MeshRenderer>();
        ballRenderer.sharedMaterial = new Material(Shader.Find("Standard")) { name = "mat_ball" };
        var playerName = new GameObject("Name");
        playerName.transform.SetParent(player.transform, false);
        var playerNumber = new GameObject("Number");
        playerNumber.transform.SetParent(player.transform, false);
        // Both Animators go on separate objects: the camera one on the wall root and the player
        // one on "Player". The name and number texts are children of the player, so they move with
        // the character.
        Resources.Register("prefab_customisation", wall.AddComponent<SponsorWall>()
            .Set("cameraAnimator", wall.AddComponent<Animator>())
            .Set("playerAnimator", player.AddComponent<Animator>())
            .Set("ballRenderer", ballRenderer)
            .Set("character", player)
            .Set("characterName", playerName.AddComponent<TextMeshPro>())
            .Set("characterNumber", playerNumber.AddComponent<TextMeshPro>())
            .Set("audioSource", wall.AddComponent<AudioSource>())
            .Set("unlockSound", SceneBuilder.Clip("unlock", 1f))
            .Set("tickSound", SceneBuilder.Clip("tick", 0.1f)).gameObject);

        // The key carries a "Trails/" prefix while the prefab's own name does not. Code that loads
        // these must use the prefixed key, for example Trails/particle_system_perfect_trail_gold.
        foreach (var trail in new[] { "gold", "fire" })
        {
            Resources.Register("Trails/particle_system_perfect_trail_" + trail, Engine.CreatePrefab("particle_system_perfect_trail_" + trail));
        }
    }

    /// <summary>
    /// Fills a UIConnections with HUD widgets laid out on a full-screen "HUD" node. The ball
    /// marker, dialogue, level-up panel and confetti go directly on the Game canvas instead of the
    /// HUD.
    /// </summary>
    static UIConnections BuildHud(Transform game, EnviromentController environment)
    {
        var c = new UIConnections();
        var hud = SceneBuilder.Node(game, "HUD", 0, 0, 1080, 1920).transform;
        var coins = SceneBuilder.Add<TextMeshProUGUI>(hud, "Coins", 0, 850, 400, 80);
        // The coin counter is not stored in UIConnections. It is kept as a local so
        // BuildCollectDialogue can use it as the coin collector's currency label.
        coins.gameObject.AddComponent<CurrencyText>().Set("currencyId", CurrencyId.Coins);
        c.levelText = SceneBuilder.Add<TextMeshProUGUI>(hud, "Level", -450, 850, 100, 80);
        c.levelIcon = SceneBuilder.Add<Image>(hud, "LevelIcon", -350, 850, 80, 80).gameObject.AddComponent<LevelIcon>();
        c.targetDistance = SceneBuilder.Add<TextMeshProUGUI>(hud, "Target", 450, 850, 150, 80);
        SceneBuilder.Add<TextMeshProUGUI>(hud, "TargetLabel", 450, 780, 150, 40).text = "loc_target";
        c.levelBar = SceneBuilder.Add<Slider>(hud, "LevelBar", 0, 750, 800, 30);
        // Both distance markers are children of the level bar, placed 40 above its centre.
        c.currentDistance = Marker(c.levelBar.transform, "Current");
        c.bestDistance = Marker(c.levelBar.transform, "Best");
        c.hitText = SceneBuilder.Add<TextMeshProUGUI>(hud, "HitText", 0, 300, 800, 100);
        // Hidden until the game shows it.
        c.hitText.gameObject.SetActive(false);
        c.tipText = SceneBuilder.Add<TextMeshProUGUI>(hud, "Tip", 0, 0, 800, 100);
        c.upgradeMask = SceneBuilder.Add<Image>(hud, "UpgradeMask", 0, -700, 1080, 300);
        c.arrow = SceneBuilder.Add<RawImage>(hud, "Arrow", 0, -500, 100, 100);

        // The popup's three texts are stacked 60 apart at y = 60, 0 and -60.
        var popup = SceneBuilder.Node(hud, "LevelInfo", -300, 650, 400, 200).AddComponent<LevelInfoPopup>();
        c.levelInfoPopup = popup.Set("levelText", SceneBuilder.Add<TextMeshProUGUI>(popup.transform, "Level", 0, 60, 400, 60))
            .Set("strengthText", SceneBuilder.Add<TextMeshProUGUI>(popup.transform, "Strength", 0, 0, 400, 60))
            .Set("currencyText", SceneBuilder.Add<TextMeshProUGUI>(popup.transform, "Currency", 0, -60, 400, 60));

        // One CanvasGroup and Animator drive both upgrade buttons together. The buttons sit at x
        // -250 and 250.
        var buttons = SceneBuilder.Add<CanvasGroup>(hud, "UpgradeButtons", 0, -750, 1080, 200);
        c.upgradeButtons = buttons;
        c.upgradeButtonsAnimator = buttons.gameObject.AddComponent<Animator>();
        Upgrade(buttons.transform, "Strength", UpgradeId.Strength, -250);
        Upgrade(buttons.transform, "Income", UpgradeId.Income, 250);

        // Each toggle slides its panel by its offset over 0.5 s: the cog by 150 to the left, the
        // purchase panel by 300.
        c.iapCogToggle = Slide(hud, "IapCog", 450, 600, new Vector2(-150, 0));
        c.iapToggle = Slide(hud, "Iap", 450, 450, new Vector2(-300, 0));

        // Follows the mini-game's "Ball" transform. Find returns null if BuildMiniGame has not
        // created that child.
        SceneBuilder.Add<RectTransform>(game, "BallMarker", 0, 0, 60, 60).gameObject.AddComponent<AnchorToWorldTransform>()
            .Set("worldTransform", environment.transform.Find("Ball"));

        c.collectDialogue = BuildCollectDialogue(game, coins);
        c.levelUpController = BuildLevelUp(game, environment);
        c.confetti = SceneBuilder.Node(game, "Confetti", 0, 500, 1080, 600);
        // Confetti starts inactive.
        c.confetti.SetActive(false);
        return c;
    }

    /// <summary>
    /// Creates a DistancePanel child of the bar with its own distance text, and returns it.
    /// </summary>
    static DistancePanel Marker(Transform bar, string name)
    {
        var marker = SceneBuilder.Node(bar, name, 0, 40, 80, 50).AddComponent<DistancePanel>();
        return marker.Set("distanceText", SceneBuilder.Add<TextMeshProUGUI>(marker.transform, "Text", 0, 0, 80, 50));
    }

    /// <summary>
    /// The label key comes from the name: "Income" becomes loc_upgrade_income.
    /// </summary>
    static void Upgrade(Transform parent, string name, UpgradeId id, float x)
    {
        var upgrade = SceneBuilder.Node(parent, name, x, 0, 400, 180).AddComponent<UpgradeButton>();
        var button = Button(upgrade.transform, "Button", 0, 0, "loc_upgrade_" + name.ToLower());
        upgrade.Set("upgradeId", id).Set("button", button)
            .Set("costText", SceneBuilder.Add<TextMeshProUGUI>(upgrade.transform, "Cost", 0, -60, 300, 50))
            .Set("levelText", SceneBuilder.Add<TextMeshProUGUI>(upgrade.transform, "Level", 0, 60, 300, 50));
    }

    /// <summary>
    /// The toggle's root covers the whole screen. Only the 150×150 "Panel" inside it sits at (x,
    /// y), and that panel is the transform that moves.
    /// </summary>
    static UiPositionToggle Slide(Transform parent, string name, float x, float y, Vector2 offset)
    {
        var toggle = SceneBuilder.Node(parent, name, 0, 0, 1080, 1920).AddComponent<UiPositionToggle>();
        var element = SceneBuilder.Add<Image>(toggle.transform, "Panel", x, y, 150, 150);
        return toggle.Set("elementTransform", element.transform).Set("offset", offset).Set("duration", 0.5f);
    }

    static CollectDialogue BuildCollectDialogue(Transform game, TextMeshProUGUI coins)
    {
        // The dialogue root is a full-screen node. The visible panel and the coin collector are
        // separate children, both inactive at first.
        var dialogue = SceneBuilder.Node(game, "Collect", 0, 0, 1080, 1920).AddComponent<CollectDialogue>();
        var panel = SceneBuilder.Add<Image>(dialogue.transform, "Panel", 0, 0, 900, 900).gameObject;
        panel.SetActive(false);
        var collector = SceneBuilder.Node(dialogue.transform, "CoinCollector", 0, 190, 400, 400).AddComponent<CoinCollector>();
        var animator = collector.gameObject.AddComponent<Animator>();
        // Each state gets a length and one timed event. The full "Play" runs 2 s with OnCoinsReady
        // at 0.5 s, and both quick variants run 1 s with OnQuickCoinsReady at 0.3 s.
        animator.AddState("Play", 2f, (0.5f, "OnCoinsReady"));
        animator.AddState("Play_Collectable", 1f, (0.3f, "OnQuickCoinsReady"));
        animator.AddState("Play_Challenge", 1f, (0.3f, "OnQuickCoinsReady"));
        // Five coins at x = i*40 - 80, so -80, -40, 0, 40 and 80, centred on the collector.
        for (int i = 0; i < 5; i++)
        {
            var coin = SceneBuilder.Node(collector.transform, "Coin" + i, i * 40 - 80, 0, 60, 60);
            SceneBuilder.Add<Image>(coin.transform, "Icon", 0, 0, 60, 60).color = Color.yellow;
        }
        // The member name "audioCLips" is passed exactly as written, so it must match the
        // CoinCollector member.
        collector.Set("currencyLabel", coins).Set("audioSource", collector.gameObject.AddComponent<AudioSource>())
            .Set("cashSound", SceneBuilder.Clip("cash", 1f)).Set("audioCLips", new[] { SceneBuilder.Clip("coin_1", 0.2f), SceneBuilder.Clip("coin_2", 0.2f) });
        collector.gameObject.SetActive(false);
        return dialogue.Set("panel", panel)
            .Set("titleText", SceneBuilder.Add<TextMeshProUGUI>(panel.transform, "Title", 0, 350, 800, 80))
            .Set("descriptionText", SceneBuilder.Add<TextMeshProUGUI>(panel.transform, "Description", 0, 200, 800, 160))
            .Set("amountText", SceneBuilder.Add<TextMeshProUGUI>(panel.transform, "Amount", 0, 50, 800, 80))
            .Set("collectButton", Button(panel.transform, "Collect", -200, -300, "loc_collect"))
            .Set("collectDoubleButton", Button(panel.transform, "CollectDouble", 200, -300, "loc_collect_double"))
            .Set("coinCollector", collector);
    }

    /// <summary>
    /// Builds the full-screen level-up panel, which fades with a CanvasGroup, has a sound and a
    /// Close button, and shows four texts.
    /// </summary>
    static PlayerLevelUpController BuildLevelUp(Transform game, EnviromentController environment)
    {
        var levelUp = SceneBuilder.Node(game, "LevelUp", 0, 0, 1080, 1920).AddComponent<PlayerLevelUpController>();
        var group = levelUp.gameObject.AddComponent<CanvasGroup>();
        var anim = levelUp.gameObject.AddComponent<Animation>();
        // Both clips drive the group's alpha from the clip's t. Show sets it to t and hide to 1 -
        // t, so at t = 0.25 show gives 0.25 and hide gives 0.75.
        anim.AddClip("animation_player_level_up_show", 0.5f, t => group.alpha = t);
        anim.AddClip("animation_player_level_up_hide", 0.5f, t => group.alpha = 1 - t);
        var sound = levelUp.gameObject.AddComponent<AudioSource>();
        // The sound is kept from playing when the object wakes; the controller decides when it
        // plays.
        sound.playOnAwake = false;
        sound.clip = SceneBuilder.Clip("level_up", 2f);
        // Close calls the controller's HideUIPanel, the same controller that runs the hide clip.
        Button(levelUp.transform, "Close", 0, -600, "loc_continue").onClick.AddPersistentListener(levelUp, "HideUIPanel");
        return levelUp.Set("anim", anim)
            .Set("titleText", SceneBuilder.Add<TextMeshProUGUI>(levelUp.transform, "Title", 0, 500, 900, 100))
            .Set("levelText", SceneBuilder.Add<TextMeshProUGUI>(levelUp.transform, "Level", 0, 300, 300, 150))
            .Set("strengthText", SceneBuilder.Add<TextMeshProUGUI>(levelUp.transform, "Strength", 0, 100, 800, 80))
            .Set("currencyText", SceneBuilder.Add<TextMeshProUGUI>(levelUp.transform, "Currency", 0, 0, 800, 80))
            .Set("enviromentController", environment)
            .Set("delayNumbersIncrement", 0.5f).Set("incrementTime", 1f).Set("canvasGroup", group);
    }

    /// <summary>
    /// The debug panel gets two string lists and four buttons; the button and text member names
    /// start with capitals, exactly as passed.
    /// </summary>
    static DebugFeedbackTexts BuildDebugFeedback(Transform game)
    {
        var panel = SceneBuilder.Node(game, "DebugFeedback", 0, -300, 1000, 300).AddComponent<DebugFeedbackTexts>();
        // Assigned directly rather than through Set. The perfect list holds two keys and the good
        // list holds one.
        panel.stringLists = new[]
        {
            Strings("PerfectStringsList", "loc_feedback_perfect", "loc_feedback_amazing"),
            Strings("GoodStringsList", "loc_feedback_good"),
        };
        return panel.Set("HideButton", Button(panel.transform, "Hide", 400, 100, "x"))
            .Set("PlayFeedbackButton", Button(panel.transform, "Play", 200, -100, "Play"))
            .Set("GetNextTypeButton", Button(panel.transform, "NextType", -200, -100, "Type"))
            .Set("GetNextIntButton", Button(panel.transform, "NextString", 0, -100, "String"))
            .Set("showText", SceneBuilder.Add<TextMeshProUGUI>(panel.transform, "Show", 0, 50, 600, 60))
            .Set("typeText", SceneBuilder.Add<TextMeshProUGUI>(panel.transform, "Type", -300, 50, 200, 60))
            .Set("intText", SceneBuilder.Add<TextMeshProUGUI>(panel.transform, "Index", 300, 50, 100, 60));
    }

    /// <summary>
    /// Builds the store's main panel, a tab bar with one toggle and one panel per CategoryId, an
    /// input blocker, and then the content of each category panel.
    /// </summary>
    static void BuildStore(StoreController store)
    {
        var root = store.transform;
        store.Set("canvas", store.gameObject.AddComponent<CanvasGroup>());
        var mainPanel = SceneBuilder.Add<Image>(root, "MainPanel", 0, 0, 1080, 1920);
        mainPanel.gameObject.AddComponent<CanvasGroup>();
        // The main panel's own Button reports taps that land on it, away from the tabs and panels
        // above it, to OnTapOutside.
        var tapOutside = mainPanel.gameObject.AddComponent<Button>();
        tapOutside.onClick.AddPersistentListener(store, "OnTapOutside");
        store.Set("mainPanel", mainPanel).Set("mainPanelButton", tapOutside);

        var bar = SceneBuilder.Add<Image>(root, "TabsBar", 0, -860, 1080, 200);
        store.Set("tabsBar", bar).Set("tabsBarColor", Color.white);
        var tabs = SceneBuilder.Node(bar.transform, "Tabs", 0, 0, 1080, 200);
        var layout = tabs.AddComponent<HorizontalLayoutGroup>();
        layout.spacing = 10;
        var tabsAdjust = tabs.AddComponent<UiAdjustLayoutHorizontalGroup>();
        // One adjust entry for IPhoneX displays, made by AdjustInfos.
        tabsAdjust.Set("adjustInfos", AdjustInfos(tabsAdjust, UiAdjustDisplayType.IPhoneX, new HorizontalLayoutInfo(20, 20, 0, 60, 10)));
        var group = tabs.AddComponent<ToggleGroup>();
        // allowSwitchOff lets every tab be off at once, so no tab has to be selected at start.
        group.allowSwitchOff = true;

        var panels = SceneBuilder.Node(root, "Panels", 0, 100, 1080, 1500).transform;
        // Tabs follow the enum's declared order. colors has four entries, so CategoryId can have
        // at most four values or colors[i] throws.
        var ids = (StoreController.CategoryId[])Enum.GetValues(typeof(StoreController.CategoryId));
        var colors = new[] { new Color(0.9f, 0.3f, 0.2f), new Color(0.2f, 0.5f, 0.9f), new Color(0.2f, 0.8f, 0.3f), Grey };
        // Category is a non-public type nested in StoreController, so it and the array of it are
        // created through reflection. The lookup returns null if the name changes.
        var categoryType = typeof(StoreController).GetNestedType("Category", System.Reflection.BindingFlags.NonPublic);
        var categories = Array.CreateInstance(categoryType, ids.Length);
        var panelObjects = new Dictionary<StoreController.CategoryId, RectTransform>();
        for (int i = 0; i < ids.Length; i++)
        {
            // Tab x = -400 + i*260, giving -400, -140, 120 and 380 for four tabs.
            var tab = SceneBuilder.Add<Image>(tabs.transform, ids[i] + "Tab", -400 + i * 260, 0, 240, 180).gameObject.AddComponent<Toggle>();
            SceneBuilder.Add<TextMeshProUGUI>(tab.transform, "Label", 0, -60, 240, 50).text = "loc_tab_" + ids[i].ToString().ToLower();
            tab.group = group;
            // Each tab passes itself to OnTabSelected whenever its value changes.
            tab.onValueChanged.AddPersistentListener(store, "OnTabSelected", tab);
            if (ids[i] == StoreController.CategoryId.Challenges)
            {
                SceneBuilder.Add<Image>(tabs.transform, "ChallengesIndicator", -400, 80, 40, 40);
            }
            var panel = SceneBuilder.Add<RectTransform>(panels, ids[i] + "Panel", 0, 0, 1080, 1500);
            // Each panel is stored by id so the category builders below can find it.
            panelObjects[ids[i]] = panel;
            var category = Activator.CreateInstance(categoryType);
            category.Set("id", ids[i]).Set("tab", tab).Set("panel", panel).Set("color", colors[i]);
            categories.SetValue(category, i);
        }
        store.Set("categories", categories);

        var inputBlocker = SceneBuilder.Add<Canvas>(root, "InputBlocker", 0, 0, 1080, 1920);
        SceneBuilder.Add<Image>(inputBlocker.transform, "Blocker", 0, 0, 1080, 1920).gameObject.AddComponent<Button>().onClick.AddPersistentListener(store, "OnTapOnBlocker");
        // The blocker canvas starts inactive. Its full-screen button sends taps to OnTapOnBlocker.
        inputBlocker.gameObject.SetActive(false);
        store.Set("inputBlocker", inputBlocker).Set("settingsCamera", new GameObject("SettingsCamera").AddComponent<Cinemachine.CinemachineVirtualCamera>());

        // The indexer throws if Strips, Balls, Challenges or Settings is missing from CategoryId.
        BuildCatalogue(store, panelObjects[StoreController.CategoryId.Strips], panelObjects[StoreController.CategoryId.Balls]);
        BuildChallenges(store, panelObjects[StoreController.CategoryId.Challenges]);
        BuildSettings(store, panelObjects[StoreController.CategoryId.Settings]);
    }

    /// <summary>
    /// Builds one cell prefab for the store and fills both the strips and balls lists with it, plus
    /// the strip panel's buttons.
    /// </summary>
    static void BuildCatalogue(StoreController store, RectTransform stripsPanel, RectTransform ballsPanel)
    {
        var cell = Engine.CreatePrefab("StoreItemCell");
        cell.AddComponent<RectTransform>();
        var cellScript = cell.AddComponent<StoreItemCell>();
        // The Image and the Button both sit on the cell root, so clicks anywhere on the cell reach
        // OnClick.
        var button = cell.AddComponent<Image>().gameObject.AddComponent<Button>();
        button.onClick.AddPersistentListener(cellScript, "OnClick");
        var toggle = SceneBuilder.Add<Image>(cell.transform, "Preview", 0, 0, 200, 200).gameObject.AddComponent<Toggle>();
        cellScript.Set("button", button)
            .Set("rim", SceneBuilder.Add<Image>(cell.transform, "Rim", 0, 0, 220, 220).gameObject.AddComponent<Selectable>())
            .Set("toggle", toggle)
            .Set("locked", SceneBuilder.Add<Image>(cell.transform, "Locked", 0, 0, 80, 80))
            .Set("name", SceneBuilder.Add<TextMeshProUGUI>(cell.transform, "Name", 0, -120, 220, 40));
        store.Set("productCellPrefab", cellScript);

        // Each list starts with a random entry and a default entry, then adds the named items.
        var strips = new List<StoreItemData> { Item("loc_strip_random", "random", StoreItemData.ProductType.Strip), Item("loc_strip_default", "default", StoreItemData.ProductType.Strip) };
        foreach (var name in new[] { "red", "blue", "stripes", "gold" })
        {
            strips.Add(Item("loc_strip_" + name, "strip_" + name, StoreItemData.ProductType.Strip));
        }
        var balls = new List<StoreItemData> { Item("loc_ball_random", "random", StoreItemData.ProductType.Ball), Item("loc_ball_default", "default", StoreItemData.ProductType.Ball) };
        for (int i = 1; i <= 4; i++)
        {
            balls.Add(Item("loc_ball_" + i, "ball_" + i, StoreItemData.ProductType.Ball));
        }
        // Listed as an author would add them, not in the store's order.
        strips.Reverse();
        // After reversing, strips run gold, stripes, blue, red, default, random, and balls run
        // ball_4 down to ball_1, then default, random.
        balls.Reverse();
        store.Set("strips", strips.ToArray()).Set("balls", balls.ToArray());

        // Both lists share the same cell prefab.
        List(stripsPanel, cell);
        List(ballsPanel, cell);
        // Children end up as Glow, Coin, Label. Label is added first, Glow is moved to the front,
        // and Coin is appended and then moved to index 1. Later siblings draw on top, so the label
        // is drawn last.
        var unlock = Button(stripsPanel, "Unlock", -300, -650, string.Empty);
        SceneBuilder.Add<Image>(unlock.transform, "Glow", 0, 0, 260, 100).transform.SetAsFirstSibling();
        SceneBuilder.Add<Image>(unlock.transform, "Coin", -80, 0, 50, 50).gameObject.AddComponent<Selectable>().transform.SetSiblingIndex(1);
        unlock.onClick.AddPersistentListener(store, "OnUnlock");
        var changeName = Button(stripsPanel, "ChangeName", 0, -650, "loc_change_name");
        changeName.onClick.AddPersistentListener(store, "OnChangeName");
        var number = Button(stripsPanel, "ChangeNumber", 300, -650, "loc_change_number");
        number.onClick.AddPersistentListener(store, "OnChangeNumber");
        store.Set("unlockButton", unlock).Set("changeNameButton", changeName).Set("changeNumberButton", number)
            .Set("customisationButtonsAnimator", stripsPanel.gameObject.AddComponent<Animator>());
    }

    /// <summary>
    /// Turns a panel into a LoopScrollRect whose content is a toggle-grouped grid. The UiAdjust
    /// entry is for Tablet.
    /// </summary>
    static void List(RectTransform panel, GameObject cell)
    {
        var scroll = panel.gameObject.AddComponent<LoopScrollRect>();
        var content = SceneBuilder.Add<RectTransform>(panel, "Content", 0, 0, 1000, 1200);
        content.gameObject.AddComponent<ToggleGroup>();
        var grid = content.gameObject.AddComponent<GridLayoutGroup>();
        grid.padding = new RectOffset(20, 20, 20, 20);
        grid.spacing = new Vector2(20, 20);
        var adjust = content.gameObject.AddComponent<UiAdjustLayoutGroup>();
        adjust.Set("adjustInfos", AdjustInfos(adjust, UiAdjustDisplayType.Tablet, new LayoutGridInfo(80, 80, 20, 20, new Vector2(180, 180), new Vector2(30, 30))));
        scroll.content = content;
        scroll.cellPrefab = cell;
    }

    static void BuildChallenges(StoreController store, RectTransform panel)
    {
        // Three cells at y = 450 - i*300, so 450, 150 and -150, each 280 tall.
        for (int i = 0; i < 3; i++)
        {
            var cell = SceneBuilder.Node(panel, "Challenge" + i, 0, 450 - i * 300, 1000, 280).AddComponent<ChallengeCell>();
            var animator = cell.gameObject.AddComponent<Animator>();
            // All three states last 0.5 s and call RefreshUI halfway, at 0.25 s.
            animator.AddState("New", 0.5f, (0.25f, "RefreshUI"));
            animator.AddState("Reset", 0.5f, (0.25f, "RefreshUI"));
            animator.AddState("Claimed", 0.5f, (0.25f, "RefreshUI"));
            var reward = SceneBuilder.Node(cell.transform, "Reward", 350, 0, 250, 250);
            var progress = SceneBuilder.Node(cell.transform, "Progress", -100, -60, 600, 80);
            var cooldown = SceneBuilder.Node(cell.transform, "CoolDown", 0, 0, 1000, 280);
            var slider = SceneBuilder.Add<Slider>(progress.transform, "Bar", 0, 0, 600, 40);
            var claim = Button(reward.transform, "Claim", 0, -80, "loc_claim");
            var reset = Button(cell.transform, "Reset", -450, 100, "loc_reset");
            cell.Set("descriptionText", SceneBuilder.Add<TextMeshProUGUI>(cell.transform, "Description", -100, 60, 600, 80))
                .Set("rewardTitleText", SceneBuilder.Add<TextMeshProUGUI>(reward.transform, "Title", 0, 80, 250, 50))
                .Set("claimRewardText", claim.GetComponentInChildren<TextMeshProUGUI>(true))
                .Set("newChallengeText", SceneBuilder.Add<TextMeshProUGUI>(cooldown.transform, "Title", 0, 40, 800, 60))
                .Set("progress", SceneBuilder.Add<TextMeshProUGUI>(progress.transform, "Count", 0, 0, 200, 40))
                .Set("rewardAmount", SceneBuilder.Add<TextMeshProUGUI>(reward.transform, "Amount", 0, 0, 250, 60))
                .Set("newChallengeTimer", SceneBuilder.Add<TextMeshProUGUI>(cooldown.transform, "Timer", 0, -40, 400, 60))
                .Set("progressFillBar", SceneBuilder.Add<Image>(slider.transform, "Fill", 0, 0, 600, 40))
                .Set("progressSlider", slider)
                .Set("progressBarIncompleteColour", Color.yellow).Set("progressBarCompleteColour", Color.green)
                .Set("rewardAvailableTextColour", Color.green).Set("rewardUnavailableTextColour", Grey)
                .Set("claimButton", claim).Set("resetButton", reset)
                .Set("rewardSection", reward).Set("coolDownSection", cooldown).Set("progressSection", progress);
        }

        // The toaster is placed on the store root, not in the challenges panel, so it stays
        // visible while that panel is inactive.
        var toaster = SceneBuilder.Node(store.transform, "Toaster", 0, 800, 1000, 200).AddComponent<ChallengeToaster>();
        var toasterAnimator = toaster.gameObject.AddComponent<Animator>();
        toasterAnimator.AddState("show", 0.5f);
        toasterAnimator.AddState("hide", 0.5f);
        Button(toaster.transform, "Close", 450, 50, "x").onClick.AddPersistentListener(toaster, "ButtonHideToaster");
        toaster.Set("descriptionText", SceneBuilder.Add<TextMeshProUGUI>(toaster.transform, "Description", -100, 30, 700, 80))
            .Set("completeText", SceneBuilder.Add<TextMeshProUGUI>(toaster.transform, "Complete", -100, -40, 700, 60))
            .Set("showChallengesButton", Button(toaster.transform, "Show", 350, -40, "loc_show"))
            .Set("toasterAnimator", toasterAnimator);
        // The timer is stored twice, once in the public challengeTimer and once as the toaster
        // owner's reference through Set.
        var timer = store.gameObject.AddComponent<ChallengesTimer>();
        timer.Set("toaster", toaster).Set("challengesPanel", panel.gameObject);
        store.challengeTimer = timer;
        store.Set("challengeToaster", toaster);
    }

    /// <summary>
    /// Sound and haptics switches each pass themselves to their handler. The GDPR button starts
    /// hidden.
    /// </summary>
    static void BuildSettings(StoreController store, RectTransform panel)
    {
        var audio = Switch(panel, "Sound", 300);
        audio.onValueChanged.AddPersistentListener(store, "OnSoundButtonPressed", audio);
        var haptic = Switch(panel, "Haptics", 150);
        haptic.onValueChanged.AddPersistentListener(store, "OnHapticButtonPressed", haptic);
        var gdpr = Button(panel, "Gdpr", 0, 0, "loc_gdpr");
        gdpr.onClick.AddPersistentListener(store, "OnGDPRPressed");
        gdpr.gameObject.SetActive(false);
        store.Set("audioToggle", audio).Set("hapticToggle", haptic).Set("gdprButton", gdpr)
            .Set("noAdsButton", Button(panel, "NoAds", 0, -150, "loc_no_ads"))
            .Set("leaderboardButton", Button(panel, "Leaderboard", 0, -300, "loc_leaderboard"));
    }

    /// <summary>
    /// Starts on. "On" is added after "Off", so it draws above it.
    /// </summary>
    static Toggle Switch(Transform parent, string name, float y)
    {
        var toggle = SceneBuilder.Add<Image>(parent, name, 0, y, 300, 100).gameObject.AddComponent<Toggle>();
        toggle.isOn = true;
        SceneBuilder.Add<Image>(toggle.transform, "Off", 0, 0, 100, 100);
        SceneBuilder.Add<Image>(toggle.transform, "On", 0, 0, 100, 100);
        SceneBuilder.Add<TextMeshProUGUI>(toggle.transform, "Label", -250, 0, 200, 100).text = "loc_setting_" + name.ToLower();
        return toggle;
    }

    static Button Button(Transform parent, string name, float x, float y, string label)
    {
        // The type name is qualified because this method is itself called Button.
        var button = SceneBuilder.Add<Image>(parent, name, x, y, 240, 80).gameObject.AddComponent<UnityEngine.UI.Button>();
        SceneBuilder.Add<TextMeshProUGUI>(button.transform, "Label", 0, 0, 240, 80).text = label;
        return button;
    }

    /// <summary>
    /// Every item gets a 4×4 texture named after its id and a sprite named id + "_preview". Only
    /// strip_gold gets black text; every other item gets white.
    /// </summary>
    static StoreItemData Item(string name, string id, StoreItemData.ProductType type)
    {
        var item = ScriptableObject.CreateInstance<StoreItemData>();
        item.name = name;
        item.itemId = id;
        item.productType = type;
        item.preview = Sprite(id + "_preview");
        item.texture = new Texture2D(4, 4) { name = id };
        item.textColor = id == "strip_gold" ? Color.black : Color.white;
        return item;
    }

    static StringsList Strings(string name, params string[] keys)
    {
        var list = ScriptableObject.CreateInstance<StringsList>();
        list.name = name;
        return list.Set("strings", keys);
    }

    static Sprite Sprite(string name)
    {
        // A blank 4×4 texture with its pivot at the bottom-left corner.
        var sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>The serialized adjust list of a UiAdjust component: one entry for a display type in portrait.</summary>
    static Array AdjustInfos<T>(UiAdjustGeneric<T> component, UiAdjustDisplayType type, T value)
    {
        // Reads the private instance field adjustInfos on the component's runtime type. Its array
        // element type is the entry type to create.
        var field = component.GetType().GetField("adjustInfos", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // The true flag allows a non-public constructor.
        var info = Activator.CreateInstance(field.FieldType.GetElementType(), true);
        info.Set("displayType", type).Set("screenOrientation", ScreenOrientation.Portrait).Set("value", value);
        var array = Array.CreateInstance(field.FieldType.GetElementType(), 1);
        array.SetValue(info, 0);
        return array;
    }
}

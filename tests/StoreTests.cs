/*
 * Drives the store UI of the "game" scene through the Scene base class: each test loads the scene,
 * edits the profile directly, sends input and time through Host commands ("click", "run", "send",
 * "type", "done", "cancel"), then asserts on scene objects and profile state. The helpers build
 * hierarchy paths from the Tabs, Strips and Wall prefixes. Tab clicks only work after Open,
 * because the store takes input once the first-time flow is complete and the fade has run. Each
 * "run N" advances the scene by N seconds so animations settle before assertions read positions,
 * colours or alpha.
 */
using System;
using System.Linq;
using MetaGame;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : Scene
{
    const string Tabs = "Store/TabsBar/Tabs/", Strips = "Store/Panels/StripsPanel/", Wall = "prefab_customisation(Clone)/";

    /// <summary>
    /// Load must come first because Profile is read from the freshly loaded Game object; the
    /// default of zero coins leaves the balance unchanged.
    /// </summary>
    void Open(long coins = 0)
    {
        Load("game");
        Profile.AddCurrency(CurrencyId.Coins, coins);
        OpenStore();
    }

    /// <summary>
    /// An empty result means the click was accepted; the one-second run lets the panel slide finish
    /// before callers inspect it.
    /// </summary>
    void Tab(string tab)
    {
        Assert.Equal("", Run("click " + Tabs + tab + "Tab"));
        Run("run 1");
    }

    /// <summary>
    /// Returns the badge's number text, or "off" when the badge object is inactive, so tests
    /// compare "1", "2" and "off" the same way.
    /// </summary>
    string Badge(string tab)
    {
        var badge = Host.Find(Tabs + tab + "Tab/prefab_badge_notification(Clone)");
        return badge.activeSelf ? badge.GetComponentInChildren<TextMeshProUGUI>().text : "off";
    }

    /// <summary>
    /// Lists the panel's cells in hierarchy order by preview sprite name with "_preview" removed,
    /// for example "strip_red_preview" becomes "strip_red", so order checks cover display order.
    /// </summary>
    string Cells(string tab) => string.Join(",", Host.Find("Store/Panels/" + tab + "Panel/Content").transform.Cast<Transform>()
        .Select(c => c.Find("Preview").GetComponent<Image>().sprite.name.Replace("_preview", "")));

    /// <summary>
    /// The bracketed index is zero-based in these tests: index 0 is the "random" cell.
    /// </summary>
    static string Cell(string tab, int i) => "Store/Panels/" + tab + "Panel/Content/StoreItemCell(Clone)[" + i + "]";

    /// <summary>
    /// Reads the texture on the customisation model, showing that a selection reached the 3D
    /// preview and not just the profile.
    /// </summary>
    static string WallTexture(string part) => Find<MeshRenderer>(Wall + part).material.mainTexture.name;

    [Fact]
    public void TabsSlideColourDismissAlertsAndCloseOutside()
    {
        // Before the first-time flow is completed, the faded-in store refuses tab clicks.
        Load("game");
        Run("send Store StoreController.FadeUIIn");
        Run("run 1");
        Assert.StartsWith("refused", Run("click " + Tabs + "StripsTab"));
        Profile.FTUECompleted = true;
        Run("send Store StoreController.FadeUIIn");
        Run("run 1");
        Assert.Equal(1f, Find<CanvasGroup>("Store").alpha);
        // Reporting 500 distance gives one Balls alert, and setting the timer field gives two
        // Challenges alerts; 0.1 seconds is enough for the badges to refresh.
        Run("send Game MetaGameManager.ReportDistance 500");
        Find<StoreController>("Store").challengeTimer.newChallengeAlerts = 2;
        Run("run 0.1");
        Assert.Equal("1", Badge("Balls"));
        Assert.Equal("2", Badge("Challenges"));

        Tab("Strips");
        // At 0.2 seconds both panels are mid-slide (y between 1 and 1499); after the full second
        // the old panel is hidden and the new one sits at zero.
        Assert.Equal("", Run("click " + Tabs + "BallsTab"));
        Run("run 0.2");
        var strips = Find<RectTransform>("Store/Panels/StripsPanel");
        var balls = Find<RectTransform>("Store/Panels/BallsPanel");
        Assert.InRange(strips.anchoredPosition.y, 1, 1499);
        Assert.InRange(balls.anchoredPosition.y, 1, 1499);
        Run("run 1");
        Assert.False(strips.gameObject.activeSelf);
        Assert.Equal(Vector2.zero, balls.anchoredPosition);
        Assert.Equal(new Color(0.2f, 0.8f, 0.3f), Find<Image>("Store/TabsBar").color);
        Assert.Equal(Color.white, Find<Image>(Tabs + "BallsTab").color);
        Assert.Equal(new Color(0.6f, 0.6f, 0.6f), Find<Image>(Tabs + "StripsTab").color);
        // Opening a tab clears its badge.
        Assert.Equal("off", Badge("Balls"));
        Tab("Challenges");
        Assert.Equal("off", Badge("Challenges"));

        // A click on MainPanel, outside the tabs, closes the open tab and resets the bar and tab
        // colours to white.
        Run("click Store/MainPanel");
        Run("run 1");
        Assert.False(Find<Toggle>(Tabs + "ChallengesTab").isOn);
        Assert.False(Host.Find("Store/Panels/ChallengesPanel").activeSelf);
        Assert.Equal(Color.white, Find<Image>("Store/TabsBar").color);
        Assert.Equal(Color.white, Find<Image>(Tabs + "StripsTab").color);

        // Fading the store out also turns off the open tab, and clicks are refused again.
        Tab("Strips");
        Run("send Store StoreController.FadeUIOut");
        Run("run 1");
        Assert.False(Find<Toggle>(Tabs + "StripsTab").isOn);
        Assert.Equal(0f, Find<CanvasGroup>("Store").alpha);
        Assert.StartsWith("refused", Run("click " + Tabs + "StripsTab"));
    }

    [Fact]
    public void ListsAreSortedShowLockedAndClicksSelect()
    {
        Load("game");
        // Selecting red, then blue, then default leaves default selected, with red and blue
        // already chosen.
        foreach (var id in new[] { "strip_red", "strip_blue", "default" })
        {
            Profile.SelectStrip(id, false);
        }
        Profile.SelectBall("ball_2", false);
        Profile.SelectBall("default", false);
        Open();
        Tab("Strips");
        Assert.Equal(6, Cells("Strips").Split(',').Length);
        // Six cells in all: "random" first, then this order; index 2 (default) is the selected
        // toggle.
        Assert.StartsWith("random,strip_blue,default,strip_red,", Cells("Strips"));
        Assert.True(Find<Toggle>(Cell("Strips", 2) + "/Preview").isOn);
        Assert.Equal("", Find<TextMeshProUGUI>(Cell("Strips", 0) + "/Name").text);
        Assert.Equal("Level 3", Find<TextMeshProUGUI>(Cell("Strips", 3) + "/Name").text);
        // Index 4 is locked, so its click is refused, while index 3 (strip_red) selects and
        // repaints the body.
        Assert.StartsWith("refused", Run("click " + Cell("Strips", 4)));
        Assert.Equal("", Run("click " + Cell("Strips", 3)));
        Assert.True(Profile.GetIsStripSelected("strip_red"));
        Assert.Equal("strip_red", WallTexture("Player/Body"));
        Assert.False(Find<Toggle>(Cell("Strips", 2) + "/Preview").isOn);
        Run("click " + Cell("Strips", 0));
        Assert.True(Profile.GetIsStripSelected("random"));

        Tab("Balls");
        // Index 2 (ball_1) was never selected and is refused; index 3 (ball_2) was, so it can be
        // picked again.
        Assert.Equal("random,default,ball_1,ball_2,ball_3,ball_4", Cells("Balls"));
        Assert.StartsWith("refused", Run("click " + Cell("Balls", 2)));
        Assert.Equal("", Run("click " + Cell("Balls", 3)));
        Assert.True(Profile.GetIsBallSelected("ball_2"));
        Assert.Equal("ball_2", WallTexture("Ball"));
        Run("click " + Cell("Balls", 0));
        Assert.True(Profile.GetIsBallSelected("random"));
    }

    [Fact]
    public void UnlockPaysEscalatingPriceAndRouletteSelectsNewStrip()
    {
        // With 1000 coins the first unlock costs 500, leaving 500; the price then rises to 600, so
        // the next unlock is refused.
        Open(1000);
        Run("send Store StoreController.TestShirtBadgeStatus");
        Assert.Equal("1", Badge("Strips"));
        Tab("Strips");
        Assert.Equal("Unlock $500", Find<TextMeshProUGUI>(Strips + "Unlock/Label").text);
        Assert.Equal("", Run("click " + Strips + "Unlock"));
        Assert.Equal(500, Profile.GetCurrency(CurrencyId.Coins));
        Assert.Equal("off", Badge("Strips"));
        // While the roulette runs, the input blocker is up; clicking it is accepted, and 0.6
        // seconds later it is gone.
        Run("run 0.3");
        Assert.True(Host.Find("Store/InputBlocker").activeSelf);
        Assert.Equal("", Run("click Store/InputBlocker/Blocker"));
        Run("run 0.6");
        Assert.False(Host.Find("Store/InputBlocker").activeSelf);
        // Single asserts that exactly one of the four strips was won; that strip is then selected.
        var won = new[] { "strip_red", "strip_blue", "strip_stripes", "strip_gold" }.Single(Profile.GetIsStripUnlocked);
        Assert.True(Profile.GetIsStripSelected(won));
        Assert.Equal(won, WallTexture("Player/Body"));
        Assert.Equal("Unlock $600", Find<TextMeshProUGUI>(Strips + "Unlock/Label").text);
        Assert.StartsWith("refused", Run("click " + Strips + "Unlock"));
        // Adding 100 makes 600; switching tabs away and back before clicking, after which the
        // unlock spends the balance to 0.
        Profile.AddCurrency(CurrencyId.Coins, 100);
        Tab("Balls");
        Tab("Strips");
        Run("click " + Strips + "Unlock");
        Assert.Equal(0, Profile.GetCurrency(CurrencyId.Coins));
    }

    [Fact]
    public void KeyboardLimitsPreviewsAndDoneSavesCancelRestores()
    {
        Open();
        Tab("Strips");
        Run("click " + Strips + "ChangeName");
        Assert.Equal(0f, Find<CanvasGroup>("Store/MainPanel").alpha);
        // The name keeps 10 characters (12 typed, "ABCDEFGHIJ" shown) and stays only a preview
        // until "done" saves it.
        Run("type ABCDEFGHIJKL");
        Assert.Equal("ABCDEFGHIJ", Find<TextMeshPro>(Wall + "Player/Name").text);
        Assert.Equal("PLAYER", Profile.PlayerName);
        Run("done");
        Assert.Equal("ABCDEFGHIJ", Profile.PlayerName);
        Assert.Equal(1f, Find<CanvasGroup>("Store/MainPanel").alpha);

        Run("click " + Strips + "ChangeNumber");
        // The number keeps two digits ("789" shows "78"); "cancel" restores the saved "10" and
        // clears the blocker.
        Run("type 789");
        Assert.Equal("78", Find<TextMeshPro>(Wall + "Player/Number").text);
        Run("cancel");
        Assert.Equal("10", Find<TextMeshPro>(Wall + "Player/Number").text);
        Assert.Equal("10", Profile.PlayerNumber);
        Assert.False(Host.Find("Store/InputBlocker").activeSelf);
    }

    [Fact]
    public void SettingsTogglesKeptGdprShownNoAdsHiddenForPremium()
    {
        const string s = "Store/Panels/SettingsPanel/";
        // The GDPR flag is set before Open so the loaded scene shows the Gdpr row; premium hides
        // NoAds.
        Environment.SetEnvironmentVariable("DALMEVAN_GDPR_APPLICABLE", "1");
        Open();
        DalmevanSauce.EnablePremium();
        Tab("Settings");
        Assert.True(Host.Find(s + "Gdpr").activeSelf);
        Assert.False(Host.Find(s + "NoAds").activeSelf);
        Assert.False(Find<Button>(s + "Leaderboard").interactable);
        Run("click " + s + "Sound");
        Run("click " + s + "Haptics");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("settings_audio", 1));
        Assert.False(Host.Find(s + "Sound/On").activeSelf);
        Assert.False(DallaVo.HapticFeedback.GetIsEnabled());
        // Reloading shows that the sound and haptics choices persist through PlayerPrefs in this
        // test's own data path.
        Load("game");
        Assert.False(Find<Toggle>(s + "Sound").isOn);
        Assert.False(Find<Toggle>(s + "Haptics").isOn);
    }

    [Fact]
    public void BadgesCountIncrementDismissAndSurviveRestart()
    {
        Load("game");
        // Two distance reports give a Balls badge of 2; the Strips badge stays off until the store
        // opens, then shows 4 with 100000 coins.
        Run("send Game MetaGameManager.ReportDistance 500");
        Run("send Game MetaGameManager.ReportDistance 1000");
        Profile.AddCurrency(CurrencyId.Coins, 100000);
        Assert.Equal("2", Badge("Balls"));
        Assert.Equal("off", Badge("Strips"));
        Open();
        Assert.Equal("2", Badge("Balls"));
        Assert.Equal("4", Badge("Strips"));
        Tab("Balls");
        // Visiting the Balls tab dismisses its badge, and it stays off after reloading the scene.
        Load("game");
        Assert.Equal("off", Badge("Balls"));
    }

    [Fact]
    public void IapTogglesSlideOnlyOutsideGamesAndWithoutPremium()
    {
        Load("game");
        var cog = Find<RectTransform>("Game/HUD/IapCog/Panel");
        var iap = Find<RectTransform>("Game/HUD/Iap/Panel");
        var game = Find<MetaGameManager>("Game");
        // EnableIAP slides both panels in; "DisnableIAP" moves the Iap panel to (450, 450), and
        // neither EnableIAP during a game nor RefreshUI with premium moves it back.
        Run("send Game MetaGameManager.UIManager.EnableIAP");
        Run("run 1");
        Assert.Equal(new Vector2(300, 600), cog.anchoredPosition);
        Assert.Equal(new Vector2(150, 450), iap.anchoredPosition);
        Run("send Game MetaGameManager.UIManager.DisnableIAP");
        Run("run 1");
        Assert.Equal(new Vector2(450, 450), iap.anchoredPosition);
        game.GameInProgress = true;
        Run("send Game MetaGameManager.UIManager.EnableIAP");
        Run("run 1");
        Assert.Equal(new Vector2(450, 450), iap.anchoredPosition);
        game.GameInProgress = false;
        DalmevanSauce.EnablePremium();
        Run("send Game MetaGameManager.UIManager.RefreshUI");
        Run("run 1");
        Assert.Equal(new Vector2(450, 450), iap.anchoredPosition);
    }
}

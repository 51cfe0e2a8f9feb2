/*
 * Checks the in-game HUD of the loaded "game" scene: starting profile values and localised labels,
 * upgrade prices and levels, free upgrade offers, the distance bar, first-run hints, the level-up
 * panel and localisation fallbacks. Facts act through Run commands and read back text, activity
 * and anchored positions. A click Run gives "" when accepted and text starting with "refused" when
 * not.
 */
using MetaGame;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameHudTests : Scene
{
    const string Strength = "Game/HUD/UpgradeButtons/Strength/";
    const string Bar = "Game/HUD/LevelBar/";

    static MetaGameManager Game => Find<MetaGameManager>("Game");

    /// <summary>
    /// activeSelf reads only the object's own flag and ignores its parents.
    /// </summary>
    static bool Active(string path) => Host.Find(path).activeSelf;

    /// <summary>
    /// The cast throws if the object has no RectTransform.
    /// </summary>
    static float X(string path) => ((RectTransform)Host.Find(path).transform).anchoredPosition.x;

    [Fact]
    public void StartShowsTheProfileOnTheLocalisedHud()
    {
        Load("game");
        // A new profile shows $0, level 1 and a 500 target; the Best marker stays hidden until a
        // distance is reported.
        Assert.Equal("$0", Find<TextMeshProUGUI>("Game/HUD/Coins").text);
        Assert.Equal("1", Find<TextMeshProUGUI>("Game/HUD/Level").text);
        Assert.Equal("500", Find<TextMeshProUGUI>("Game/HUD/Target").text);
        Assert.Equal("Level 1", Find<TextMeshProUGUI>("Game/HUD/LevelInfo/Level").text);
        Assert.Equal("Strength bonus +0% (next level +5%)", Text("Game/HUD/LevelInfo/Strength"));
        Assert.Equal("level_1", Find<Image>("Game/HUD/LevelIcon").sprite.name);
        Assert.Equal("Target", Text("Game/HUD/TargetLabel"));
        Assert.False(Active(Bar + "Best"));
    }

    [Fact]
    public void UpgradesCostMorePerLevelAndTheProfileIsKeptAcrossARestart()
    {
        Load("game");
        Run("send Game MetaGameManager.ProfileManager.AddCurrency Coins 300");
        Run("send Game MetaGameManager.RefreshUI");
        Assert.Equal("$300", Text("Game/HUD/Coins"));
        Assert.Equal("$100", Text(Strength + "Cost"));
        Assert.Equal("$150", Text("Game/HUD/UpgradeButtons/Income/Cost"));
        // With 300 coins, strength costs 100 at level 1 and 150 at level 2. That gives 300 − 100 =
        // 200, then 200 − 150 = 50 at level 3, and the next purchase, at 200, is refused.
        Assert.Equal("", Run("click " + Strength + "Button"));
        Assert.Equal("$200", Text("Game/HUD/Coins"));
        Assert.Equal("$150", Text(Strength + "Cost"));
        Run("click " + Strength + "Button");
        Assert.Equal("$50", Text("Game/HUD/Coins"));
        Assert.Equal("Level 3", Text(Strength + "Level"));
        Assert.StartsWith("refused", Run("click " + Strength + "Button"));

        // One report of 1600 raises the level only once, to 2 with a 1000 target, and a shorter
        // 900 run keeps 1600 as the best.
        Run("send Game MetaGameManager.ReportDistance 1600");
        Assert.Equal("2", Text("Game/HUD/Level"));
        Assert.Equal("1000", Text("Game/HUD/Target"));
        Run("send Game MetaGameManager.ReportDistance 900");
        Assert.Equal("2", Text("Game/HUD/Level"));
        Assert.Equal("1600", Text(Bar + "Best/Text"));
        Profile.FTUECompleted = true;

        // After the reload, coins, level, strength level, its next cost and the best distance all
        // come back.
        Load("game");
        Assert.Equal("$50", Text("Game/HUD/Coins"));
        Assert.Equal("2", Text("Game/HUD/Level"));
        Assert.Equal("Level 3", Text(Strength + "Level"));
        Assert.Equal("$200", Text(Strength + "Cost"));
        Assert.Equal("1600", Text(Bar + "Best/Text"));
        // With FTUECompleted set, CheckFTUE leaves the tip hidden.
        Run("send Game MetaGameManager.UIManager.CheckFTUE");
        Assert.False(Active("Game/HUD/Tip"));
    }

    [Fact]
    public void AFreeUpgradeIsBoughtWithoutCoinsAndOffersAddUp()
    {
        Load("game");
        // Two offers give two free purchases on whichever upgrade holds them. Both clicks go
        // through at $0 and raise it from level 1 to 3, and a third click is refused.
        Run("send Game MetaGameManager.UIManager.OfferFreeUpgrade");
        Run("send Game MetaGameManager.UIManager.OfferFreeUpgrade");
        var path = "Game/HUD/UpgradeButtons/" + (Find<UpgradeButton>(Strength).HasFreeUpgrade ? "Strength/" : "Income/");
        Assert.Equal("FREE", Text(path + "Cost"));
        Assert.Equal("", Run("click " + path + "Button"));
        Assert.Equal("", Run("click " + path + "Button"));
        Assert.Equal("Level 3", Text(path + "Level"));
        Assert.Equal("$0", Text("Game/HUD/Coins"));
        Assert.StartsWith("$", Text(path + "Cost"));
        Assert.StartsWith("refused", Run("click " + path + "Button"));
    }

    [Fact]
    public void TheBarMarkersAndHintsFollowDistanceAndCoins()
    {
        Load("game");
        Run("send Game MetaGameManager.UIManager.UpdateCurrentDistanceUI 250 500");
        // The send with 250 and 500 sets the slider to 0.512 and puts the current marker at x 9.6;
        // reporting a 250 distance puts the best marker at that same x.
        Assert.Equal(0.512f, Find<Slider>(Bar).value, 3);
        Assert.Equal("250", Text(Bar + "Current/Text"));
        Assert.Equal(9.6f, X(Bar + "Current"), 1);
        Run("send Game MetaGameManager.ReportDistance 250");
        Assert.True(Active(Bar + "Best"));
        Assert.Equal("250", Text(Bar + "Best/Text"));
        Assert.Equal(X(Bar + "Current"), X(Bar + "Best"), 2);

        // With no coins, the tip says Tap to kick with no mask or arrow. At 100 coins, the price
        // of a level-1 strength upgrade, it says Tap to upgrade with mask and arrow, and
        // TurnFTUEOff hides all three.
        Run("send Game MetaGameManager.UIManager.CheckFTUE");
        Assert.Equal("Tap to kick", Text("Game/HUD/Tip"));
        Assert.False(Active("Game/HUD/UpgradeMask") || Active("Game/HUD/Arrow"));
        Run("send Game MetaGameManager.ProfileManager.AddCurrency Coins 100");
        Run("send Game MetaGameManager.UIManager.CheckFTUE");
        Assert.Equal("Tap to upgrade", Text("Game/HUD/Tip"));
        Assert.True(Active("Game/HUD/Tip") && Active("Game/HUD/UpgradeMask") && Active("Game/HUD/Arrow"));
        Run("send Game MetaGameManager.UIManager.TurnFTUEOff");
        Assert.False(Active("Game/HUD/Tip") || Active("Game/HUD/UpgradeMask") || Active("Game/HUD/Arrow"));
    }

    [Fact]
    public void LevellingUpShowsThePanelUnlocksBallsAndUpdatesTheHud()
    {
        Load("game");
        // 600 passes the level-1 target of 500. The panel, confetti and sound start at once, the
        // bonus texts reach +5% and +10% after 2 s, ball_1 unlocks and the balls tab badge counts
        // 1.
        Run("send Game MetaGameManager.ReportDistance 600");
        Assert.Equal("RISING STAR", Text("Game/LevelUp/Title"));
        Assert.Equal("2", Text("Game/LevelUp/Level"));
        Assert.Equal("+0% strength", Text("Game/LevelUp/Strength"));
        Assert.True(Active("Game/Confetti"));
        Assert.True(Find<AudioSource>("Game/LevelUp").isPlaying);
        Run("run 2");
        Assert.Equal(1f, Find<CanvasGroup>("Game/LevelUp").alpha);
        Assert.Equal("+5% strength", Text("Game/LevelUp/Strength"));
        Assert.Equal("+10% coins", Text("Game/LevelUp/Currency"));

        Assert.True(Profile.GetIsBallUnlocked("ball_1"));
        Assert.False(Profile.GetIsBallUnlocked("ball_2"));
        Assert.Equal("1", Text("Store/TabsBar/Tabs/BallsTab/prefab_badge_notification(Clone)/Count"));
        Assert.Equal("level_2", Find<Image>("Game/HUD/LevelIcon").sprite.name);
        Assert.Equal("Level 2", Text("Game/HUD/LevelInfo/Level"));
        Assert.Equal("Coin bonus +10% (next level +20%)", Text("Game/HUD/LevelInfo/Currency"));

        // Close is accepted, and 0.6 s later the panel's alpha is 0 and the confetti is gone.
        Assert.Equal("", Run("click Game/LevelUp/Close"));
        Run("run 0.6");
        Assert.Equal(0f, Find<CanvasGroup>("Game/LevelUp").alpha);
        Assert.False(Active("Game/Confetti"));
    }

    [Fact]
    public void LocalisationFallsBackToTheDefaultTableAndKeepsUnknownKeys()
    {
        Load("game");
        // No locale asset exists for the language, so strings come from the default table. Keys
        // are trimmed, an unknown key comes back trimmed, and an argument fills in the text.
        Assert.Null(Resources.Load<TextAsset>("Locale/" + LocalisationController.LanguageCode));
        var loc = Game.LocalisationController;
        Assert.Equal("Target", loc.GetString(" loc_target "));
        Assert.Equal("loc_missing", loc.GetString("loc_missing "));
        Assert.Equal("Unlock $500", loc.GetString("loc_unlock", 500));
        Assert.Equal("Strength", Text(Strength + "Button/Label"));
    }
}

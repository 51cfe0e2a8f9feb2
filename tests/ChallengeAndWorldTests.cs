/*
 * Plays the loaded "game" scene through Run commands (send, click, tap and timed run) and direct
 * calls, then checks UI text, object activity, profile values and the log. The facts cover coin
 * collection, the challenge toaster, claims, resets and cooldowns, debug panels, sounds,
 * world-space score markers, display-dependent layout values and SDK start-up. Only one fact
 * changes the display, and it restores portrait 1080x1920 in a finally block.
 */
using System;
using MetaGame;
using MiniGame;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using St = MetaGame.PlayerChallenges.Status;

public class ChallengeAndWorldTests : Scene
{
    /// <summary>
    /// Appending a row index 0, 1 or 2 to P gives the path of one of the three challenge rows.
    /// </summary>
    const string P = "Store/Panels/ChallengesPanel/Challenge", Coins = "Game/HUD/Coins";

    /// <summary>
    /// Uses activeInHierarchy, so an object under an inactive parent counts as hidden.
    /// </summary>
    static bool On(string path) => Host.Find(path).activeInHierarchy;

    [Fact]
    public void CollectFliesTheCoinsInThenCloses()
    {
        Load("game");
        Run("send Game MetaGameManager.UIManager.ShowCollectDialogue T D 0 100 2 false");
        Assert.Equal("$100", Text("Game/Collect/Panel/Amount"));
        // Collect credits the profile at once. The HUD still reads $0 0.3 s later with the panel
        // open, and only after 2 s more does it read $100 with the panel closed.
        Run("click Game/Collect/Panel/Collect");
        Assert.Equal(100, Profile.GetCurrency(CurrencyId.Coins));
        Run("run 0.3");
        Assert.Equal("$0", Text(Coins));
        Assert.True(On("Game/Collect/Panel"));
        Run("run 2");
        Assert.Equal("$100", Text(Coins));
        Assert.False(On("Game/Collect/Panel"));
        Run("send Game MetaGameManager.UIManager.ShowCollectDialogue T D 100 100 2 false");
        // CollectDouble adds 200 here: the profile goes from 100 to 300.
        Run("click Game/Collect/Panel/CollectDouble");
        Run("run 3");
        Assert.Equal(300, Profile.GetCurrency(CurrencyId.Coins));
        Assert.False(On("Game/Collect/Panel"));
        // The mid-game collect leaves the HUD at $350, 50 above the 300 already held.
        Run("send Game MetaGameManager.UIManager.CollectMidGameCoins 300 50");
        Run("run 2");
        Assert.Equal("$350", Text(Coins));
    }

    [Fact]
    public void ChallengeToastsIsClaimedAndReturnsAfterCooldown()
    {
        Load("game");
        OpenStore();
        // d is the live challenge list, so writing coolDownEnd below ends the cooldown without
        // waiting.
        var d = Profile.GetPlayerChallenges().playerData;
        const string badge = "Store/TabsBar/Tabs/ChallengesTab/prefab_badge_notification(Clone)";
        // 600 coins pass row 0's $500 goal. A second later the tab badge counts 1 and the toaster
        // describes that challenge.
        Profile.AddCurrency(CurrencyId.Coins, 600);
        Run("run 1");
        Assert.Equal("1", Text(badge + "/Count"));
        Assert.Equal("Earn $500", Text("Store/Toaster/Description"));
        Run("click Store/Toaster/Show");
        Run("run 1");
        Assert.True(Find<Toggle>("Store/TabsBar/Tabs/ChallengesTab").isOn);
        Assert.Equal("Completed!", Text(P + "0/Progress/Count"));
        Run("click " + P + "0/Reward/Claim");
        Profile.PurchaseUpgrade(UpgradeId.Strength, true);
        // After the claim and one strength upgrade, row 1 reads 1/3 and HUD and profile agree at
        // 800. The badge is gone, and row 0's cooldown timer shows just under four hours.
        Run("run 2");
        Assert.Equal("1/3", Text(P + "1/Progress/Count"));
        Assert.Equal("$800", Text(Coins));
        Assert.Equal(800, Profile.GetCurrency(CurrencyId.Coins));
        Assert.False(On(badge));
        Assert.True(On(P + "0/CoolDown"));
        Assert.StartsWith("03:59:", Text(P + "0/CoolDown/Timer"));
        d[0].coolDownEnd = DateTime.UtcNow;
        // The next frame swaps row 0 for a new challenge with id 3 or higher, at 0 of its target,
        // and the badge returns.
        Run("run 1");
        Assert.True(d[0].id >= 3 && d[0].status == St.InProgress);
        Assert.Equal("0/" + d[0].target, Text(P + "0/Progress/Count"));
        Assert.True(On(badge));
        Assert.Equal("1", Text(badge + "/Count"));
        // Two more upgrades make three, which completes row 1; that state survives loading the
        // scene again.
        Profile.PurchaseUpgrade(UpgradeId.Strength, true);
        Profile.PurchaseUpgrade(UpgradeId.Strength, true);
        Load("game");
        Assert.Equal("Completed!", Text(P + "1/Progress/Count"));
        Assert.Contains("animator{ShowReset=False}", Show(P + "1"));
    }

    [Fact]
    public void ProgressAfterFtueResetSwapsAndClaimsWaitTwoSeconds()
    {
        Load("game");
        var c = Profile.GetPlayerChallenges();
        var d = c.playerData;
        Profile.ReportChallengeProgress("Kicks", 5);
        // Five kicks reported right after load do not count toward row 2.
        Assert.Equal(0, d[2].progress);
        OpenStore();
        Run("click Store/TabsBar/Tabs/ChallengesTab");
        // The reset swaps row 1 for a challenge with id 3 or higher and is then spent, so row 0 no
        // longer offers one.
        Run("click " + P + "1/Reset");
        Run("run 1");
        Assert.True(d[1].id >= 3);
        Assert.False(c.ResetChallengeAvailable());
        Assert.Contains("ShowReset=False", Show(P + "0"));
        Assert.NotEqual("Upgrade Strength 3 times", Text(P + "1/Description"));
        // An end-game report plus 8 kicks leave row 2 at 9 and still in progress; a second
        // end-game report completes it.
        Profile.ReportEndGame(new EndGameReport { distance = 900 });
        Profile.ReportChallengeProgress("Kicks", 8);
        Assert.Equal(9, d[2].progress);
        Assert.Equal(St.InProgress, d[2].status);
        Profile.ReportEndGame(new EndGameReport());
        Profile.AddCurrency(CurrencyId.Coins, 500);
        Assert.Equal(St.Completed, d[2].status);
        Assert.Equal(St.Completed, d[0].status);
        Run("run 1");
        // Claiming rows 0 and 2 straight away pays only row 0 (coins go from 500 to 700). After 2
        // s, row 2 pays 150 (700 to 850) and enters cooldown.
        Run("click " + P + "0/Reward/Claim");
        Run("click " + P + "2/Reward/Claim");
        Assert.Equal(700, Profile.GetCurrency(CurrencyId.Coins));
        Assert.Equal(St.Completed, d[2].status);
        Run("run 2");
        Run("click " + P + "2/Reward/Claim");
        Assert.Equal(850, Profile.GetCurrency(CurrencyId.Coins));
        Assert.Equal(St.CoolDown, d[2].status);
    }

    [Fact]
    public void ToasterClosesOnATapOnlyAfterFourSeconds()
    {
        Load("game");
        OpenStore();
        var timer = Find<ChallengesTimer>("Store");
        Profile.AddCurrency(CurrencyId.Coins, 500);
        Run("run 1");
        // A tap one second after the 500 coins arrive leaves the toaster showing; after 3.5 s
        // more, a tap hides it.
        Run("tap 540 300");
        Assert.Equal(ChallengesTimer.ToasterStatus.showing, timer.toasterStatus);
        Run("run 3.5");
        Run("tap 540 300");
        Assert.Equal(ChallengesTimer.ToasterStatus.hidden, timer.toasterStatus);
    }

    [Fact]
    public void DebugPanelsDriveAChallengeAndTheHitText()
    {
        Load("game");
        OpenStore();
        const string dbg = P + "2/prefab_challenge_debug(Clone)/";
        Run("click Store/TabsBar/Tabs/ChallengesTab");
        // Progress opens row 2's debug panel. OneShort then Increment complete the challenge, and
        // Next loads challenge 3, which a 2000 m end-game report completes.
        Run("click " + P + "2/Progress");
        Run("click " + dbg + "OneShort");
        Run("click " + dbg + "Increment");
        Run("run 1");
        Assert.Equal("Completed!", Text(P + "2/Progress/Count"));
        Run("click " + dbg + "Next");
        Run("run 1");
        Assert.Equal("3", Text(dbg + "Id"));
        Assert.Equal("Kick the ball a total of 2000m", Text(P + "2/Description"));
        Profile.ReportEndGame(new EndGameReport { distance = 2000 });
        Assert.Equal(St.Completed, Profile.GetPlayerChallenges().playerData[2].status);

        // These buttons set the HUD hit text and the feedback type labels.
        Run("click Game/DebugFeedback/NextString");
        Run("click Game/DebugFeedback/Play");
        Assert.Equal("Amazing!", Text("Game/HUD/HitText"));
        Assert.True(On("Game/HUD/HitText"));
        Run("click Game/DebugFeedback/NextType");
        Assert.Equal("Good", Text("Game/DebugFeedback/Type"));
        Assert.Equal("feedback_good", Text("Game/DebugFeedback/Show"));
    }

    [Fact]
    public void SoundPlaysOnceDelaysLoopsAndStops()
    {
        Load("game");
        var s = Find<SoundController>("Sounds");
        Run("send Sounds SoundController.PlaySound kick");
        Run("run 0.3");
        // The kick, sent and then played again after 0.3 s, is playing now and has stopped 0.3 s
        // later.
        s.PlaySound("kick");
        Assert.True(s.IsSoundPlaying("kick"));
        Run("run 0.3");
        Assert.False(s.IsSoundPlaying("kick"));
        // A sound delayed by 1 s is silent right after the call and playing by 1.1 s; a looping
        // one still plays after 2 s until StopSound.
        s.PlaySoundDelayed("crowd", 1);
        Assert.False(s.IsSoundPlaying("crowd"));
        Run("run 1.1");
        Assert.True(s.IsSoundPlaying("crowd"));
        s.PlaySoundLooping("kick");
        Run("run 2");
        Assert.True(s.IsSoundPlaying("kick"));
        s.StopSound("kick");
        Assert.False(s.IsSoundPlaying("kick"));
    }

    [Fact]
    public void WorldScoreTrailMarkerAndCameraDepth()
    {
        Load("game");
        var score = Find<ScoreWorldSpaceController>("MiniGame");
        score.ShowHighScoreLine(new Vector3(1, 2, 10), 1234);
        score.ShowEndGameScore(Vector3.one, 1500);
        Assert.Contains("HighScoreLine text=\"1234\"", Show("MiniGame"));
        Assert.Contains("reveal=True", Show("MiniGame/EndScore"));
        Assert.Contains("text=\"1500\"", Show("MiniGame/EndScore"));
        // Though placed at z 10, the high-score line sits at z 5.99.
        Assert.Equal(5.99f, Find<Transform>("MiniGame/HighScoreLine").position.z, 2);
        score.Reset();
        Assert.Contains("HighScoreLine (inactive)", Show("MiniGame"));
        Assert.Contains("hide=True", Show("MiniGame/EndScore"));

        var trails = Find<SetBallTrail>("MiniGame");
        Assert.Equal("particle_system_perfect_trail_gold", trails.GetTrail("gold").name);
        // An unknown trail name gives null.
        Assert.Null(trails.GetTrail("none"));
        var marker = Find<RectTransform>("Game/BallMarker").anchoredPosition;
        Assert.Equal(540f, marker.x, 1);
        Assert.Equal(849.1f, marker.y, 1);
        Assert.Equal(DepthTextureMode.Depth, Find<Camera>("Main Camera").depthTextureMode);
    }

    [Fact]
    public void UiAdjustPicksTheValueForDisplayAndOrientation()
    {
        // The finally block restores portrait 1080x1920 even when an assertion fails.
        try
        {
            Screen.SetResolution(1536, 2048, true);
            Load("game");
            var grid = Find<GridLayoutGroup>("Store/Panels/StripsPanel/Content");
            Assert.Equal(80, grid.padding.left);
            Assert.Equal(new Vector2(30, 30), grid.spacing);
            Assert.Equal(0, Find<HorizontalLayoutGroup>("Store/TabsBar/Tabs").padding.bottom);
            // Each tuple is a portrait width, a height and the expected tabs bottom padding. All
            // three sizes give the grid 20 left padding, against 80 at 1536x2048.
            foreach (var (w, h, bottom) in new[] { (1080, 2160, 0), (1080, 1920, 0), (1125, 2436, 60) })
            {
                Screen.SetResolution(w, h, true);
                Load("game");
                Assert.Equal(20, Find<GridLayoutGroup>("Store/Panels/StripsPanel/Content").padding.left);
                Assert.Equal(bottom, Find<HorizontalLayoutGroup>("Store/TabsBar/Tabs").padding.bottom);
            }
            Assert.Equal(20, Find<HorizontalLayoutGroup>("Store/TabsBar/Tabs").padding.left);
            // Landscape 2048x1536 also gives 20, not the 80 that the same display had in portrait.
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Screen.SetResolution(2048, 1536, true);
            Load("game");
            Assert.Equal(20, Find<GridLayoutGroup>("Store/Panels/StripsPanel/Content").padding.left);
        }
        finally
        {
            Screen.orientation = ScreenOrientation.Portrait;
            Screen.SetResolution(1080, 1920, true);
        }
    }

    [Fact]
    public void FacebookInitialisesOnAwakeAndActivatesOnResume()
    {
        Load("game");
        Assert.Contains("Facebook SDK initialised", Log);
        Assert.Contains(Log, l => l.StartsWith("FB.Mobile.FetchDeferredAppLinkData(): Url: "));
        // With the log cleared, only resuming logs FB.ActivateApp, and the SDK is not initialised
        // again.
        Log.Clear();
        Engine.Pause(true);
        Assert.DoesNotContain("FB.ActivateApp", Log);
        Engine.Pause(false);
        Assert.Contains("FB.ActivateApp", Log);
        Assert.DoesNotContain("Facebook SDK initialised", Log);
    }
}

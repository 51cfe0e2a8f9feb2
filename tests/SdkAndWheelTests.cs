/*
 * Loads test scenes through the Scene base class and drives them with scripted clicks, key holds
 * and timed runs. It then asserts on UI component state and the shared Log. The tests cover the
 * SDK scene's tabs, SDK calls, ad rows, cross-promo view and frame-rate graph, the wheel scene's
 * input, and a material cache. Environment variables set before Load choose the cohort, the
 * platform, which ad units fail to fill and which cross-promo game appears. Reflection sets
 * private fields to fix the graph's clock and the ads debug filter.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class SdkAndWheelTests : Scene
{
    /// <summary>
    /// Row is the first ad-network row cloned under the Ads view; a "[1]" suffix addresses the
    /// second row with the same name.
    /// </summary>
    const string Views = "Canvas/Views/", Row = Views + "Ads/Networks/NetworkAdsButtons(Clone)";

    /// <summary>
    /// The label only has to start with the given text, because some labels carry a trailing timing
    /// or watched flag.
    /// </summary>
    void Btn(string path, Color color, string text)
    {
        Assert.Equal(color, Find<Image>(path).color);
        Assert.StartsWith(text, Find<Text>(path + "/Text").text);
    }

    string[] OpenAds()
    {
        Run("click Canvas/Tabs/Ads");
        Run("run 0.02");
        // Returns the network labels in row order, which the tests use to check that the rows are
        // sorted and filtered.
        return Find<Transform>(Views + "Ads/Networks").Cast<Transform>().Select(t => t.Find("Label").GetComponent<Text>().text).ToArray();
    }

    /// <summary>
    /// Gives -1 when no log line contains the text, so ordering checks must also be sure that both
    /// lines exist.
    /// </summary>
    int At(string line) { return Log.FindIndex(l => l.Contains(line)); }

    // Moves FPSGraph's wall clock to the middle of a 100 ms tick.
    static void Clock(int tick) { typeof(FPSGraph).GetField("_appStartTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.Now.AddMilliseconds(-tick * 100 - 50)); }

    static void Frames(int tick, float fps)
    {
        // The clock is reset before every step so that all 30 frames fall into the same 100 ms
        // tick.
        for (int i = 0; i < 30; i++)
        {
            Clock(tick);
            Engine.Step(1 / fps);
        }
    }

    [Fact]
    public void SauceTesterButtonsReachTheSdkAndLogItsAnswers()
    {
        Environment.SetEnvironmentVariable("DALMEVAN_COHORT", "B");
        Load("sdk");
        foreach (var b in new[] { "StartGame", "FinishGame", "CustomEvent", "ToggleBanner", "ShowInterstitial", "ShowRewardedVideo", "TogglePremium",
            "ShowBanner", "Purchase", "RestorePurchases", "TryToShowAppRater", "ShowAppRater", "ShowGDPRPopup1", "ShowGDPRSettings" })
        {
            // Every SDK button is clicked first, and the logs are checked only after a single 0.1
            // s run.
            Assert.Equal("", Run("click " + Views + "Sauce/" + b));
        }
        Run("run 0.1");
        Assert.Equal("Cohort : B", Find<Text>(Views + "Sauce/Cohort").text);
        foreach (var line in new[] { "[DalmevanSauce] Event: game started", "[DalmevanSauce] Event: My custom event (Test Int = 123",
            "BANNER DISPLAYED (Toggle): 50", "BANNER DISPLAYED: 0", "INTERSTITIAL COMPLETE", "REWARDEDVIDEO COMPLETE (watched : True)",
            "Purchase failed for product : io.dalmevan.iap.nonconsumable", "nothing to restore", "[GDPR] Popup 1 shown", "Settings has been closed." })
        {
            Assert.True(At(line) >= 0, line);
        }
        // Both the try-to-show and the show buttons display the rater, so the line appears exactly
        // twice.
        Assert.Equal(2, Log.Count(l => l == "[AppRater] App rater shown"));
    }

    [Fact]
    public void AdsTesterMakesSortedRowsThatFetchShowAndLoadAllInTurn()
    {
        Load("sdk");
        Assert.Equal(new[] { "Applovin", "Mopub" }, OpenAds());
        Assert.False(Find<Button>(Row + "/Banner").interactable);
        Run("click " + Row + "/Interstitial");
        // Blue marks a load in flight: 0 of 1 loaded, with the timing shown as -1s until the load
        // ends.
        Btn(Row + "/Interstitial", Color.blue, "0/1 -1s");
        Run("run 0.02");
        Btn(Row + "/Interstitial", Color.green, "1/1 ");
        Run("click " + Row + "/Interstitial");
        Run("run 0.05");
        Btn(Row + "/Interstitial", Color.yellow, "1/1 ");
        Run("click " + Views + "Ads/LoadAll");
        // LoadAll stays disabled until every row has finished loading, which here is within half a
        // second.
        Assert.False(Find<Button>(Views + "Ads/LoadAll").interactable);
        Run("run 0.5");
        Assert.True(Find<Button>(Views + "Ads/LoadAll").interactable);
        Btn(Row + "/Interstitial", Color.green, "2/2 ");
        Btn(Row + "[1]/Banner", Color.green, "1/1 ");
        Btn(Row + "[1]/RewardedVideo", Color.green, "1/1 ");
        // Load-all finishes one ad type for a network before fetching the next type.
        Assert.True(At("Banner loaded for Mopub") < At("Fetching interstitial mopub"));
        Assert.True(At("Interstitial loaded for Mopub") < At("Fetching rewarded video mopub"));
        // On this platform only the second network remains, and its rewarded fetch uses the
        // platform-specific unit.
        Environment.SetEnvironmentVariable("PLATFORM", "IPhonePlayer");
        Load("sdk");
        Assert.Equal(new[] { "Mopub" }, OpenAds());
        Run("click " + Row + "/RewardedVideo");
        Assert.True(At("Fetching rewarded video mopub_ios_rewarded") >= 0);
    }

    [Fact]
    public void AdsFilterKeepsListedNetworksAndUnfilledAdsTurnRed()
    {
        Environment.SetEnvironmentVariable("DALMEVAN_NO_FILL", "mopub_banner mopub_interstitial");
        Load("sdk");
        // The filter matches names without regard to case, so "MOPUB" keeps that network and the
        // unmatched entry adds nothing.
        typeof(DalmevanAdsTester).GetField("_adNetworkDebugFilter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Find<DalmevanAdsTester>(Views + "Ads"), "admob MOPUB");
        Assert.Equal(new[] { "Mopub" }, OpenAds());
        foreach (var b in new[] { "/Banner", "/Interstitial" })
        {
            Run("click " + Row + b);
            Run("run 0.02");
            Btn(Row + b, Color.red, "0/1 ");
        }
        Run("click " + Row + "/Interstitial");
        Run("click " + Row + "/Interstitial");
        Run("run 0.05");
        // Two quick clicks count two requests, 0 of 2, yet only one failure is logged.
        Btn(Row + "/Interstitial", Color.red, "0/2 ");
        Assert.Equal(1, Log.Count(l => l == "[Test] Interstitial failed for Mopub"));
        Run("click " + Row + "/RewardedVideo");
        Run("run 0.02");
        Run("click " + Row + "/RewardedVideo");
        Run("run 0.05");
        Btn(Row + "/RewardedVideo", Color.yellow, "1/1 ");
        // The trailing flag reports that the rewarded video was watched.
        Assert.EndsWith("True", Find<Text>(Row + "/RewardedVideo/Text").text);
    }

    [Fact]
    public void CrossPromoShowsTheGameHidesAndDeletesItsCache()
    {
        Load("sdk");
        Run("click Canvas/Tabs/CrossPromo");
        var name = Find<Text>(Views + "CrossPromo/GameName");
        name.text = "stale";
        Run("click " + Views + "CrossPromo/Toggle");
        Run("run 0.05");
        // With no game configured the toggle fails, logs "Failed!" and clears any stale name.
        Assert.Equal("", name.text);
        Assert.Contains("Failed!", Log);
        Run("click " + Views + "CrossPromo/Toggle");
        // Setting the game name between clicks lets the next toggle succeed.
        Environment.SetEnvironmentVariable("DALMEVAN_CROSSPROMO_GAME", "Snake Run");
        Run("click " + Views + "CrossPromo/Toggle");
        Run("run 0.05");
        Assert.Equal("Shown", Find<Text>(Views + "CrossPromo/Status").text);
        Assert.Equal("Snake Run", name.text);
        var cache = Path.Combine(Application.temporaryCachePath, "DalmevanAds");
        Assert.True(Directory.Exists(cache));
        Run("click " + Views + "CrossPromo/DeleteCache");
        // DeleteCache removes the temporary cache folder that showing the promo created.
        Assert.False(Directory.Exists(cache));
        Run("click " + Views + "CrossPromo/Toggle");
        Assert.Equal("Hidden", Find<Text>(Views + "CrossPromo/Status").text);
        Assert.Equal("", name.text);
    }

    [Fact]
    public void TabsShowOneViewAndSdkButtonsReportTheirTests()
    {
        Load("sdk");
        var tabs = new[] { "Sauce", "Ads", "CrossPromo", "Buttons" };
        Assert.Equal(new[] { true, false, false, false }, tabs.Select(t => Host.Find(Views + t).activeSelf));
        Run("click Canvas/Tabs/Buttons");
        Assert.Equal(new[] { false, false, false, true }, tabs.Select(t => Host.Find(Views + t).activeSelf));
        // The tab for the active view is the one disabled.
        Assert.Equal(new[] { true, true, true, false }, tabs.Select(t => Find<Button>("Canvas/Tabs/" + t).interactable));
        Run("click " + Views + "Buttons/GdprAnswers/Button");
        Run("click " + Views + "Buttons/PurchaseCompletes/Button");
        Btn(Views + "Buttons/GdprAnswers/Button", Color.blue, "Testing...");
        Run("run 0.05");
        Btn(Views + "Buttons/GdprAnswers/Button", Color.green, "Success!");
        // The two button tests run together and end differently: the GDPR one passes and the
        // purchase one fails.
        Btn(Views + "Buttons/PurchaseCompletes/Button", Color.red, "FAILED");
    }

    [Fact]
    public void FpsGraphDrawsTheFrameRateAndRatesBenchmarks()
    {
        Load("sdk");
        var graph = Find<Image>("Canvas/FPSGraph").sprite.texture;
        Frames(10, 60);
        Frames(12, 60);
        // These pixels pin the plot drawn from the 60 fps bursts in ticks 10 and 12, with tick 11
        // left empty.
        Assert.Equal(Color.white, graph.GetPixel(324, 51));
        Assert.Equal(Color.white, graph.GetPixel(100, 11));
        Assert.Equal(Color.blue, graph.GetPixel(100, 50));
        Clock(100);
        FPSGraph.StartBenchmark("b");
        Frames(100, 120);
        Frames(101, 20);
        Frames(102, 45);
        Frames(104, 20);
        // The clock moves to tick 105 before the result is read, so the last 20 fps burst in tick
        // 104 counts; the mixed ticks give a score of 75.
        Clock(105);
        Assert.Equal(75, FPSGraph.GetBenchmarkResult("b").Performance);
    }

    [Fact]
    public void HeldArrowsSpinTheWheelByAccelerationTimesTime()
    {
        Load("wheel");
        Run("key UpArrow 1");
        // Holding Up for one second gives an angular velocity of -20 on x.
        Assert.Equal(-20f, Find<Rigidbody>("Wheel").angularVelocity.x, 2);
        Assert.Equal(0.2f, Find<Renderer>("Wheel/Rim").material.GetFloat("_MotionAmount"), 3);
        Run("key DownArrow 0.5");
        // Holding Down for half a second halves the motion amount from 0.2 to 0.1.
        Assert.Equal(0.1f, Find<Renderer>("Wheel/Rim").material.GetFloat("_MotionAmount"), 3);
    }

    [Fact]
    public void MaterialFactoryMakesOneMaterialPerShaderAndDestroysThem()
    {
        Shader.Register("Hidden/Post FX/Blur");
        var factory = new MaterialFactory();
        var material = factory.Get("Hidden/Post FX/Blur");
        // Get keeps one material per shader name and returns the same instance on repeated calls.
        Assert.Same(material, factory.Get("Hidden/Post FX/Blur"));
        Assert.Equal("PostFX - Blur", material.name);
        // A shader name that was never registered throws rather than returning null.
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
        factory.Dispose();
        // Unity's overloaded == reports a destroyed object as null even though the reference
        // remains.
        Assert.True(material == null);
        // After Dispose the cache is empty, so Get builds a fresh material.
        Assert.NotSame(material, factory.Get("Hidden/Post FX/Blur"));
    }
}

/*
 * Builds a test scene for an SDK: a canvas with an FPS graph, four tab buttons with matching views
 * switched by TestSceneMenu, and a view each for the SDK tester, the ad networks, cross-promo and
 * SDK buttons. Most buttons are wired by method name through AddPersistentListener, so each name
 * must match a method on the receiving tester. The GDPR button requests applicability and calls
 * success when the answer equals DalmevanGDPR.IsGdprApplicable(), fail otherwise. The purchase
 * button registers a PurchaseProbe before purchasing so the outcome reaches the button's
 * callbacks.
 */
using System.Collections.Generic;
using Dalmevan.Sauce.Internal.Ads;
using Dalmevan.Sauce.Internal.GDPR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The publisher SDK's test scene: tabs for the SDK tester, the ad networks, the cross-promo and the SDK buttons, with an FPS graph.</summary>
public static class SdkScene
{
    public static void Build()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = SceneBuilder.Add<Canvas>(null, "Canvas", 540, 960, 1080, 1920).transform;
        canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        var graph = SceneBuilder.Add<Image>(canvas, "FPSGraph", 0, 900, 326, 60).gameObject.AddComponent<FPSGraph>();

        var tabs = SceneBuilder.Node(canvas, "Tabs", 0, 800, 1080, 100).transform;
        var views = SceneBuilder.Node(canvas, "Views", 0, -100, 1080, 1600).transform;
        var names = new[] { "Sauce", "Ads", "CrossPromo", "Buttons" };
        var tabButtons = new Button[names.Length];
        var tabViews = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Tabs are 270 apart, at x -405, -135, 135 and 405.
            tabButtons[i] = ButtonAt(tabs, names[i], -405 + i * 270, 0, names[i]);
            tabViews[i] = SceneBuilder.Node(views, names[i], 0, 0, 1080, 1600);
        }
        // Buttons and views are matched by index: tabButtons[i] belongs to tabViews[i].
        canvas.gameObject.AddComponent<TestSceneMenu>().Set("_tabButtons", tabButtons).Set("_tabViews", tabViews);

        // The SDK tester: one button a method, as the scene's buttons call them.
        var sauce = tabViews[0].AddComponent<DalmevanSauceTester>();
        sauce.Set("_cohortText", SceneBuilder.Add<Text>(tabViews[0].transform, "Cohort", 0, 750, 1000, 60));
        var methods = new[] { "StartGame", "FinishGame", "CustomEvent", "ToggleBanner", "ShowBanner", "ShowInterstitial", "ShowRewardedVideo",
            "TogglePremium", "Purchase", "RestorePurchases", "EnablePremium", "TryToShowAppRater", "ShowAppRater", "ShowGDPRSettings" };
        for (int i = 0; i < methods.Length; i++)
        {
            // Buttons run down from y = 650 in steps of 90, and the fourteenth is at 650 - 13*90 =
            // -520.
            ButtonAt(tabViews[0].transform, methods[i], 0, 650 - i * 90, methods[i]).onClick.AddPersistentListener(sauce, methods[i]);
        }
        for (int i = 0; i < 2; i++)
        {
            // The popup buttons continue the column at -610 and -700 and pass their index to
            // ShowGDPRPopup.
            ButtonAt(tabViews[0].transform, "ShowGDPRPopup" + i, 0, 650 - (methods.Length + i) * 90, "GDPR popup " + i).onClick.AddPersistentListener(sauce, "ShowGDPRPopup", i);
        }

        // The ad networks: one row of buttons a network, from the NetworkTestAdUnits assets.
        var row = Engine.CreatePrefab("NetworkAdsButtons");
        // The row is wired once as a prefab. The ads tester receives the NetworkAdsButtons
        // component from it.
        var rowButtons = row.AddComponent<NetworkAdsButtons>();
        rowButtons.Set("label", SceneBuilder.Add<Text>(row.transform, "Label", -400, 0, 250, 80))
            .Set("bannerBtn", ButtonAt(row.transform, "Banner", -150, 0, "Banner"))
            .Set("fsBtn", ButtonAt(row.transform, "Interstitial", 100, 0, "Interstitial"))
            .Set("rvBtn", ButtonAt(row.transform, "RewardedVideo", 350, 0, "Rewarded"));
        var container = SceneBuilder.Node(tabViews[1].transform, "Networks", 0, 300, 1080, 1000).transform;
        tabViews[1].AddComponent<DalmevanAdsTester>()
            .Set("_adsContainer", container)
            .Set("_adsPrefab", rowButtons)
            .Set("_adNetworkDebugFilter", string.Empty)
            .Set("_loadAllAdsButton", ButtonAt(tabViews[1].transform, "LoadAll", 0, 750, "Load all"))
            .Set("_networkTestAdUnits", new List<NetworkTestAdUnits>
            {
                Network("Mopub", "mopub_banner", "mopub_interstitial", "mopub_rewarded", "mopub_ios_rewarded"),
                Network("Applovin", string.Empty, "applovin_interstitial", "applovin_rewarded"),
                Network("Admob", string.Empty, string.Empty, string.Empty),
            });

        // The cross-promo.
        var promo = tabViews[2].AddComponent<DalmevanCrossPromoTester>();
        promo.Set("_status", SceneBuilder.Add<Text>(tabViews[2].transform, "Status", 0, 700, 600, 60))
            .Set("_gameName", SceneBuilder.Add<Text>(tabViews[2].transform, "GameName", 0, 600, 600, 60));
        // Two cross-promo nodes; only the default one starts active.
        promo.DefaultCrossPromo = SceneBuilder.Node(tabViews[2].transform, "DefaultCrossPromo", 0, 0, 600, 400);
        promo.SquareCrossPromo = SceneBuilder.Node(tabViews[2].transform, "SquareCrossPromo", 0, -450, 400, 400);
        promo.SquareCrossPromo.SetActive(false);
        ButtonAt(tabViews[2].transform, "Toggle", -200, 500, "Toggle cross-promo").onClick.AddPersistentListener(promo, "ToggleCrossPromo");
        ButtonAt(tabViews[2].transform, "DeleteCache", 200, 500, "Delete cache").onClick.AddPersistentListener(promo, "DeleteCache");

        // The SDK buttons: each gets its content from the scene.
        SdkButton(tabViews[3].transform, "GdprAnswers", 600, new SdkButtonContent("GDPR applicability answers",
            (success, fail) => DalmevanSauce.RequestGdprApplicability(applicable => (applicable == DalmevanGDPR.IsGdprApplicable() ? success : fail)())));
        // The probe is registered before Purchase, so the purchase outcome reaches this button's
        // callbacks.
        SdkButton(tabViews[3].transform, "PurchaseCompletes", 400, new SdkButtonContent("Purchase completes", (success, fail) =>
        {
            DalmevanSauce.RegisterPurchaseDelegate(new PurchaseProbe(success, fail));
            DalmevanSauce.Purchase("io.dalmevan.iap.nonconsumable");
        }));
    }

    static Button ButtonAt(Transform parent, string name, float x, float y, string label)
    {
        var button = SceneBuilder.Add<Image>(parent, name, x, y, 240, 80).gameObject.AddComponent<Button>();
        SceneBuilder.Add<Text>(button.transform, "Text", 0, 0, 240, 80).text = label;
        return button;
    }

    /// <summary>
    /// iOS units never get a banner or interstitial; only the rewarded unit, iosRewarded, is set.
    /// </summary>
    static NetworkTestAdUnits Network(string name, string banner, string interstitial, string rewarded, string iosRewarded = "")
    {
        var asset = ScriptableObject.CreateInstance<NetworkTestAdUnits>();
        asset.name = name;
        asset.NetworkName = name;
        asset.Set("_androidUnits", new AdUnits { BannerAdUnit = banner, InterstitialAdUnit = interstitial, RewardedVideoAdUnit = rewarded });
        asset.Set("_iosUnits", new AdUnits { BannerAdUnit = string.Empty, InterstitialAdUnit = string.Empty, RewardedVideoAdUnit = iosRewarded });
        return asset;
    }

    static void SdkButton(Transform parent, string name, float y, SdkButtonContent content)
    {
        var sdkButton = SceneBuilder.Node(parent, name, 0, y, 1000, 150).AddComponent<SdkButton>();
        var button = ButtonAt(sdkButton.transform, "Button", 300, 0, "Test");
        sdkButton.Set("_label", SceneBuilder.Add<Text>(sdkButton.transform, "Label", -200, 0, 500, 80))
            .Set("_button", button)
            .Set("_btnText", button.GetComponentInChildren<Text>(true));
        // SetContent runs after the label, button and text are assigned.
        sdkButton.SetContent(content);
    }

    /// <summary>Reports the outcome of the next purchase to an SDK button's callbacks, once.</summary>
    class PurchaseProbe : IPurchaseDelegate
    {
        /// <summary>
        /// Both are cleared on the first outcome.
        /// </summary>
        System.Action success, fail;

        public PurchaseProbe(System.Action success, System.Action fail)
        {
            this.success = success;
            this.fail = fail;
        }

        /// <summary>
        /// Initialization results are ignored; only purchase outcomes are reported.
        /// </summary>
        public void OnInitializeSuccess() { }
        public void OnInitializeFailure(UnityEngine.Purchasing.InitializationFailureReason reason) { }
        public void OnPurchaseComplete(string productId) { Report(success); }
        public void OnPurchaseFailure(string productId, UnityEngine.Purchasing.PurchaseFailureReason reason) { Report(fail); }

        void Report(System.Action outcome)
        {
            // Both callbacks are cleared before invoking, so a later complete or failure finds
            // null and reports nothing.
            success = fail = null;
            outcome?.Invoke();
        }
    }
}

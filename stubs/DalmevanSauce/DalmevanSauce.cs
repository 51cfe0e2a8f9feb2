// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Dalmevan.Sauce.Internal;
using Dalmevan.Sauce.Internal.Ads.MopubMediation;
using Dalmevan.Sauce.Internal.AppRater;
using Dalmevan.Sauce.Internal.CrossPromo.Models;
using Dalmevan.Sauce.Internal.GDPR;

/// <summary>
/// The SDK's entry point. Answers come on a later frame; settings come from the environment
/// (see DalmevanSettings).
/// </summary>
public static class DalmevanSauce
{
    private const string TAG = "DalmevanSauce";
    private const string PremiumKey = "DalmevanSauce.Premium";

    // The stand-in's own ad units for the calls below; list them in DALMEVAN_NO_FILL to get no fill.
    private const string BannerAdUnit = "dalmevan-banner";
    private const string InterstitialAdUnit = "dalmevan-interstitial";
    private const string RewardedVideoAdUnit = "dalmevan-rewarded-video";

    private static MopubBanner _banner;

    // Counts cross-promo shows and hides, so a hide cancels a show that has not answered yet.
    private static int _crossPromoRequest;

    public static void RequestGdprApplicability(Action<bool> onAnswer)
    {
        DalmevanLog.Log(TAG, "GDPR applicability requested");
        DalmevanSauceRunner.Later(() => onAnswer(DalmevanGDPR.IsGdprApplicable()));
    }

    public static string GetPlayerCohort()
    {
        return DalmevanSettings.Cohort;
    }

    public static void OnGameStarted()
    {
        DalmevanLog.Log(TAG, "Event: game started");
    }

    public static void OnGameFinished(bool won, float score)
    {
        DalmevanLog.Log(TAG, "Event: game finished (won: " + won + ", score: " + score + ")");
    }

    public static void TrackCustomEvent(string eventName, Dictionary<string, object> parameters)
    {
        string values = string.Join(", ", parameters.Select(pair => pair.Key + " = " + pair.Value));
        DalmevanLog.Log(TAG, "Event: " + eventName + " (" + values + ")");
    }

    public static void ShowBanner(Action<float> onShown)
    {
        if (IsPremium())
        {
            DalmevanLog.Log(TAG, "Premium: no banner");
            onShown(0f);
            return;
        }

        if (_banner != null)
        {
            _banner.Hide();
        }

        _banner = new MopubBanner(BannerAdUnit);
        _banner.OnAdShown += onShown;
        _banner.Show();
    }

    public static void HideBanner()
    {
        if (_banner != null)
        {
            _banner.Hide();
            _banner = null;
        }
    }

    public static void ShowInterstitial(Action onComplete)
    {
        if (IsPremium())
        {
            DalmevanLog.Log(TAG, "Premium: no interstitial");
            onComplete();
            return;
        }

        MopubInterstitial ad = new MopubInterstitial(InterstitialAdUnit, false);
        ad.OnAdLoaded += ad.Show;
        ad.OnAdFailed += onComplete;
        ad.OnComplete += onComplete;
        ad.Fetch();
    }

    /// <summary>
    /// Loads and shows a rewarded video; onComplete(true) once watched, onComplete(false) when none loads.
    /// </summary>
    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        MopubRewardedVideo ad = new MopubRewardedVideo(RewardedVideoAdUnit, false);
        ad.OnAdLoaded += ad.Show;
        ad.OnAdFailed += () => onComplete(false);
        ad.OnComplete += onComplete;
        ad.Fetch();
    }

    public static bool IsPremium()
    {
        return PlayerPrefs.GetInt(PremiumKey, 0) == 1;
    }

    public static void EnablePremium()
    {
        DalmevanLog.Log(TAG, "Premium enabled");
        PlayerPrefs.SetInt(PremiumKey, 1);
    }

    /// <summary>
    /// No store is reachable here: every purchase fails with PurchasingUnavailable.
    /// </summary>
    public static void Purchase(string productId)
    {
        DalmevanLog.Log(TAG, "Purchase of " + productId + " requested: no store available");
        DalmevanSauceRunner.Later(() =>
        {
            foreach (IPurchaseDelegate purchaseDelegate in DalmevanSauceRunner.Instance.PurchaseDelegates)
            {
                purchaseDelegate.OnPurchaseFailure(productId, PurchaseFailureReason.PurchasingUnavailable);
            }
        });
    }

    public static void RestorePurchases()
    {
        DalmevanLog.Log(TAG, "Restore purchases: nothing to restore");
    }

    /// <summary>
    /// Empty: no store has priced anything.
    /// </summary>
    public static string GetLocalizedProductPrice(string productId)
    {
        return string.Empty;
    }

    public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
    {
        DalmevanLog.Log(TAG, "Purchase delegate registered");
        DalmevanSauceRunner.Instance.PurchaseDelegates.Add(purchaseDelegate);
        DalmevanSauceRunner.Later(() => purchaseDelegate.OnInitializeFailure(InitializationFailureReason.PurchasingUnavailable));
    }

    public static void TryToShowAppRater()
    {
        DalmevanLog.Log(TAG, "Trying to show the app rater");
        AppRater.ForceShow();
    }

    public static void ShowGDPRSettings(Action onClosed)
    {
        DalmevanLog.Log("GDPR", "Settings shown");
        DalmevanSauceRunner.Later(() =>
        {
            DalmevanLog.Log("GDPR", "Settings closed");
            if (onClosed != null)
            {
                onClosed();
            }
        });
    }

    /// <summary>
    /// On a later frame: with a campaign (DALMEVAN_CROSSPROMO_GAME) caches it under
    /// temporaryCachePath/DalmevanAds and calls onShown; without one calls onFailed.
    /// </summary>
    public static void ShowCrossPromo(Action<AssetModel> onShown, Action onFailed)
    {
        DalmevanLog.Log("CrossPromo", "Cross-promo requested");
        int request = ++_crossPromoRequest;

        DalmevanSauceRunner.Later(() =>
        {
            if (request != _crossPromoRequest)
            {
                return;
            }

            string game = DalmevanSettings.CrossPromoGame;
            if (game == null)
            {
                DalmevanLog.Log("CrossPromo", "No campaign");
                onFailed();
                return;
            }

            string cacheDir = Path.Combine(Application.temporaryCachePath, "DalmevanAds");
            Directory.CreateDirectory(cacheDir);
            File.WriteAllText(Path.Combine(cacheDir, "campaign.txt"), game);

            DalmevanLog.Log("CrossPromo", "Cross-promo shown: " + game);
            onShown(new AssetModel { game = new GameModel { name = game } });
        });
    }

    public static void HideCrossPromo()
    {
        _crossPromoRequest++;
        DalmevanLog.Log("CrossPromo", "Cross-promo hidden");
    }
}

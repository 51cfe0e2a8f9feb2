/*
 * Test screen that exposes DalmevanSauce calls as button handlers, each logging its callback under
 * TAG. The calls cover game start and finish, custom events, banner, interstitial and rewarded
 * video display, premium state, purchases, the app rater and GDPR popups. Awake caps the frame
 * rate and logs GDPR applicability twice: as currently known and as later delivered by the async
 * request. Awake also registers TestPurchaseDelegate so store and purchase results get logged.
 * Start shows the player's cohort.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Dalmevan.Sauce.Internal;
using Dalmevan.Sauce.Internal.Ads;
using Dalmevan.Sauce.Internal.AppRater;
using Dalmevan.Sauce.Internal.GDPR;

public class DalmevanSauceTester : MonoBehaviour
{
    private const string TAG = "DalmevanSauceTester";

    [SerializeField]
    private Text _cohortText;

    private bool _bannerShown;

    private void Awake()
    {
        Application.targetFrameRate = 60;

        DalmevanLog.Log(TAG, "GDPR Applicable current: " + DalmevanGDPR.IsGdprApplicable());
        // The current value is logged first and the callback logs what the request returns, so the
        // two lines can differ.
        DalmevanSauce.RequestGdprApplicability((is_applicable) =>
        {
            DalmevanLog.Log(TAG, "GDPR Applicable received: " + is_applicable);
        });

        // Simple Purchase Observer
        DalmevanSauce.RegisterPurchaseDelegate(new TestPurchaseDelegate());
    }

    void Start()
    {
        // A null cohort is shown as "None / Control".
        _cohortText.text = "Cohort : " + (DalmevanSauce.GetPlayerCohort() == null ? "None / Control" : DalmevanSauce.GetPlayerCohort());
    }

    public void StartGame()
    {
        DalmevanLog.Log(TAG, "Starting game");
        DalmevanSauce.OnGameStarted();
    }

    public void FinishGame()
    {
        DalmevanLog.Log(TAG, "Finishing game");
        // Random outcome for testing: Random.value lies in [0,1], so the first argument is true
        // about half the time and the score ranges from 0 to 100.
        DalmevanSauce.OnGameFinished(Random.value > 0.5, Random.value * 100);
    }

    public void CustomEvent()
    {
        Dictionary<string, object> customEvents = new Dictionary<string, object>();
        customEvents["Test Int"] = 123;
        customEvents["Test String"] = "A string value";
        customEvents["Test Float"] = 123.456f;

        DalmevanSauce.TrackCustomEvent("My custom event", customEvents);
    }

    public void ToggleBanner()
    {
        if (_bannerShown)
        {
            DalmevanSauce.HideBanner();
        }

        else
        {
            DalmevanSauce.ShowBanner(height =>
            {
                DalmevanLog.Log(TAG, "BANNER DISPLAYED (Toggle): " + height);
            });
        }

        // The flag flips when the call is made, not when the display callback fires, so it tracks
        // requests.
        _bannerShown = !_bannerShown;
    }

    public void ShowBanner()
    {
        DalmevanSauce.ShowBanner(height =>
        {
            DalmevanLog.Log(TAG, "BANNER DISPLAYED: " + height);
        });

        // Keeps ToggleBanner in step, so the next toggle hides the banner.
        _bannerShown = true;
    }

    public void ShowInterstitial()
    {
        DalmevanSauce.ShowInterstitial(() =>
        {
            DalmevanLog.Log(TAG, "INTERSTITIAL COMPLETE");
        });
    }

    public void ShowRewardedVideo()
    {
        DalmevanSauce.ShowRewardedVideo(watched =>
        {
            DalmevanLog.Log(TAG, "REWARDEDVIDEO COMPLETE (watched : " + watched + ")");
        });
    }

    public void TogglePremium()
    {
        if (DalmevanSauce.IsPremium())
        {
            // This branch removes the PlayerPrefs entry directly; the other branch goes through
            // the SDK's EnablePremium.
            PlayerPrefs.DeleteKey("DalmevanSauce.Premium");
        }

        else
        {
            DalmevanSauce.EnablePremium();
        }
    }

    public void Purchase()
    {
        // This product id is the same one TestPurchaseDelegate prices when the store initializes.
        DalmevanSauce.Purchase("io.dalmevan.iap.nonconsumable");
    }

    public void RestorePurchases()
    {
        DalmevanSauce.RestorePurchases();
    }

    // Simulate developer override
    public void EnablePremium()
    {
        DalmevanSauce.EnablePremium();
    }

    public void TryToShowAppRater()
    {
        DalmevanSauce.TryToShowAppRater();
    }

    public void ShowAppRater()
    {
        AppRater.ForceShow();
    }

    public void ShowGDPRPopup(int index)
    {
        DalmevanGDPR.ShowPopup(index);
    }

    public void ShowGDPRSettings()
    {
        DalmevanSauce.ShowGDPRSettings(() =>
        {
            DalmevanLog.Log(TAG, "Settings has been closed.");
        });
    }
}

/// <summary>
/// Logs store initialization and purchase outcomes; a successful initialization also logs the
/// localized price of the test product.
/// </summary>
internal class TestPurchaseDelegate : IPurchaseDelegate
{
    private const string TAG = "DalmevanSauceTesterPurchaseDelegate";

    public void OnInitializeSuccess()
    {
        DalmevanLog.Log(TAG, "Initialize Success");
        DalmevanLog.Log(TAG, "Price of IAP: " + DalmevanSauce.GetLocalizedProductPrice("io.dalmevan.iap.nonconsumable"));
    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {
        DalmevanLog.Log(TAG, "Initialize failure : " + reason);
    }

    public void OnPurchaseComplete(string productId)
    {
        DalmevanLog.Log(TAG, "Purchase is complete for product : " + productId);
    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {
        DalmevanLog.Log(TAG, "Purchase failed for product : " + productId + " (reason : " + reason + ")");
    }
}

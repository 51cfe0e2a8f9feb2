/*
 * One row of the ad test panel for a single network. SetAds stores the network name and three ad
 * unit ids, labels the row, and creates a test wrapper for each non-empty unit bound to its
 * button. Banner, Interstitial and RewardedVideo stay null for formats whose id is empty, and
 * callers check that to skip them.
 */
using UnityEngine;
using UnityEngine.UI;
using Dalmevan.Sauce.Internal.Ads;

public class NetworkAdsButtons : MonoBehaviour
{
    [SerializeField]
    private Text label;

    [SerializeField]
    private Button bannerBtn, fsBtn, rvBtn;

    public BannerAdTest Banner;
    public InterstitialAdTest Interstitial;
    public RewardedVideoAdTest RewardedVideo;

    private string _networkName;
    private string _bannerAdUnit;
    private string _interstitialAdUnit;
    private string _rewardedAdUnit;

    public void SetAds(string networkName, string bannerAdUnit, string intersAdUnit, string videoAdUnit)
    {
        _networkName = networkName;
        _bannerAdUnit = bannerAdUnit;
        _interstitialAdUnit = intersAdUnit;
        _rewardedAdUnit = videoAdUnit;

        label.text = _networkName;

        InitAdUnits();
    }

    private void InitAdUnits()
    {
        bannerBtn.interactable = true;
        fsBtn.interactable = true;
        rvBtn.interactable = true;

        // An empty id disables the button and leaves the wrapper null. The banner button only
        // fetches; the other two use FetchOrShow, so one button fetches, cancels or shows.
        if (_bannerAdUnit == string.Empty)
        {
            bannerBtn.interactable = false;
        }
        else
        {
            Banner = new BannerAdTest(_bannerAdUnit, _networkName, bannerBtn);
            // Each call adds a listener without removing earlier ones, so calling SetAds again
            // would make one tap run the handler twice.
            bannerBtn.onClick.AddListener(() => Banner.FetchAd());
        }

        if (_interstitialAdUnit == string.Empty)
        {
            fsBtn.interactable = false;
        }
        else
        {
            Interstitial = new InterstitialAdTest(_interstitialAdUnit, _networkName, fsBtn);
            fsBtn.onClick.AddListener(() => Interstitial.FetchOrShow());
        }

        if (_rewardedAdUnit == string.Empty)
        {
            rvBtn.interactable = false;
        }
        else
        {
            RewardedVideo = new RewardedVideoAdTest(_rewardedAdUnit, _networkName, rvBtn);
            rvBtn.onClick.AddListener(() => RewardedVideo.FetchOrShow());
        }
    }
}

/*
 * Builds the ad test panel at startup and can fetch every configured ad in sequence. Start sorts
 * the network assets by name and drops those removed by the debug filter or with no units for the
 * current platform. It then instantiates one NetworkAdsButtons row per remaining network and keeps
 * those rows in _networkAdsButtons. The load-all button runs a coroutine over the rows that
 * fetches banner, interstitial and rewarded video one at a time, waiting for each to stop loading
 * before moving on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dalmevan.Sauce.Internal;
using Dalmevan.Sauce.Internal.Ads;

public class DalmevanAdsTester : MonoBehaviour
{
    [SerializeField]
    private Transform _adsContainer;

    [SerializeField]
    private NetworkAdsButtons _adsPrefab;

    [SerializeField]
    [Tooltip("If not empty, only the listed ad networks will be tested. Not case sensitive, list separated by spaces")]
    private string _adNetworkDebugFilter;

    [SerializeField]
    private Button _loadAllAdsButton;

    private bool _isLoadingAllAds;

    [SerializeField]
    private List<NetworkTestAdUnits> _networkTestAdUnits;

    /// <summary>
    /// Filled by InitNetworkAdsButtons in sorted, filtered order, which is also the order
    /// FetchAdsCoroutine fetches in.
    /// </summary>
    private List<NetworkAdsButtons> _networkAdsButtons;

    private static void _enableAppLovinTestMode()
    {
    }

    private void Start()
    {
        _enableAppLovinTestMode();
        InitNetworkAdsButtons();

        _loadAllAdsButton.onClick.AddListener(LoadAllAds);
    }

    private void LoadAllAds()
    {
        // Kept disabled for the whole run so a second tap can't start an overlapping coroutine;
        // the end of FetchAdsCoroutine turns it back on.
        _loadAllAdsButton.interactable = false;

        StartCoroutine(FetchAdsCoroutine());
    }

    private IEnumerator FetchAdsCoroutine()
    {
        // Only one request is pending at a time, because each format is awaited before the next
        // begins. For the interstitial and rewarded wrappers the wait ends on a load, a failure or
        // a tap that cancels. A null field means the row had no unit for that format.
        foreach (NetworkAdsButtons network in _networkAdsButtons)
        {
            if (network.Banner != null)
            {
                network.Banner.FetchAd();

                while (network.Banner.IsLoading())
                {
                    yield return null;
                }
            }

            if (network.Interstitial != null)
            {
                network.Interstitial.FetchAd();

                while (network.Interstitial.IsLoading())
                {
                    yield return null;
                }
            }

            if (network.RewardedVideo != null)
            {
                network.RewardedVideo.FetchAd();

                while (network.RewardedVideo.IsLoading())
                {
                    yield return null;
                }
            }
        }

        _loadAllAdsButton.interactable = true;
    }

    private void InitNetworkAdsButtons()
    {
        _networkAdsButtons = new List<NetworkAdsButtons>();

        // The serialized list is sorted in place, ignoring case, so rows appear alphabetically
        // whatever the capitalisation of NetworkName.
        _networkTestAdUnits.Sort((a, b) =>
            string.Compare(a.NetworkName, b.NetworkName, System.StringComparison.OrdinalIgnoreCase));

        foreach(NetworkTestAdUnits network in _networkTestAdUnits)
        {
            // The filter is a substring test on the lowercased filter text. With filter "alpha
            // beta", a network named "Beta" passes and one named "Gamma" is skipped. An empty
            // filter lets every network through.
            if ((_adNetworkDebugFilter != string.Empty && !_adNetworkDebugFilter.ToLower().Contains(network.NetworkName.ToLower())) 
                || network.GetPlatformAdUnits().IsEmpty())
            {
                continue;
            }

            CreateButtonsFromAdUnits(network.NetworkName, network.GetPlatformAdUnits());
        }
    }

    private void CreateButtonsFromAdUnits(string label, AdUnits adUnits)
    {
        if(adUnits == null)
        {
            return;
        }

        NetworkAdsButtons networkAdsButtons = Instantiate(_adsPrefab);

        // Passing false keeps the prefab's local layout values rather than its world position, so
        // the container arranges the row.
        networkAdsButtons.transform.SetParent(_adsContainer, false);

        networkAdsButtons.SetAds(
            label,
            adUnits.BannerAdUnit,
            adUnits.InterstitialAdUnit,
            adUnits.RewardedVideoAdUnit
        );

        _networkAdsButtons.Add(networkAdsButtons);
    }
}

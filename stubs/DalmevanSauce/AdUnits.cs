// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using System;

namespace Dalmevan.Sauce.Internal.Ads
{
    [Serializable]
    public class AdUnits
    {
        public string BannerAdUnit;
        public string InterstitialAdUnit;
        public string RewardedVideoAdUnit;

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(BannerAdUnit)
                && string.IsNullOrEmpty(InterstitialAdUnit)
                && string.IsNullOrEmpty(RewardedVideoAdUnit);
        }
    }
}

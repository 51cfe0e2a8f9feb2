// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using System;

namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
    public class MopubInterstitial : MopubFullscreenAd
    {
        public event Action OnComplete;

        /// <param name="autoFetch">The callers pass false; fetching on their own is not stood in for.</param>
        public MopubInterstitial(string adUnit, bool autoFetch) : base("interstitial", adUnit)
        {
        }

        protected override void Complete()
        {
            DalmevanLog.Log("MopubInterstitial", "interstitial " + _adUnit + " closed");
            OnComplete?.Invoke();
        }
    }
}

// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using System;

namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
    public class MopubRewardedVideo : MopubFullscreenAd
    {
        public event Action<bool> OnComplete;

        /// <param name="autoFetch">The callers pass false; fetching on their own is not stood in for.</param>
        public MopubRewardedVideo(string adUnit, bool autoFetch) : base("rewarded video", adUnit)
        {
        }

        protected override void Complete()
        {
            DalmevanLog.Log("MopubRewardedVideo", "rewarded video " + _adUnit + " watched to the end");
            OnComplete?.Invoke(true);
        }
    }
}

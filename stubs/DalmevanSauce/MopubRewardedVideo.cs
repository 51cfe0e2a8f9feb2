// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using System;

namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
    public class MopubRewardedVideo
    {
        private const string TAG = "MopubRewardedVideo";

        protected string _adUnit;

        private bool _autoFetch;
        private bool _loaded;

        public event Action OnAdLoaded;
        public event Action OnAdFailed;
        public event Action<bool> OnComplete;

        /// <param name="autoFetch">Fetch now and again after each show.</param>
        public MopubRewardedVideo(string adUnit, bool autoFetch)
        {
            _adUnit = adUnit;
            _autoFetch = autoFetch;

            if (_autoFetch)
            {
                Fetch();
            }
        }

        /// <summary>
        /// Loads on a later frame: IsLoaded and OnAdLoaded, or OnAdFailed when the unit gets no fill.
        /// </summary>
        public void Fetch()
        {
            DalmevanLog.Log(TAG, "Fetching rewarded video " + _adUnit);

            DalmevanSauceRunner.Later(() =>
            {
                if (DalmevanSettings.IsNoFill(_adUnit))
                {
                    DalmevanLog.Log(TAG, "Rewarded video " + _adUnit + " failed: no fill");
                    OnAdFailed?.Invoke();
                }
                else
                {
                    _loaded = true;
                    DalmevanLog.Log(TAG, "Rewarded video " + _adUnit + " loaded");
                    OnAdLoaded?.Invoke();
                }
            });
        }

        /// <summary>
        /// Shows the loaded ad, which is watched to the end on a later frame (OnComplete(true)).
        /// </summary>
        public void Show()
        {
            if (!_loaded)
            {
                DalmevanLog.Log(TAG, "Rewarded video " + _adUnit + " not loaded");
                return;
            }

            _loaded = false;
            DalmevanLog.Log(TAG, "Showing rewarded video " + _adUnit);

            DalmevanSauceRunner.Later(() =>
            {
                DalmevanLog.Log(TAG, "Rewarded video " + _adUnit + " watched to the end");
                OnComplete?.Invoke(true);

                if (_autoFetch)
                {
                    Fetch();
                }
            });
        }

        public bool IsLoaded()
        {
            return _loaded;
        }
    }
}

// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using System;

namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
    public class MopubBanner
    {
        private const string TAG = "MopubBanner";
        private const float Height = 50f;

        protected string _adUnit;

        private bool _wanted;

        public event Action<float> OnAdShown;
        public event Action OnAdFailed;

        public MopubBanner(string adUnit)
        {
            _adUnit = adUnit;
        }

        /// <summary>
        /// Loads the banner; on a later frame it shows (OnAdShown) or fails (OnAdFailed: no fill, or
        /// hidden before it loaded).
        /// </summary>
        public void Show()
        {
            DalmevanLog.Log(TAG, "Loading banner " + _adUnit);
            _wanted = true;

            DalmevanSauceRunner.Later(() =>
            {
                if (!_wanted)
                {
                    DalmevanLog.Log(TAG, "Banner " + _adUnit + " hidden before it loaded");
                    OnAdFailed?.Invoke();
                }
                else if (DalmevanSettings.IsNoFill(_adUnit))
                {
                    _wanted = false;
                    DalmevanLog.Log(TAG, "Banner " + _adUnit + " failed: no fill");
                    OnAdFailed?.Invoke();
                }
                else
                {
                    DalmevanLog.Log(TAG, "Banner " + _adUnit + " shown (height " + Height + ")");
                    OnAdShown?.Invoke(Height);
                }
            });
        }

        public void Hide()
        {
            DalmevanLog.Log(TAG, "Banner " + _adUnit + " hidden");
            _wanted = false;
        }
    }
}

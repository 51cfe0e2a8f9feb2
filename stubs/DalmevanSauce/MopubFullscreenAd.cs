// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using System;

namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
    /// <summary>
    /// What the interstitial and the rewarded video share: a fetch loads on a later frame (or fails
    /// when the unit gets no fill), and a show of a loaded ad completes on a later frame.
    /// </summary>
    public abstract class MopubFullscreenAd
    {
        private readonly string _kind;
        private bool _loaded;

        protected string _adUnit;

        public event Action OnAdLoaded;
        public event Action OnAdFailed;

        protected MopubFullscreenAd(string kind, string adUnit)
        {
            _kind = kind;
            _adUnit = adUnit;
        }

        public void Fetch()
        {
            DalmevanLog.Log(GetType().Name, "Fetching " + _kind + " " + _adUnit);

            DalmevanSauceRunner.Later(() =>
            {
                if (DalmevanSettings.IsNoFill(_adUnit))
                {
                    DalmevanLog.Log(GetType().Name, _kind + " " + _adUnit + " failed: no fill");
                    OnAdFailed?.Invoke();
                }
                else
                {
                    _loaded = true;
                    DalmevanLog.Log(GetType().Name, _kind + " " + _adUnit + " loaded");
                    OnAdLoaded?.Invoke();
                }
            });
        }

        public void Show()
        {
            if (!_loaded)
            {
                DalmevanLog.Log(GetType().Name, _kind + " " + _adUnit + " not loaded");
                return;
            }

            _loaded = false;
            DalmevanLog.Log(GetType().Name, "Showing " + _kind + " " + _adUnit);
            DalmevanSauceRunner.Later(Complete);
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        protected abstract void Complete();
    }
}

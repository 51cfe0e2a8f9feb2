/*
 * Drives one test button per banner network. FetchAd hides the previously fetched banner, starts a
 * benchmark keyed by the network name plus "Banner", calls Show and marks the test as loading. The
 * failed and shown handlers registered in the constructor end that loading state, store the
 * benchmark result and repaint the button. The button colour and label then show the state, the
 * success and attempt counts, and the measured time.
 */
using UnityEngine;
using UnityEngine.UI;
using Dalmevan.Sauce.Internal.Ads.MopubMediation;

namespace Dalmevan.Sauce.Internal.Ads
{
    public class BannerAdTest : MopubBanner
    {
        /// <summary>
        /// Shared by all instances. It holds whichever instance last ran FetchAd, so each new fetch
        /// can call Hide on the previous one first.
        /// </summary>
        private static BannerAdTest _lastBannerLoaded = null;

        private int _loadedCount = 0;
        private int _fetchAttempts = 0;
        private BenchmarkResult _benchmarkResult = null;
        private string _network;

        private Button _button;
        private Image _image;
        private Text _text;

        private bool _isLoading = false;

        public BannerAdTest(string adUnit, string network, Button btn)
            : base(adUnit)
        {
            _network = network;
            _button = btn;

            _image = _button.GetComponent<Image>();
            _text = _button.GetComponentInChildren<Text>();

            OnAdFailed += delegate
            {
                // Callbacks that arrive while no fetch is pending are ignored, so late or repeated
                // events leave the counts and the result unchanged.
                if (!_isLoading)
                {
                    return;
                }

                _isLoading = false;

                Debug.Log("[Test] Banner failed for " + _network);
                _benchmarkResult = FPSGraph.GetBenchmarkResult(_network + "Banner");
                UpdateUI();
            };

            OnAdShown += delegate (float height)
            {
                if (!_isLoading)
                {
                    return;
                }

                _loadedCount++;
                _isLoading = false;

                Debug.Log("[Test] Banner loaded for " + _network);
                _benchmarkResult = FPSGraph.GetBenchmarkResult(_network + "Banner");
                UpdateUI();
            };
        }

        private Color Color { set { _image.color = value; } }
        private string Text { set { _text.text = value; } }

        public void FetchAd()
        {
            // A fetch requested while one is pending is dropped, so _fetchAttempts counts only
            // fetches that actually started.
            if (_isLoading)
            {
                return;
            }

            Debug.Log("[Test] Banner Fetched for " + _network + " (" + _adUnit + ")");

            _fetchAttempts++;
            _isLoading = true;

            if (_lastBannerLoaded != null)
            {
                _lastBannerLoaded.Hide();
            }

            // This is set before the outcome is known, so a banner that failed is still hidden by
            // the next fetch.
            _lastBannerLoaded = this;

            FPSGraph.StartBenchmark(_network + "Banner");

            Show();
            UpdateUI();
        }

        public bool IsLoading()
        {
            return _isLoading;
        }

        private void UpdateUI()
        {
            // Blue means a fetch is pending, green means at least one load has succeeded, and red
            // means none has succeeded so far.
            if (_isLoading)
            {
                Color = Color.blue;
            }
            else if (_loadedCount > 0)
            {
                Color = Color.green;
            }
            else
            {
                Color = Color.red;
            }

            float time = -1f;
            if (_benchmarkResult != null)
            {
                // Rounds to two decimals, for example 1.2345 → 123.45 → 123 → 1.23. The time stays
                // at -1 until a result exists.
                time = Mathf.RoundToInt(_benchmarkResult.Time * 100f) / 100f;
            }

            // A label reads like "2/3 1.23s", meaning successes out of attempts and then the last
            // benchmark time.
            Text = _loadedCount + "/" + _fetchAttempts + " " + time + "s";
        }
    }
}

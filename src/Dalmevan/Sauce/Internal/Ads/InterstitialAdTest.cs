/*
 * Turns one mediated interstitial ad unit into a test harness that drives a single UI button.
 * FetchAd starts a benchmark keyed by the network name plus "Interstitial", requests the ad, marks
 * the wrapper as loading and repaints. The load and failure callbacks close that benchmark, clear
 * the flag and repaint again. FetchOrShow gives the one button three meanings: show a ready ad,
 * cancel a pending fetch, or start a new one. _isLoading is the state every path shares, and both
 * result callbacks ignore anything that arrives while it is false.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Dalmevan.Sauce.Internal;
using Dalmevan.Sauce.Internal.Ads;
using Dalmevan.Sauce.Internal.Ads.MopubMediation;
using Dalmevan.Sauce.Internal.CrossPromo;
using Dalmevan.Sauce.Internal.GDPR;

namespace Dalmevan.Sauce.Internal.Ads
{
    public class InterstitialAdTest : MopubInterstitial
    {
        /// <summary>
        /// Counts successful loads only. Failures and cancelled fetches never raise it, so the
        /// label's "loaded/attempts" pair reads as a success ratio.
        /// </summary>
        private int _loadedCount;
        private int _fetchAttempts;
        private BenchmarkResult _benchmarkResult;
        private string _network;
        private bool _isLoading;

        private Button _button;
        private Image _image;
        private Text _text;

        public InterstitialAdTest(string adUnit, string network, Button btn) : base(adUnit, false)
        {
            _network = network;

            _button = btn;
            _image = _button.GetComponent<Image>();
            _text = _button.GetComponentInChildren<Text>();

            OnAdLoaded += () =>
            {
                // A result that arrives after FetchOrShow cancelled the fetch is dropped, so it
                // neither counts as a load nor reads the benchmark.
                if (!_isLoading)
                {
                    return;
                }

                _loadedCount++;
                _isLoading = false;

                Debug.Log(
                    String.Format("[Test] Interstitial loaded for {0}", _network)
                );

                // The key must match the one StartBenchmark got in FetchAd, or the lookup throws.
                _benchmarkResult = FPSGraph.GetBenchmarkResult(_network + "Interstitial");

                UpdateUI();
            };

            OnAdFailed += () =>
            {
                if (!_isLoading)
                {
                    return;
                }

                _isLoading = false;

                Debug.Log(
                    String.Format("[Test] Interstitial failed for {0}", _network)
                );

                _benchmarkResult = FPSGraph.GetBenchmarkResult(_network + "Interstitial");

                UpdateUI();
            };

            OnComplete += () =>
            {
                Debug.Log(
                    String.Format("[Test] Interstitial completed for {0}",
                        _network)
                );

                UpdateUI();
            };
        }

        private Color Color
        {
            set => _image.color = value;
        }

        private string Text
        {
            set => _text.text = value;
        }

        public void FetchAd()
        {
            // A second tap while a request is pending does nothing, so attempts are not counted
            // twice.
            if (_isLoading)
            {
                return;
            }

            _fetchAttempts++;
            _isLoading = true;

            FPSGraph.StartBenchmark(_network + "Interstitial");
            Fetch();
            UpdateUI();
        }

        public void FetchOrShow()
        {
            if (IsLoaded())
            {
                Show();
            }
            else if (IsLoading())
            {
                // The cancel only clears the flag; the pending request's eventual callback then
                // hits the guards above and is discarded.
                _isLoading = false;

                UpdateUI();
            }
            else
            {
                FetchAd();
            }
        }

        public bool IsLoading()
        {
            return _isLoading;
        }

        /// <summary>
        /// Blue while loading; green if a load has succeeded and IsLoaded is true now; yellow if an
        /// earlier load succeeded but IsLoaded now reports false; red if no load has succeeded yet.
        /// </summary>
        private void UpdateUI()
        {
            if (_isLoading)
            {
                Color = Color.blue;
            }
            else if (_loadedCount > 0)
            {
                if (IsLoaded())
                {
                    Color = Color.green;
                }
                else
                {
                    Color = Color.yellow;
                }
            }
            else
            {
                Color = Color.red;
            }

            // A value of -1 means no fetch has finished yet. For example, a 3.14159 s result
            // becomes RoundToInt(314.159) = 314, then 3.14, shown as "2/3 3.14s".
            float time = -1;

            if (_benchmarkResult != null)
            {
                time = Mathf.RoundToInt(_benchmarkResult.Time * 100) / 100f;
            }

            Text = String.Format(
                "{0}/{1} {2}s",
                _loadedCount,
                _fetchAttempts,
                time
            );
        }
    }
}

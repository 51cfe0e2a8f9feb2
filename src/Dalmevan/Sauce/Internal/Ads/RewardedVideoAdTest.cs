/*
 * Turns one mediated rewarded video ad unit into a test harness that drives a single UI button.
 * FetchAd opens a benchmark under the network name plus "RewardedVideo", requests the ad and marks
 * the wrapper as loading. The load and failure callbacks close the benchmark, clear that flag and
 * repaint. The completion callback stores whether the last video counted as watched and shows it
 * on a second label line. FetchOrShow shows a ready ad, cancels a pending fetch or starts a new
 * one, and results arriving while not loading are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dalmevan.Sauce.Internal.Ads;
using Dalmevan.Sauce.Internal.Ads.MopubMediation;

namespace Dalmevan.Sauce.Internal.Ads
{
    public class RewardedVideoAdTest : MopubRewardedVideo
    {
        private int _loadedCount;
        private int _fetchAttempts;
        private BenchmarkResult _benchmarkResult;
        /// <summary>
        /// Holds the flag from the most recent completion callback. It starts false and is printed
        /// as "True" or "False" under the counts.
        /// </summary>
        private bool _lastCompleted;
        private string _network;
        private bool _isLoading;

        private Button _button;
        private Image _image;
        private Text _text;

        public RewardedVideoAdTest(string adUnit, string network, Button btn) : base(adUnit, false)
        {
            _network = network;

            _button = btn;
            _image = _button.GetComponent<Image>();
            _text = _button.GetComponentInChildren<Text>();

            OnAdLoaded += () =>
            {
                // Drops results of a fetch that FetchOrShow already cancelled, so they don't count
                // or touch the benchmark.
                if (!_isLoading)
                {
                    return;
                }

                _loadedCount++;
                _isLoading = false;

                Debug.Log(
                    String.Format("[Test] Rewarded video loaded for {0}", _network)
                );

                _benchmarkResult = FPSGraph.GetBenchmarkResult(_network + "RewardedVideo");

                UpdateUI();
            };

            OnAdFailed += () =>
            {
                if (!_isLoading)
                {
                    return;
                }

                Debug.Log(
                    String.Format("[Test] Rewarded video failed for {0}", _network)
                );

                // Same key as StartBenchmark in FetchAd. A failed fetch still records its
                // duration, so the label shows how long the failure took.
                _benchmarkResult = FPSGraph.GetBenchmarkResult(_network + "RewardedVideo");

                _isLoading = false;

                UpdateUI();
            };

            OnComplete += completed =>
            {
                Debug.Log(
                    String.Format("[Test] Rewarded video completed for {0}: {1}",
                        _network, completed)
                );

                // Only the display changes here; the load count and attempt count are left as they
                // were.
                _lastCompleted = completed;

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
            if (_isLoading)
            {
                return;
            }

            _fetchAttempts++;
            _isLoading = true;

            FPSGraph.StartBenchmark(_network + "RewardedVideo");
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
                // Only the local flag is cleared, so the pending request's callback is later
                // ignored by the guards.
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
        /// Blue while loading; green if some load succeeded and IsLoaded is true now; yellow if a
        /// load succeeded before but IsLoaded is now false; red if nothing has loaded yet.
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

            // -1 until a benchmark has been read. 2.456 s becomes RoundToInt(245.6) = 246, then
            // 2.46.
            float time = -1;

            if (_benchmarkResult != null)
            {
                time = Mathf.RoundToInt(_benchmarkResult.Time * 100) / 100f;
            }

            // The completion flag is appended to the format string itself, giving for example "1/2
            // 2.46s" followed by "False" on a new line.
            Text = String.Format(
                "{0}/{1} {2}s" + Environment.NewLine + _lastCompleted,
                _loadedCount,
                _fetchAttempts,
                time
            );
        }
    }
}

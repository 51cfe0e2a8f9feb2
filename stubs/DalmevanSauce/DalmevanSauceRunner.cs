// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalmevan.Sauce.Internal
{
    /// <summary>
    /// The SDK's hidden object: runs queued answers on a later frame and holds the purchase delegates.
    /// Made on first use, and again after the world was reset.
    /// </summary>
    internal class DalmevanSauceRunner : MonoBehaviour
    {
        private static DalmevanSauceRunner _instance;

        private readonly List<KeyValuePair<int, Action>> _queue = new List<KeyValuePair<int, Action>>();

        public readonly List<IPurchaseDelegate> PurchaseDelegates = new List<IPurchaseDelegate>();

        public static DalmevanSauceRunner Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("DalmevanSauce");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<DalmevanSauceRunner>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Runs the action on a frame after the current one.
        /// </summary>
        public static void Later(Action action)
        {
            Instance._queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        private void Update()
        {
            int frame = Time.frameCount;
            List<KeyValuePair<int, Action>> due = _queue.FindAll(item => item.Key < frame);
            _queue.RemoveAll(item => item.Key < frame);

            foreach (KeyValuePair<int, Action> item in due)
            {
                item.Value();
            }
        }
    }
}

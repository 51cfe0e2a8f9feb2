// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using UnityEngine;

namespace Dalmevan.Sauce.Internal
{
    public static class DalmevanLog
    {
        public static void Log(string tag, string message)
        {
            Debug.Log("[" + tag + "] " + message);
        }
    }
}

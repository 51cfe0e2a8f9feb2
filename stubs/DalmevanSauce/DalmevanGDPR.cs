// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
namespace Dalmevan.Sauce.Internal.GDPR
{
    public static class DalmevanGDPR
    {
        public static bool IsGdprApplicable()
        {
            return DalmevanSettings.GdprApplicable;
        }

        public static void ShowPopup(int index)
        {
            DalmevanLog.Log("GDPR", "Popup " + index + " shown");
        }
    }
}

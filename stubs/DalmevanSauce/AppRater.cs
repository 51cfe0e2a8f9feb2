// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
namespace Dalmevan.Sauce.Internal.AppRater
{
    public static class AppRater
    {
        public static void ForceShow()
        {
            DalmevanLog.Log("AppRater", "App rater shown");
        }
    }
}

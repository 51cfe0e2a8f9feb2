// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
namespace Dalmevan.Sauce.Internal.CrossPromo.Models
{
    /// <summary>
    /// A cross-promo campaign: the promoted game.
    /// </summary>
    public class AssetModel
    {
        public GameModel game;
    }

    public class GameModel
    {
        public string name;
    }
}

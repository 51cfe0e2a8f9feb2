// Stand-in for the publisher's SDK (ads, analytics, store, GDPR, app rater, cross-promo), which isn't available here.
using UnityEngine.Purchasing;

public interface IPurchaseDelegate
{
    void OnInitializeSuccess();

    void OnInitializeFailure(InitializationFailureReason reason);

    void OnPurchaseComplete(string productId);

    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

/*
 * Completed purchase result that carries a product id and is closed by calling FinishPurchase.
 */
namespace GoogleMobileAds.Api
{
    public interface IInAppPurchaseResult
    {
        string ProductId { get; }

        void FinishPurchase();
    }
}

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents an object that can process custom IAPs
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Handle the specified IAP.
        /// </summary>
        /// <param name="purchase">IAP transaction.</param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}

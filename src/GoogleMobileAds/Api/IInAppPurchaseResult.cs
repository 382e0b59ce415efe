namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Describes an object representing the results of a completed IAP transaction.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId
        {
            get;
        }

        /// <summary>
        /// Finishes the purchase.
        /// </summary>
        void FinishPurchase();
    }
}

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents an object that processes default IAP formatted assets.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes the completed IAP transaction.
        /// </summary>
        /// <param name="result">IAP transaction result.</param>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        /// <summary>
        /// Checks if the IAP transaction is valid. Return false if
        /// the IAP should not happen.
        /// </summary>
        /// <returns><c>true</c>, if IAP is valid, <c>false</c> otherwise.</returns>
        /// <param name="sku">Product id for IAP submitted to the store.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Gets the android public key.
        /// </summary>
        /// <value>The android public key.</value>
        string AndroidPublicKey {
            get;
        }
    }
}

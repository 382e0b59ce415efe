namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the resolution of a IAP transaction.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// The purchase failed for some reason and has an error message.
        /// </summary>
        Failure,

        /// <summary>
        /// The purchase was successful.
        /// </summary>
        Success,

        /// <summary>
        /// The purchase was cancelled by the user.
        /// </summary>
        Cancelled,

        /// <summary>
        /// The developer recognized the product id, but the product was not available for purchase.
        /// </summary>
        InvalidProduct
    }

    /// <summary>
    /// Represents custom creative units that handle IAP.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>The product ID tied to this transaction.</value>
        string ProductId
        {
            get;
        }

        /// <summary>
        /// Records how this transaction was handled.
        /// </summary>
        /// <param name="resolution">The resolution type of this transaction. </param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}

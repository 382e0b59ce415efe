namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Describes the type of native ad object to be returned by AdLoader.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom native ad.
        /// </summary>
        CustomTemplate,
    }
}

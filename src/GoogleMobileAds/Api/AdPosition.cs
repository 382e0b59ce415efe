namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;

    /// <summary>
    /// Represents the position at which a banner ad will be rendered on screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Positions the banner ad at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// Positions the banner ad at the bottom of the screen.
        /// </summary>
        Bottom,

        /// <summary>
        /// Positions the banner ad at the top/left of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Positions the banner ad at the top/right of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// Positions the banner ad at the bottom/left of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Positions the banner ad at the bottom/right of the screen.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Positions the banner ad at the center of the screen.
        /// </summary>
        Center,
    }
}

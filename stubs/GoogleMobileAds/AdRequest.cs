// Stand-in for GoogleMobileAds.Api request/size/event-args types (AdRequest, AdSize, AdFailedToLoadEventArgs, CustomNativeEventArgs).
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        AdSize()
        {
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    // Named by src's IAdLoaderClient; no native ads exist offline, so it carries nothing.
    public class CustomNativeEventArgs : EventArgs
    {
    }
}

// Stand-in for the Google Mobile Ads platform banner client: no ad network, so loads fail; show/hide/destroy are kept as state.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public class OfflineBannerClient : IBannerClient
    {
        public const string NoNetwork = "No ad network: offline stand-in";
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public string adUnitId;
        public AdSize adSize;
        public AdPosition position;
        public int x, y;
        public bool shown, destroyed;

        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.adSize = adSize;
            this.position = position;
        }

        public void CreateBannerView(string adUnitId, AdSize adSize, int x, int y)
        {
            this.adUnitId = adUnitId;
            this.adSize = adSize;
            this.x = x;
            this.y = y;
        }

        public void LoadAd(AdRequest request)
        {
            if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = NoNetwork });
        }

        public void ShowBannerView() { shown = true; }
        public void HideBannerView() { shown = false; }
        public void DestroyBannerView() { shown = false; destroyed = true; }
    }
}

// Stand-in for GoogleMobileAds.Api.BannerView: forwards to the offline client and re-raises its events.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public readonly OfflineBannerClient client = new OfflineBannerClient();
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            client.CreateBannerView(adUnitId, adSize, position);
            client.OnAdLoaded += (s, e) => { if (OnAdLoaded != null) OnAdLoaded(this, e); };
            client.OnAdFailedToLoad += (s, e) => { if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, e); };
            client.OnAdOpening += (s, e) => { if (OnAdOpening != null) OnAdOpening(this, e); };
            client.OnAdClosed += (s, e) => { if (OnAdClosed != null) OnAdClosed(this, e); };
            client.OnAdLeavingApplication += (s, e) => { if (OnAdLeavingApplication != null) OnAdLeavingApplication(this, e); };
        }

        public void LoadAd(AdRequest request) { client.LoadAd(request); }
        public void Show() { client.ShowBannerView(); }
        public void Destroy() { client.DestroyBannerView(); }
    }
}

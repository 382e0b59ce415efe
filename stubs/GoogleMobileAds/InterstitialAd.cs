// Stand-in for GoogleMobileAds.Api.InterstitialAd: no ad network, so it never loads and Show has nothing to show.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public readonly string adUnitId;
        public int showRequests;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { Debug.Log("InterstitialAd " + adUnitId + ": " + Common.OfflineBannerClient.NoNetwork); }

        public void Show()
        {
            showRequests++;
            Debug.Log("InterstitialAd " + adUnitId + " is not ready to be shown");
        }
    }
}

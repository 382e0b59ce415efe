/*
 * Keeps one shared banner and one shared interstitial in static fields. The banner is created and
 * loaded on its first request; later requests only show the existing one. An interstitial is
 * loaded ahead: each request shows the one loaded before and loads the next. Banner events append
 * text to a static log string, which OnGUI draws in black over the whole screen from any instance
 * in the scene. clearAdRequest destroys the banner, so the next RequestBanner builds a new one.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour {

	private static string eventLog;

    private static BannerView bannerView;

    private static InterstitialAd interstitial;

	void OnGUI(){
		GUI.color = Color.black;
		GUI.Label (new Rect (0, 0, Screen.width, Screen.height), eventLog);
	}

    public static void RequestInterstitial() {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";


        // An interstitial shows once: a call shows the one loaded by the call before, then
        // loads a fresh one for the next call.
        if (interstitial != null) {
            interstitial.Show();
        }
        interstitial = new InterstitialAd (adUnitId);
        interstitial.LoadAd (createAdRequest ());
    }


    public static void RequestBanner() {

		eventLog += "RequestBanner";

		string adUnitId = "ca-app-pub-0000000000000000/1111111111";

		// Handlers are attached only when the banner is created, so each is subscribed once per
		// BannerView.
		if (bannerView != null) {
			bannerView.Show ();
		} else {

			bannerView = new BannerView (adUnitId, AdSize.SmartBanner, AdPosition.Top);

	        bannerView.OnAdLoaded += HandleAdLoaded;
	        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
	        bannerView.OnAdOpening += HandleAdOpened;
	        bannerView.OnAdClosed += HandleAdClosed;
	        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

			bannerView.LoadAd(createAdRequest());
			bannerView.Show ();

		}

    }

    private static AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
        .Build();
    }

	public static void clearAdRequest() {


		if (bannerView == null)
			return;

		bannerView.Destroy ();
		// With the field nulled, the next RequestBanner creates, subscribes and loads a fresh
		// banner.
		bannerView = null;

	}


	public static void HandleAdLoaded(object sender, EventArgs args){
		eventLog += "HandleAdLoaded event received.\n";
	}

	public static void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args){
		eventLog += "HandleFailedToReceiveAd event received with message: "
			+ args.Message + "\n";
	}

	public static void HandleAdOpened(object sender, EventArgs args){
		eventLog += "HandleAdOpened event received\n";
	}

	private static void HandleAdClosing(object sender, EventArgs args){
		eventLog += "HandleAdClosing event received\n";
	}

	public static void HandleAdClosed(object sender, EventArgs args){
		eventLog += "HandleAdClosed event received\n";
	}

	public static void HandleAdLeftApplication(object sender, EventArgs args){
		eventLog += "HandleAdLeftApplication event received\n";
	}

}

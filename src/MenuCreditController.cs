/*
 * Credits screen: on one fixed calendar day, Start swaps the displayed ball to an alternate
 * country. Three buttons open configured links through Application.OpenURL.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class MenuCreditController : MonoBehaviour
{


    public CountryBallBase hongkong;
    public CountryData britishHongKong;

    public string websiteURL;
    public string twitterURL;
    public string facebookURL;

    void Start()
    {

        // DateTime.Now reads the device's local clock, so the swap follows the device's time zone.
        var today = DateTime.Now;
        if (today.Month == 7 && today.Day == 1)
        {
            hongkong.setCountry(britishHongKong);
        }

    }

    public void onWebsiteTap()
    {
        Application.OpenURL(websiteURL);
       
    }

    public void onTwitterTap()
    {
        Application.OpenURL(twitterURL);
    }

    public void onFacebookTap()
    {
        Application.OpenURL(facebookURL);

    }

}

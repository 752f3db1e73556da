/*
 * Shows one bottom banner ad for players who have not purchased anything and keeps it across scene
 * loads. Other code can hide it through a static method.
 */
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

public class admobScript : MonoBehaviour {

    static bool bannerAlready = false;
    static GoogleMobileAds.Api.BannerView bannerView;

    // Use this for initialization
    void Start () {

        // The static flag survives scene changes, so any later copy of this object destroys itself
        // instead of requesting a second banner.
        if (bannerAlready) {
            Destroy (this.gameObject);
            return;
        }

        if (!DataManager.purchasedSomething()) {
            bannerAlready = true;
            
            DontDestroyOnLoad (this.gameObject);
            bannerView = new GoogleMobileAds.Api.BannerView ("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder ().Build ();
            bannerView.LoadAd (request);
            
        }
        

    }

    /// <summary>
    /// Does nothing until a banner has been created.
    /// </summary>
    public static void hideBanner()
    {
        if (bannerView != null) {
            bannerView.Hide();
        }
        
    }

}

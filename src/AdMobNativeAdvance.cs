/*
 * Loads one custom native ad from Google Mobile Ads when the scene starts and shows its image in a
 * RawImage. The load callback only stores the ad and raises adLoaded. Update picks the flag up on
 * a later frame, reads the assets, and sets the texture when the served template id matches one of
 * the two known ids. It then clears the flag, so this work runs once per loaded ad. AdClicked
 * forwards a click on the loaded ad's main image.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class AdMobNativeAdvance : MonoBehaviour
{
    /// <summary>
    /// Set by the load callback and cleared by Update once the ad's assets are used; a failed load
    /// never sets it.
    /// </summary>
    private bool adLoaded;
    private CustomNativeTemplateAd customNativeTemplateAd;


    public const int NATIVE_AD_TEMPLATE_1 = 10063170;
    public const int NATIVE_AD_TEMPLATE_2 = 10085730;

    private Texture2D mainImageTexture;
    private string headline;
    public const string AdUnitId = "/6499/example/unity-custom-native";
    /// <summary>
    /// Holds the same digits as NATIVE_AD_TEMPLATE_2; Update compares the served id against both
    /// constants as strings.
    /// </summary>
    public const string TemplateId = "10085730";
    public RawImage imgMain;

    // Use this for initialization
    void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";

        // Note: These settings are global for the whole app.
        GoogleMobileAds.Api.MobileAds.Initialize(appId);

        adLoaded = false;


        RequestNativeAd();
    }

    // Update is called once per frame
    void Update()
    {
        if (adLoaded)
        {
            mainImageTexture = this.customNativeTemplateAd.GetTexture2D("Image2");

            this.headline = this.customNativeTemplateAd.GetText("Headline");

            string id = this.customNativeTemplateAd.GetCustomTemplateId();
            Debug.Log("temlate id : " + id);

            List<string> availableAssetNames = this.customNativeTemplateAd.GetAvailableAssetNames();
            foreach (string item in availableAssetNames)
            {
                Debug.Log("available assets name : " + item);
            }

            // The template id arrives as a string, so the int constants are converted before
            // comparing; an id matching neither constant leaves imgMain unchanged.
            if (id == NATIVE_AD_TEMPLATE_1.ToString())
            {
                imgMain.texture = mainImageTexture;
                Debug.Log("template 1 displayed");
            }
            else if (id == NATIVE_AD_TEMPLATE_2.ToString())
            {
                Debug.Log("template 2 displayed");
                imgMain.texture = mainImageTexture;
            }

            // Clearing the flag stops the assets from being read and logged again on every
            // following frame.
            adLoaded = false;
        }
    }


    private void RequestNativeAd()
    {
        AdLoader adLoader = new AdLoader.Builder(AdUnitId).ForCustomNativeAd(TemplateId).Build();

        adLoader.OnCustomNativeTemplateAdLoaded += this.HandleCustomNativeAdLoaded;
        adLoader.OnAdFailedToLoad += this.HandleNativeAdFailedToLoad;

        adLoader.LoadAd(new AdRequest.Builder().Build());

        Debug.Log("Ad ID : " + adLoader.AdUnitId);
    }

    private void HandleCustomNativeAdLoaded(object sender, CustomNativeEventArgs args)
    {
        customNativeTemplateAd = args.nativeAd;
        adLoaded = true;
    }

    /// <summary>
    /// Only logs the message: adLoaded stays false and no new request is made.
    /// </summary>
    private void HandleNativeAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("Ad Loader fail event received with message: " + args.Message);
    }

    // Called when a native custom template ad asset is clicked.
    void HandleCustomNativeAdClicked(CustomNativeTemplateAd customNativeTemplateAd, string assetName)
    {
        Debug.Log("Native ad asset with name " + assetName + " was clicked.");
    }

    /// <summary>
    /// Must only run after an ad has loaded, since until then customNativeTemplateAd is null.
    /// </summary>
    public void AdClicked()
    {
        this.customNativeTemplateAd.PerformClick("MainImage");
        this.customNativeTemplateAd.RecordImpression();
        Debug.Log("Clicking on native MainImage");
    }
}

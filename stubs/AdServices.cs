// Stand-ins for the ad and analytics services: the AdMob SDK (GoogleMobileAds.Api), Unity Ads
// (UnityEngine.Advertisements), AppLovin, Unity Analytics (UnityEngine.Analytics) and Heyzap. No ad is
// fetched: a load follows StandInLog.Load, a shown interstitial or video is used up until the next load,
// and what is shown, hidden or clicked goes to StandInLog.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            StandInLog.Print("MobileAds.Initialize " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>
    /// Every size here is a blank object, whereas the SDK's sizes carry a width and a height.
    /// </summary>
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(), IABBanner = new AdSize(), Leaderboard = new AdSize(),
            MediumRectangle = new AdSize(), SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class BannerView
    {
        readonly string adUnitId;
        bool loaded;

        /// <summary>
        /// Size and position are ignored and kept nowhere, whereas the SDK uses them to size and
        /// place the banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = StandInLog.Load("BannerView", adUnitId);
        }

        public void Show()
        {
            if (loaded) StandInLog.Print("BannerView shown " + adUnitId);
        }

        public void Hide()
        {
            StandInLog.Print("BannerView hidden " + adUnitId);
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = StandInLog.Load("InterstitialAd", adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded) StandInLog.Print("InterstitialAd shown " + adUnitId);
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        string adUnitId;
        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = StandInLog.Load("RewardBasedVideoAd", adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded) StandInLog.Print("RewardBasedVideoAd shown " + adUnitId);
            loaded = false;
        }
    }

    public class AdLoader
    {
        string templateId;

        public string AdUnitId { get; private set; }
        public event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Answers at once with an ad of the template asked for, or with the failure.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (StandInLog.Load("AdLoader", AdUnitId))
            {
                OnCustomNativeTemplateAdLoaded?.Invoke(this, new CustomNativeEventArgs { nativeAd = new CustomNativeTemplateAd(templateId) });
            }
            else
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
        }

        public class Builder
        {
            readonly AdLoader loader = new AdLoader();

            public Builder(string adUnitId)
            {
                loader.AdUnitId = adUnitId;
            }

            public Builder ForCustomNativeAd(string templateId)
            {
                loader.templateId = templateId;
                return this;
            }

            public AdLoader Build()
            {
                return loader;
            }
        }
    }

    /// <summary>
    /// Image assets give a blank texture, the others a placeholder text.
    /// </summary>
    public class CustomNativeTemplateAd
    {
        static readonly List<string> images = new List<string> { "MainImage", "Image2" };
        readonly string templateId;

        public CustomNativeTemplateAd(string templateId)
        {
            this.templateId = templateId;
        }

        public Texture2D GetTexture2D(string key) => images.Contains(key) ? new Texture2D() : null;
        public string GetText(string key) => images.Contains(key) ? null : "Placeholder " + key;
        public string GetCustomTemplateId() => templateId;
        public List<string> GetAvailableAssetNames() => new List<string>(images) { "Headline" };

        public void PerformClick(string assetName)
        {
            StandInLog.Print("native ad clicked " + assetName);
        }

        public void RecordImpression()
        {
            StandInLog.Print("native ad impression recorded");
        }
    }

    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeTemplateAd nativeAd;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>
        /// This is fixed at true, whereas Unity Ads reports whether the running platform is
        /// supported.
        /// </summary>
        public static bool isSupported => true;

        /// <summary>
        /// Settable so that a test can begin a new launch.
        /// </summary>
        public static bool isInitialized { get; set; }

        public static void Initialize(string gameId)
        {
            isInitialized = StandInLog.Load("Unity Ads", gameId);
        }

        /// <summary>
        /// The placement id is ignored, and readiness follows initialization alone, whereas Unity
        /// Ads answers per placement whether its ad is ready.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        /// <summary>
        /// This prints even when Unity Ads is not initialized; Unity Ads shows no ad then.
        /// </summary>
        public static void Show(string placementId)
        {
            StandInLog.Print("Unity Ads shown " + placementId);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum Gender
    {
        Male,
        Female,
        Unknown,
    }

    public static class Analytics
    {
        /// <summary>
        /// This returns nothing, whereas Unity Analytics returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName)
        {
            StandInLog.Print("Analytics event " + customEventName);
        }

        public static void SetUserGender(Gender gender)
        {
            StandInLog.Print("Analytics gender " + gender);
        }

        public static void SetUserBirthYear(int birthYear)
        {
            StandInLog.Print("Analytics birth year " + birthYear);
        }
    }
}

namespace Heyzap
{
}

public static class AppLovin
{
    static string sdkKey;
    static bool initialized, preloaded;

    public static void SetSdkKey(string key)
    {
        sdkKey = key;
    }

    public static void InitializeSdk()
    {
        initialized = StandInLog.Load("AppLovin", sdkKey);
    }

    public static void PreloadInterstitial(string zoneId)
    {
        preloaded = initialized;
    }

    public static bool HasPreloadedInterstitial(string zoneId)
    {
        return preloaded;
    }

    public static void ShowInterstitial()
    {
        if (preloaded) StandInLog.Print("AppLovin interstitial shown");
        preloaded = false;
    }
}

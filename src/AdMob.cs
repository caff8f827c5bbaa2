/*
 * Each Request method starts a load with an empty AdRequest. The banner and the interstitial are
 * replaced by a new SDK object on every request, while the rewarded video always reuses the SDK's
 * one shared instance. bannerView stays null until RequestBanner runs, so ShowAdmobBanner and
 * HideAdmobBanner need that call first.
 */
using GoogleMobileAds.Api;

namespace AlienFrontier
{
    /// <summary>
    /// Wraps the AdMob SDK for MediationSdK: one banner, one interstitial and the rewarded video.
    /// </summary>
    [System.Serializable]
    public class AdMob
    {
        public BannerView bannerView;
        public InterstitialAd interstitial;
        public RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

        public void RequestBanner(string adUnitId, AdSize adSize, AdPosition adPosition)
        {
            bannerView = new BannerView(adUnitId, adSize, adPosition);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }

        public void RequestInterstitial(string adUnitId)
        {
            interstitial = new InterstitialAd(adUnitId);
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }

        /// <summary>
        /// Returns true only when an interstitial was loaded and shown.
        /// </summary>
        public bool ShowInterstitial()
        {
            // A null interstitial (nothing requested yet) and one still loading both give false,
            // and nothing is shown.
            if (interstitial != null && interstitial.IsLoaded())
            {
                interstitial.Show();
                return true;
            }
            return false;
        }

        public void RequestRewardBasedVideo(string adUnitId)
        {
            rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), adUnitId);
        }

        public void ShowAdmobBanner()
        {
            bannerView.Show();
        }

        public void HideAdmobBanner()
        {
            bannerView.Hide();
        }
    }
}

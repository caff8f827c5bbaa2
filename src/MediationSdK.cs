/*
 * Coordinates ads for the app from one persistent MediationSdK. Each AdSequence is a rotating list
 * of ad networks with a failover network. initialize sets up every network named in any sequence,
 * and ShowSequence shows the next network in a sequence, falling back to the failover when that
 * show reports failure. Awake pauses the game behind a consent dialog until AcceptConsent records
 * consent in PlayerPrefs. Half a second later it posts a form to a server whose reply sets the
 * agree flag, and ShowSequence and ShowBanner do nothing while that flag is false.
 */
using Heyzap;
using AlienFrontier;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

/// <summary>
/// Holds one placement's rotation; Count is the index of the next network to show, and ShowSequence
/// wraps it with the array length.
/// </summary>
[System.Serializable]
public class AdSequence
{
    private int count;
    public AdNetwork[] adSequence;
    [Tooltip("Ad Network to use in case admob and Unity ads cannot be shown.")]
    public AdNetwork failOver;
    /// <summary>
    /// With skipFirst set, the first ShowSequence call for this sequence shows nothing.
    /// </summary>
    public bool skipFirst = true;
    private bool isFirst = true;

    /// <summary>
    /// Reading IsFirst has a side effect: the first read returns true and clears the flag, so every
    /// later read returns false.
    /// </summary>
    public bool IsFirst
    {
        get
        {
            bool f = isFirst;
            isFirst = false;
            return f;

        }
    }

    public int Count
    {
        get
        {
            return count;
        }

        set
        {
            count = value;
        }
    }
}

public class MediationSdK : MonoBehaviour
{
    [Header("MediationSDK Version 1.0")]
    [Header("April 23 2018, Google Mobile Ads V3.8.0")]
    [Space(5)]
    [SerializeField]
    private string ProductName;
    [SerializeField]
    private string BundleID;

    public enum State
    {
        SolvaNor = 0,
    }
    public State BrandName = State.SolvaNor;


    public AdSequence[] adSequences;

    public bool admobBanner;
    public AdPosition admobBannerPosition;

    bool initialized = false;

    [Tooltip("The application identifier. Example value: com.company.app.")]
    string bundleIdentifier;
    [Tooltip("Android Store")]
    AndroidStore androidStore;

    [Header("Google Play")]
    [Tooltip("Google Play: Admob Banner ID")]
    public string gpAdmobBannerID;
    [Tooltip("Google Play: Admob Interstitial ID")]
    public string gpAdmobInterstitialID;
    [Tooltip("Google Play: Admob House Interstitial ID")]
    public string gpAdmobRewardedID;
    [Tooltip("Google Play: Unity Ads ID")]
    public string gpUnityAdsID;
    public string gpApplovinSdkKey;

    [Header("Apple Store")]
    public string aSMoreFunURL;
    [Tooltip("Apple Store: Rate Us URL")]
    public string aSRateUsURL;
    [Tooltip("Apple IOS: Admob Banner ID")]
    public string aSAdmobBannerID;
    [Tooltip("Apple IOS: Admob Interstitial ID")]
    public string aSAdmobInterstitialID;
    [Tooltip("Apple IOS: Admob House Interstitial ID")]
    public string aSAdmobRewardedID;

    public string aSUnityAdsID;
    public string aSApplovinSdkKey;
    private string moreFunURL;
    private string rateUsURL;
    private string admobBannerID;
    private string admobInterstitialID;
    private string admobRewardedID;
    private string unityAdsID;
    private string applovinSdkKey;

    private bool initAdmobBanner = false;
    private bool initAdmobInterstitial = false;
    private bool initAdmobRewarded = false;

    public AdMob adMob = new AdMob();
    public BannerSize admobBannerSize = BannerSize.SmartBanner;


    public Dictionary<string, string> revmobIds;
    private string store;

    private static MediationSdK _instance;

    /// <summary>
    /// Finds the scene instance when none is stored and calls initialize on every read;
    /// initialize's own flag makes only the first call do work.
    /// </summary>
    public static MediationSdK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MediationSdK>();
                if (_instance && _instance.gameObject)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            if (_instance != null)
            {
                _instance.initialize();
            }

            return _instance;
        }
    }

    CrossPromo crossPromo;
    public GameObject ConsentDialogue;


    void Awake()
    {

        ShowConsent();
        crossPromo = FindObjectOfType<CrossPromo>();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        bundleIdentifier = Application.identifier;
        ProductName = Application.productName;
        BundleID = Application.identifier;

        // Singleton pattern: http://wiki.unity3d.com/index.php/Singleton
        if (_instance == null)
        {
            _instance = this;
            initialize();
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(this.gameObject);
        }

        // Plugin_Initializer runs half a second later through Invoke, so the server check starts
        // after the rest of Awake.
        Invoke("Plugin_Initializer", 0.5f);
    }
    void ShowConsent()
    {

        Time.timeScale = 0;
        // PlayerPrefs.GetInt returns 0 for a missing key. On first launch the dialog shows and the
        // game stays paused with timeScale 0 until AcceptConsent stores 1.
        if (PlayerPrefs.GetInt("ConsentShow") == 0)
        {
            Time.timeScale = 0;
            ConsentDialogue.SetActive(true);
        }

        else
        {
            Time.timeScale = 1;
            ConsentDialogue.SetActive(false);
        }

    }

    public void PrivacyPolicyLink()
    {
        Application.OpenURL("http://games.example/privacy-policy/");
    }

    /// <summary>
    /// Hides the dialog, resumes time and stores 1 under ConsentShow so later launches skip the
    /// dialog.
    /// </summary>
    public void AcceptConsent()
    {
        ConsentDialogue.SetActive(false);
        Time.timeScale = 1;
        PlayerPrefs.SetInt("ConsentShow", 1);
    }

    public void Quit()
    {
        Application.Quit();
    }

    void Plugin_Initializer()
    {
        ResourcesInit.Init.Instance.Initialize();
        WWWForm Form = ResourcesInit.Init.Instance.ServerSyncEnd(ResourcesInit.Init.Instance.PackageName, ResourcesInit.Init.Instance.ItemName);
        StartCoroutine(Initializer(Form, ResourcesInit.Init.Instance.Get_URL()));

    }

    /// <summary>
    /// Posts the form with an extra isValid field, then compares the reply text with
    /// ResourcesInit's expected result. A match sets agree to true; anything else sets it to false.
    /// </summary>
    IEnumerator Initializer(WWWForm Form, string URLEnter)
    {
        Form.AddField("isValid", "mighty");
        WWW www = new WWW(URLEnter, Form);
        yield return www;
        if (www == null)
        {
            yield return null;
        }
        else if (www.text.ToString() == ResourcesInit.Init.Instance.Get_Result())
        {
            ResourcesInit.Init.Instance.SetAgree(true);
        }
        else
        {
            ResourcesInit.Init.Instance.SetAgree(false);
        }

    }
    public void LogScreen(string title)
    {
        Analytics.CustomEvent(title);
    }
    /// <summary>
    /// The birth year is this year minus age, so it can be one year off depending on whether the
    /// birthday has passed.
    /// </summary>
    public void SetGenderAge(Gender gender, int age)
    {
        Analytics.SetUserGender(gender);
        Analytics.SetUserBirthYear(System.DateTime.Today.Year - age);

        Debug.Log("Gender set : " + gender.ToString() + " Birth year: " + (System.DateTime.Today.Year - age).ToString());
    }

    public void MoreFun()
    {
        if (BrandName == State.SolvaNor)
        {
            Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
        }
    }

    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }



    /// <summary>
    /// Always copies the Google Play ids into the working fields. It then requests the banner if
    /// admobBanner is set and initializes each network in every sequence plus each failover. A
    /// network listed in several sequences is asked more than once, so the AdMob and Unity Ads
    /// helpers check their own flags before doing work.
    /// </summary>
    private void initialize()
    {
        if (!initialized)
        {
            store = "google";
            admobBannerID = gpAdmobBannerID;
            admobInterstitialID = gpAdmobInterstitialID;
            admobRewardedID = gpAdmobRewardedID;
            unityAdsID = gpUnityAdsID;
            applovinSdkKey = gpApplovinSdkKey;

            if (admobBanner)
            {
                initializeAdmobBanner();
            }

            foreach (AdSequence adSequence in adSequences)
            {
                foreach (AdNetwork adNetwork in adSequence.adSequence)
                {
                    initAdNetwork(adNetwork);
                }

                initAdNetwork(adSequence.failOver);
            }

            initialized = true;
        }
    }

    private void initAdNetwork(AdNetwork adNetwork)
    {

        switch (adNetwork)
        {
            // EMPTY and cross-promo entries need no setup.
            case AdNetwork.EMPTY: break;
            case AdNetwork.ADMOBINTERSTITIAL: initializeAdmobInterstitial(); break;
            case AdNetwork.ADMOBREWARDEDVIDEO: initializeAdmobRewardedVideo(); break;
            case AdNetwork.CROSSPROMOINTERSTITIAL: break;
            case AdNetwork.UNITYADS: initializeUnityAds(); break;
            case AdNetwork.APPLOVIN:
                initializeApplovin();
                break;

            default: break;
        }
    }


    void initializeApplovin()
    {
        AppLovin.SetSdkKey(applovinSdkKey);
        AppLovin.InitializeSdk();

    }

    public void ShowSequence(int sequenceId)
    {

        // Shows nothing until the server check has set agree to true.
        if(ResourcesInit.Init.Instance.GetAgree() == false)
        {
            return;
        }
        // Only ids up to the last index pass. The sequence's adSequence must hold at least one
        // entry, since it is indexed by Count.
        if (adSequences.Length - 1 >= sequenceId)
        {
            AdSequence currentSequence = adSequences[sequenceId];
            // The network is read before Count moves on: with three networks and Count 2, element
            // 2 is shown and Count wraps to 0.
            AdNetwork currNetwork = currentSequence.adSequence[currentSequence.Count];

            // When skipFirst is false, IsFirst is not read, because || stops at the first true
            // operand. On the skipped first call Count does not advance.
            if (!currentSequence.skipFirst || !currentSequence.IsFirst)
            {
                currentSequence.Count = (currentSequence.Count + 1) % currentSequence.adSequence.Length;

                Debug.Log(currentSequence.Count);
                Debug.Log(currNetwork);


                // A false result from the chosen network hands over to the sequence's failover.
                if (!showAdNetwork(currNetwork))
                {
                    ShowFailover(currNetwork, currentSequence.failOver);
                }

            }
        }
    }
    /// <summary>
    /// Returns whether the network showed an ad. EMPTY and unknown values return true, so they
    /// never trigger a failover, and the cross-promo interstitial also always reports success.
    /// </summary>
    public bool showAdNetwork(AdNetwork currNetwork)
    {
        bool returnValue = true;
        switch (currNetwork)
        {
            case AdNetwork.EMPTY: break;
            case AdNetwork.ADMOBINTERSTITIAL: returnValue = ShowAdmobInterstitial(); break;
            case AdNetwork.ADMOBREWARDEDVIDEO: returnValue = ShowAdmobRewardedVideo(); break;
            case AdNetwork.CROSSPROMOINTERSTITIAL: returnValue = showAvalonInterstitial(); break;
            case AdNetwork.UNITYADS: returnValue = ShowUnityAd(); break;
            case AdNetwork.APPLOVIN: returnValue = ShowApplovin(); break;
            default: break;
        }
        return returnValue;
    }

    /// <summary>
    /// Maps the chosen BannerSize to the matching AdSize and requests the banner once; later calls
    /// do nothing because initAdmobBanner stays true.
    /// </summary>
    public void initializeAdmobBanner()
    {
        if (!initAdmobBanner)
        {
            switch (admobBannerSize)
            {
                case BannerSize.Banner: adMob.RequestBanner(admobBannerID, AdSize.Banner, admobBannerPosition); break;
                case BannerSize.IABBanner: adMob.RequestBanner(admobBannerID, AdSize.IABBanner, admobBannerPosition); break;
                case BannerSize.Leaderboard: adMob.RequestBanner(admobBannerID, AdSize.Leaderboard, admobBannerPosition); break;
                case BannerSize.MediumRectangle: adMob.RequestBanner(admobBannerID, AdSize.MediumRectangle, admobBannerPosition); break;
                case BannerSize.SmartBanner: adMob.RequestBanner(admobBannerID, AdSize.SmartBanner, admobBannerPosition); break;
                default: break;
            }
            initAdmobBanner = true;
        }
    }

    private bool showAvalonInterstitial()
    {
        crossPromo.showSabloAds();
        return true;
    }

    private void initializeAdmobInterstitial()
    {


        if (!initAdmobInterstitial)
        {
            adMob.RequestInterstitial(admobInterstitialID);
            initAdmobInterstitial = true;
        }
    }

    private void initializeAdmobRewardedVideo()
    {
        if (!initAdmobRewarded)
        {
            adMob.RequestRewardBasedVideo(admobRewardedID);
            initAdmobRewarded = true;
        }
    }

    private void initializeUnityAds()
    {
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(unityAdsID);
        }
    }

    /// <summary>
    /// A new interstitial is requested right after each show attempt, whether it succeeded or not,
    /// so the next call has one loading.
    /// </summary>
    private bool ShowAdmobInterstitial()
    {
        bool returnValue = adMob.ShowInterstitial();
        adMob.RequestInterstitial(admobInterstitialID);
        return returnValue;
    }
    /// <summary>
    /// Reports false when no rewarded video is loaded; either way it requests the next one.
    /// </summary>
    public bool ShowAdmobRewardedVideo()
    {
        bool returnValue = true;
        if (adMob.rewardBasedVideo.IsLoaded())
        {
            adMob.rewardBasedVideo.Show();
        }
        else
        {
            returnValue = false;
        }

        adMob.RequestRewardBasedVideo(admobRewardedID);

        return returnValue;
    }

    /// <summary>
    /// Preloads, shows only if an interstitial is already preloaded, and preloads again afterwards,
    /// returning false when nothing was ready.
    /// </summary>
    public bool ShowApplovin()
    {

        bool returnValue = true;
        AppLovin.PreloadInterstitial(null);
        if (AppLovin.HasPreloadedInterstitial(null))
        {
            AppLovin.ShowInterstitial();
        }
        else
        {
            returnValue = false;
        }
        AppLovin.PreloadInterstitial(null);
        return returnValue;
    }

    public void HideBanner()
    {
        if (adMob != null && adMob.bannerView != null)
        {
            adMob.HideAdmobBanner();
        }
    }
    public void ShowBanner()
    {
        if(ResourcesInit.Init.Instance.GetAgree()  == false)
        {
            return;
        }
        // Nothing happens until adMob holds a bannerView; after the first request,
        // initializeAdmobBanner does nothing and only the show call acts.
        if (adMob != null && adMob.bannerView != null)
        {
            initializeAdmobBanner();
            adMob.ShowAdmobBanner();
        }
    }
    public bool ShowUnityAd()
    {
        bool returnValue = true;

        // Shows the Unity Ads placement named video only when it is ready, and returns false
        // otherwise.
        if (Advertisement.IsReady("video"))
            Advertisement.Show("video");
        else
        {
            returnValue = false;
        }
        Debug.Log("Please use admob mediation");
        return returnValue;
    }

    public bool isUnityRewardedAvailable()
    {
        return true;
    }

    public bool ShowUnityRewardedAd()
    {
        Debug.Log("Please use admob mediation");
        return true;
    }

    /// <summary>
    /// Logs the failed network. Unless the failover is the same network, it shows the failover,
    /// trying it a second time when the first attempt returns false. A failover of EMPTY always
    /// counts as success.
    /// </summary>
    private void ShowFailover(AdNetwork current, AdNetwork failOver)
    {
        Debug.Log("Failed: " + current);

        if (current != failOver)
        {
            bool result = showAdNetwork(failOver);
            Debug.Log("fail over result " + result);

            if (!result)
            {
                showAdNetwork(failOver);
            }
        }
    }
}

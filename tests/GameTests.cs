/*
 * xUnit tests that rebuild the game scene for each test against a web server rooted in a fresh
 * temporary folder, step the Unity player loop frame by frame, and check behaviour mostly through
 * the lines collected in StandInLog. The constructor clears saved preferences and the agree flag
 * before launching, so every test starts without consent. Launch resets the static player loop,
 * advertising, mediation pick and log before building the scene, so a test can relaunch partway
 * through and see only what persisted in PlayerPrefs or the folder. Parallel runs are disabled
 * because all of this state is static and shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlienFrontier;
using ResourcesInit;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new launch of the example's scene, with the server stand-in on a folder of its own.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own directory, which the server is built on; AdsEnabledWith
    /// writes Ads.xml into it.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly MakerWebServer server;
    /// <summary>
    /// Replaced on every Launch, so references taken before a relaunch still point at the old
    /// scene.
    /// </summary>
    Scene scene;

    public GameTests()
    {
        // Cleared first so a ConsentShow value left by an earlier test cannot hide the consent
        // dialogue.
        PlayerPrefs.DeleteAll();
        Init.Instance.SetAgree(false);
        server = new MakerWebServer(folder);
        Launch();
    }

    public void Dispose()
    {
        server.Stop();
        // Clearing the loop here keeps this test's objects from receiving frames in the next test.
        PlayerLoop.Clear();
    }

    void Launch()
    {
        // Done before building so the previous scene's components no longer run.
        PlayerLoop.Clear();
        Advertisement.isInitialized = false;
        MediationServerAds.pickGame = 0;
        StandInLog.Lines.Clear();
        scene = Scene.Build(server.Url);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.RunFrame();
    }

    /// <summary>
    /// Clears the log, runs the action and keeps only lines containing " shown", so loads and hides
    /// are ignored and an empty list means nothing was displayed.
    /// </summary>
    static List<string> Shown(Action action)
    {
        StandInLog.Lines.Clear();
        action();
        return StandInLog.Lines.Where(l => l.Contains(" shown")).ToList();
    }

    [Fact]
    public void ConsentPausesTheGameUntilAcceptedOnce()
    {
        Frames(1);
        Assert.True(scene.ConsentDialogue.activeSelf);
        Assert.Equal(0, Time.timeScale);

        // Accepting restores the time scale and stores ConsentShow as 1, which the relaunch below
        // reads back because Launch does not touch PlayerPrefs.
        scene.Mediation.AcceptConsent();
        Assert.False(scene.ConsentDialogue.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("ConsentShow"));

        Launch();
        Frames(1);
        Assert.False(scene.ConsentDialogue.activeSelf);
    }

    [Fact]
    public void LicenceCheckRunsAfterConsentAndIsRefused()
    {
        // Forty frames without consent must produce no licence check.
        Frames(40);
        Assert.DoesNotContain(StandInLog.Lines, l => l.StartsWith("licence check"));

        scene.Mediation.AcceptConsent();
        Frames(30);
        Assert.Contains("licence check refused: packageName=com.example.ballgame&itemName=Ball+Game&isValid=mighty", StandInLog.Lines);
        Assert.False(Init.Instance.GetAgree());
        // The refused check leaves agree false, so neither a sequence nor the banner may show.
        Assert.Empty(Shown(() =>
        {
            scene.Mediation.ShowSequence(1);
            scene.Mediation.ShowBanner();
        }));
    }

    [Fact]
    public void SequenceShowsItsNetworksInTurn()
    {
        Frames(1);
        Init.Instance.SetAgree(true);

        // Successive calls walk sequence 0: nothing, the interstitial, the video, then the cross
        // promo panel, then back to the interstitial.
        Assert.Empty(Shown(() => scene.Mediation.ShowSequence(0)));
        Assert.Equal(new[] { "InterstitialAd shown example-interstitial" }, Shown(() => scene.Mediation.ShowSequence(0)));
        Assert.Equal(new[] { "Unity Ads shown video" }, Shown(() => scene.Mediation.ShowSequence(0)));
        Assert.Empty(Shown(() => scene.Mediation.ShowSequence(0)));
        Assert.True(scene.CrossPromo.promoPanel.activeSelf);
        Assert.Equal(new[] { "InterstitialAd shown example-interstitial" }, Shown(() => scene.Mediation.ShowSequence(0)));
        // After those five calls the sequence's Count reads 1, and sequence 2 shows nothing.
        Assert.Equal(1, scene.Mediation.adSequences[0].Count);
        Assert.Empty(Shown(() => scene.Mediation.ShowSequence(2)));
    }

    [Fact]
    public void NetworkWithNoAdFallsToTheFailOver()
    {
        // Set before the first frame so start-up sees an empty AdMob interstitial ID and a
        // sequence 1 holding only that network.
        scene.Mediation.gpAdmobInterstitialID = "";
        scene.Mediation.adSequences[1].adSequence = new[] { AdNetwork.ADMOBINTERSTITIAL };
        Frames(1);
        Init.Instance.SetAgree(true);

        // The first call is discarded; the second would be the AdMob interstitial, which with no
        // ID fails over to AppLovin.
        scene.Mediation.ShowSequence(0);
        Assert.Equal(new[] { "AppLovin interstitial shown" }, Shown(() => scene.Mediation.ShowSequence(0)));

        Assert.Empty(Shown(() => scene.Mediation.ShowSequence(1)));
        // Exactly one InterstitialAd line (its load) shows the interstitial object was never
        // displayed.
        Assert.Single(StandInLog.Lines, l => l.StartsWith("InterstitialAd"));
    }

    [Fact]
    public void NetworksStartOnceAndTheBannerShowsBehindTheCheck()
    {
        Frames(1);
        // Reading the instance after start-up must not start the networks again, so each logs
        // "loaded" exactly once.
        _ = MediationSdK.Instance;
        foreach (string network in new[] { "BannerView", "InterstitialAd", "RewardBasedVideoAd", "Unity Ads" })
        {
            Assert.Single(StandInLog.Lines, l => l.StartsWith(network + " loaded"));
        }

        // The banner stays hidden until agree is true.
        Assert.Empty(Shown(scene.Mediation.ShowBanner));
        Init.Instance.SetAgree(true);
        Assert.Equal(new[] { "BannerView shown example-banner" }, Shown(scene.Mediation.ShowBanner));
        scene.Mediation.HideBanner();
        Assert.Equal("BannerView hidden example-banner", StandInLog.Lines.Last());
    }

    [Fact]
    public void AnalyticsAndLinksReachTheirServices()
    {
        scene.Mediation.SetGenderAge(Gender.Female, 25);
        scene.Mediation.LogScreen("Menu");
        scene.Mediation.MoreFun();
        scene.Mediation.RateUs();
        scene.Mediation.PrivacyPolicyLink();
        // The birth year is today's year minus the age, so 25 in year Y gives Y − 25.
        Assert.Equal(new[]
        {
            "Analytics gender Female",
            "Analytics birth year " + (DateTime.Today.Year - 25),
            "Analytics event Menu",
            "Application.OpenURL https://play.google.com/store/apps/dev?id=DEVELOPER_ID",
            "Application.OpenURL https://play.google.com/store/apps/details?id=com.example.ballgame",
            "Application.OpenURL http://games.example/privacy-policy/",
        }, StandInLog.Lines);
    }

    /// <summary>
    /// A null bundle ID writes no file; otherwise one game entry with adsEnabled false is written,
    /// and two frames after relaunch the switch is read.
    /// </summary>
    bool AdsEnabledWith(string bundleId)
    {
        if (bundleId != null)
        {
            File.WriteAllText(Path.Combine(folder, "Ads.xml"),
                "<games><count id=\"1\"/><game id=\"1\"><bundleId>" + bundleId + "</bundleId><adsEnabled>false</adsEnabled></game></games>");
        }
        Launch();
        Frames(2);
        return scene.ServerAds.adsEnabling;
    }

    [Fact]
    public void AdSwitchFollowsThisGamesEntryOnly()
    {
        // Only an entry for this game's bundle turns ads off; no file or another bundle leaves
        // them on.
        Assert.True(AdsEnabledWith(null));
        Assert.True(AdsEnabledWith("com.example.other"));
        Assert.False(AdsEnabledWith("com.example.ballgame"));
    }

    [Fact]
    public void NativeAdShowsItsImageAndTakesClicks()
    {
        Frames(1);
        Assert.NotNull(scene.Native.imgMain.texture);

        scene.Native.AdClicked();
        // A click logs the clicked asset, then the recorded impression.
        Assert.Equal(new[] { "native ad clicked MainImage", "native ad impression recorded" }, StandInLog.Lines.TakeLast(2));
    }

    [Fact]
    public void ParticlesPlayByNumber()
    {
        Frames(1);
        // Number 1 plays the coin particle and 7 plays nothing, so exactly one system is playing.
        Cam.PlayParticle(1);
        Cam.PlayParticle(7);
        Assert.Equal(new[] { "CoinColectedParticel" },
            scene.Cam.GetComponentsInChildren<ParticleSystem>().Where(p => p.isPlaying).Select(p => p.gameObject.name));
    }

    [Fact]
    public void CameraViewAndAngleFollowHeight()
    {
        Frames(1);
        Assert.Equal(1500, scene.Camera.farClipPlane);
        scene.Ball.transform.position = new Vector3(0, 1000, 0);
        Frames(1);
        Assert.Equal(1500, scene.Camera.farClipPlane);
        // At 1200 the far plane becomes 1700, 500 past the ball's height, while at 0 and 1000 it
        // stays 1500.
        scene.Ball.transform.position = new Vector3(0, 1200, 0);
        Frames(1);
        Assert.Equal(1700, scene.Camera.farClipPlane);

        // The camera stands at 15, in the second of four bands from 0 to 40: 10 + 10 degrees.
        Quaternion band = Quaternion.Euler(new Vector3(20, 0, 0));
        // Quaternion x and w are compared: the camera starts partway toward the band angle and
        // settles on it within 300 frames.
        Assert.InRange(scene.Cam.transform.rotation.x, 0.01f, band.x - 0.01f);
        Frames(300);
        Assert.Equal(band.x, scene.Cam.transform.rotation.x, 0.001f);
        Assert.Equal(band.w, scene.Cam.transform.rotation.w, 0.001f);
    }

    [Fact]
    public void ReloadStopsTheBallAndPutsTheCameraBack()
    {
        Frames(1);
        scene.Mediation.AcceptConsent();
        Vector3 start = scene.Cam.transform.position;
        Rigidbody body = scene.Ball.GetComponent<Rigidbody>();
        body.angularVelocity = new Vector3(0, 1, 0);
        ParticleSystem trail = scene.Ball.GetComponentInChildren<ParticleSystem>();
        trail.Play();
        scene.Cam.StartFollowingBall();
        Frames(20);
        Assert.True(scene.Cam.transform.position.z > start.z + 1);

        // Reload must zero the ball's motion, make it kinematic, stop its trail and mark the end
        // as pressed, after which the camera returns to its start.
        scene.AdsManager.Reload();
        Assert.Equal((0f, 0f, 0f), (body.velocity.x, body.velocity.y, body.velocity.z));
        Assert.Equal(0f, body.angularVelocity.y);
        Assert.True(body.isKinematic);
        Assert.False(trail.isPlaying);
        Assert.True(scene.AdsManager.isEndPressed);
        Frames(20);
        Assert.Equal((start.x, start.y, start.z), (scene.Cam.transform.position.x, scene.Cam.transform.position.y, scene.Cam.transform.position.z));

        // A second manager is destroyed within a frame, and Unity's bool conversion reads false
        // for it, while Instance stays the first.
        AdsManager second = new GameObject("AdsManager").AddComponent<AdsManager>();
        Frames(1);
        Assert.False(second);
        Assert.Same(scene.AdsManager, AdsManager.Instance);
        Assert.True(AdsManager.Instance);
    }
}

// Plays the engine's part: builds the scene in code as the engine would from a scene file, runs the
// player loop and hands the UI's clicks to the scripts' public methods.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AlienFrontier;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public MediationSdK Mediation;
    public GameObject ConsentDialogue;
    public CrossPromo CrossPromo;
    public MediationServerAds ServerAds;
    public AdMobNativeAdvance Native;
    public GameObject Ball;
    public AdsManager AdsManager;
    public Cam Cam;
    public Camera Camera;
    public Challenge Challenge;

    /// <summary>
    /// Sets the player settings, points the maker's servers at server, and builds the scene.
    /// </summary>
    public static Scene Build(string server)
    {
        // Init.Initialize copies identifier and productName into the fields it posts to the check
        // server. They are set here, before RunFrame gives any script a chance to read them.
        Application.identifier = "com.example.ballgame";
        Application.productName = "Ball Game";
        Application.platform = RuntimePlatform.Android;
        ResourcesInit.Init.ServerURL = server + "check";

        Scene s = new Scene();
        GameObject mediation = new GameObject("Mediation");
        s.Mediation = mediation.AddComponent<MediationSdK>();
        // One GameObject is stored in both places, so PrintFrame shows the dialog's activeSelf
        // exactly as MediationSdK leaves it.
        s.ConsentDialogue = s.Mediation.ConsentDialogue = new GameObject("ConsentDialogue");
        s.Mediation.adSequences = new[]
        {
            new AdSequence { adSequence = new[] { AdNetwork.ADMOBINTERSTITIAL, AdNetwork.UNITYADS, AdNetwork.CROSSPROMOINTERSTITIAL }, failOver = AdNetwork.APPLOVIN },
            new AdSequence { adSequence = new[] { AdNetwork.ADMOBREWARDEDVIDEO, AdNetwork.APPLOVIN }, failOver = AdNetwork.ADMOBINTERSTITIAL, skipFirst = false },
        };
        s.Mediation.admobBanner = true;
        s.Mediation.gpAdmobBannerID = "example-banner";
        s.Mediation.gpAdmobInterstitialID = "example-interstitial";
        s.Mediation.gpAdmobRewardedID = "example-rewarded";
        s.Mediation.gpUnityAdsID = "example-unity-game";
        s.Mediation.gpApplovinSdkKey = "example-applovin-key";
        s.CrossPromo = mediation.AddComponent<CrossPromo>();
        s.CrossPromo.promoPanel = new GameObject("PromoPanel");
        s.CrossPromo.promoPanel.SetActive(false);

        s.ServerAds = new GameObject("MediationServerAds").AddComponent<MediationServerAds>();
        // All three platform URLs name one file, which is served from the data folder; if Ads.xml
        // is missing there, the server answers 404.
        s.ServerAds.crossPromoXMLUrlAndroid = s.ServerAds.crossPromoXMLUrlIOS = s.ServerAds.crossPromoXMLUrlWeb = server + "Ads.xml";

        GameObject native = new GameObject("NativeAd");
        s.Native = native.AddComponent<AdMobNativeAdvance>();
        s.Native.imgMain = native.AddComponent<RawImage>();

        s.Ball = new GameObject("Ball");
        s.Ball.AddComponent<Rigidbody>().velocity = new Vector3(0, 3, 8);
        Child<ParticleSystem>(s.Ball, "BallTrail");
        s.AdsManager = new GameObject("AdsManager").AddComponent<AdsManager>();
        s.AdsManager.ball = s.Ball;

        GameObject camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 15, -20);
        s.Camera = camera.AddComponent<Camera>();
        s.Cam = camera.AddComponent<Cam>();
        // Names must match Cam's declared fields, and each boxed value must fit its field's type.
        // A wrong name throws NullReferenceException, and 4f given to an int field throws
        // ArgumentException; both happen before Main's try.
        Serialize(s.Cam, ("TheCam", s.Camera), ("Target", s.Ball), ("LerpSpeed", 2f), ("steps", 4),
            ("MinxAngle", 10f), ("MaxxAngle", 50f), ("MinHight", 0f), ("MaxHight", 40f), ("RotSpeed", 2f));
        foreach (string name in new[] { "CoinsSplashParticel", "CoinColectedParticel", "DiamondnColectedParticel" })
        {
            Child<ParticleSystem>(camera, name);
        }

        // The challenge belongs to no GameObject, so FindObjectOfType never finds it and Click
        // cannot reach it.
        s.Challenge = ScriptableObject.CreateInstance<Challenge>();
        s.Challenge.challengeName = "Hit ten coins";
        s.Challenge.totalToHit = 10;
        s.Challenge.claimedBtn = new GameObject("ClaimButton").AddComponent<Button>();
        return s;
    }

    static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    /// <summary>
    /// Sets serialized fields by name, private ones too, as the engine does.
    /// </summary>
    static void Serialize(Component component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
    }

    /// <summary>
    /// A UI click, "Object.Method [argument]": calls that public method, static ones too, on the
    /// scene's component of that name.
    /// </summary>
    public void Click(string line)
    {
        // Split(' ', 2) keeps the rest whole: "Obj.Method 3 x" gives "Obj.Method" and "3 x". With
        // no argument, words has one entry, so a method with parameters throws
        // IndexOutOfRangeException, which Main reports.
        string[] words = line.Split(' ', 2);
        string[] names = words[0].Split('.');
        // Types are matched by simple name in the assembly that holds MediationSdK; when two types
        // share a name, the first one found wins.
        Type type = typeof(MediationSdK).Assembly.GetTypes().FirstOrDefault(t => t.Name == names[0]);
        UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        // Exactly one dot is accepted, and target is tested through Object's bool operator, so a
        // destroyed component counts as absent. A static method also needs a live instance of its
        // type. An overloaded name makes GetMethod throw AmbiguousMatchException.
        MethodInfo method = names.Length == 2 && target ? type.GetMethod(names[1]) : null;
        if (method == null)
        {
            Console.WriteLine("Error: nothing in the scene answers " + words[0]);
            return;
        }
        // Every parameter gets the same text. An enum parameter is parsed by member name, such as
        // "APPLOVIN"; other parameters go through Convert.ChangeType, so "3" becomes 3 for an int.
        object[] arguments = method.GetParameters().Select(p => p.ParameterType.IsEnum
            ? Enum.Parse(p.ParameterType, words[1])
            : Convert.ChangeType(words[1], p.ParameterType)).ToArray();
        // An exception thrown by the called method arrives wrapped in TargetInvocationException,
        // and Main's GetBaseException reaches the inner message.
        method.Invoke(method.IsStatic ? null : target, arguments);
    }

    public void PrintFrame()
    {
        Console.WriteLine($"time {Time.time:F2}, timeScale {Time.timeScale}, consent dialog shown {ConsentDialogue.activeSelf}, licence agreed {ResourcesInit.Init.Instance.GetAgree()}, ads enabled {ServerAds.adsEnabling}");
        Console.WriteLine($"camera at {Cam.transform.position}, rotation {Cam.transform.rotation}, far plane {Camera.farClipPlane}; ball at {Ball.transform.position}");
    }
}

public static class Program
{
    /// <summary>
    /// Reads lines until their end: "frames N" runs N frames, any other line is a click.
    /// </summary>
    public static void Main()
    {
        MakerWebServer server = new MakerWebServer(Path.Combine(AppContext.BaseDirectory, "data"));
        Scene scene = Scene.Build(server.Url);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "") continue;
            Console.WriteLine("> " + line);
            try
            {
                // Only "frames " with a trailing space counts; a bare "frames" goes to Click and
                // is reported as unanswered.
                if (line.StartsWith("frames "))
                {
                    // "frames 50" runs 50 frames, one second of game time at timeScale 1, since
                    // each frame adds 0.02. "frames 0" or a negative count runs none but still
                    // prints.
                    for (int i = int.Parse(line.Substring(7)); i > 0; i--) PlayerLoop.RunFrame();
                    scene.PrintFrame();
                }
                else
                {
                    scene.Click(line);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.GetBaseException().Message);
            }
        }
        // Closing the listener makes the serving thread's GetContext throw, which ends that
        // thread.
        server.Stop();
    }
}

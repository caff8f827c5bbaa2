/*
 * Reads a per-platform XML list of games at startup and decides from it whether ads are enabled
 * for this app. Start downloads the file, and ProcessGamesCount reads the count limit.
 * ProcessGames then walks the game entries and sets adsEnabling from the entry whose id matches a
 * running counter and whose bundleId contains this app's identifier. adsEnabling starts true and
 * stays true on a download error or when no entry matches.
 */
using Heyzap;
using AlienFrontier;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using System.Xml;



public class MediationServerAds : MonoBehaviour
{
    public bool adsEnabling;
    private int id;
    private string bundleId;
    private string adsValue;

    /// <summary>
    /// Static, so the counter keeps its value across instances and later scene loads.
    /// </summary>
    public static double pickGame = 0;

    public string crossPromoXMLUrlIOS = "http://ads.example/Ads_iOS.xml";
    public string crossPromoXMLUrlWeb = "http://ads.example/Ads_iOS.xml";
    public string crossPromoXMLUrlAndroid = "http://ads.example/Ads_iOS.xml";


    /// <summary>
    /// Upper limit for pickGame; it stays 3 unless the XML has a count node.
    /// </summary>
    private int countAds = 3;
	
	 static MediationServerAds _instance = null;
	
    public static MediationServerAds Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MediationServerAds>();
                if (_instance && _instance.gameObject)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }


	void Awake()
	{
		adsEnabling = true;
		
		// Singleton pattern: http://wiki.unity3d.com/index.php/Singleton
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(this.gameObject);
        }
	}
	
	
	
	IEnumerator Start()
    {
        WWW www;
		
        if (Application.platform == RuntimePlatform.Android)
        {
            www = new WWW(crossPromoXMLUrlAndroid);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            www = new WWW(crossPromoXMLUrlIOS);
        }
        else
        {
            www = new WWW(crossPromoXMLUrlWeb);
        }
		
        yield return www;

        if (www.error == null)
        {

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver set, the parser does not fetch external resources the document
            // refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(www.text);

            // The count is read before the games so that ProcessGames compares against the
            // server's limit.
            ProcessGamesCount(xmlDoc.SelectNodes("games/count"));
            ProcessGames(xmlDoc.SelectNodes("games/game"));

        }
        else
        {
            Debug.Log("Sablo icon ERROR: " + www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// When several count nodes exist, the last one wins. The id attribute is parsed as a 16-bit
    /// integer, so a missing or non-numeric attribute throws.
    /// </summary>
    void ProcessGamesCount(XmlNodeList nodes)
    {
        foreach (XmlNode node in nodes)
        {

            countAds = System.Convert.ToInt16(node.Attributes.GetNamedItem("id").Value);

        }
    }
	
    void ProcessGames(XmlNodeList nodes)
    {
        foreach (XmlNode node in nodes)
        {
			
            // pickGame rises by one per game node until it reaches countAds. With countAds 3 and
            // nodes whose ids are 1 to 4, it takes 1, 2, 3, 3, so the node with id 4 is never
            // matched.
            if (pickGame < countAds)
            {
                pickGame++;
            }
			
            Debug.Log("id : " + pickGame);

            if (pickGame == System.Convert.ToInt16(node.Attributes.GetNamedItem("id").Value))
            {


                // get bundle id and check with cross href 
                bundleId = node.SelectSingleNode("bundleId").InnerText;

				
                if (bundleId.Contains(Application.identifier))
                {
                    Debug.Log("Bundle Identifier matched");

                    // get value of ads
                    adsValue = node.SelectSingleNode("adsEnabled").InnerText;

                    // Only the exact text false turns ads off; any other value turns them on, and
                    // return ends the scan at this first match.
                    if (adsValue == "false")
                    {
                        adsEnabling = false;
                    }
                    else
                    {
                        adsEnabling = true;
                    }

                    return;
                }
                else
                {
                    Debug.Log("finding next game id");
                    Debug.Log("game not found so enablind default ads true");
                    adsEnabling = true;
                }
            }
        }
    }
}

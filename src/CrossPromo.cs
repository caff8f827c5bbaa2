using UnityEngine;

namespace AlienFrontier
{
    /// <summary>
    /// The maker's own cross-promotion interstitial: a panel in the scene.
    /// </summary>
    public class CrossPromo : MonoBehaviour
    {
        public GameObject promoPanel;

        public void showSabloAds()
        {
            promoPanel.SetActive(true);
            Debug.Log("Cross promo shown");
        }
    }
}

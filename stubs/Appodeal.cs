// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api.Appodeal): showing an interstitial prints
// one line instead of showing an ad.
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;

        /// <summary>Shows the ad of that type; only interstitials exist here.</summary>
        public static bool show(int adTypes)
        {
            if (adTypes == INTERSTITIAL)
            {
                Debug.Log("Appodeal: interstitial shown");
                return true;
            }
            return false;
        }
    }
}

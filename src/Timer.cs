using UnityEngine;
using AppodealAds.Unity.Api;

/// <summary>
/// Sits on the object "Timer" beside OverrideInput; shows the ads.
/// </summary>
public class Timer : MonoBehaviour {

    public void LoadADS()
    {
        Appodeal.show(Appodeal.INTERSTITIAL);
    }
}

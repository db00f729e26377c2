// Stand-in for the ad service, which is not rebuilt here: it records what would show and prints it.
using UnityEngine;
using CyvaNor.Pattern;

/// <summary>
/// The banner's state is kept so that a start or stop that changes nothing prints nothing.
/// </summary>
public sealed class AdManager : MonoSingleton<AdManager>
{
    private bool bannerShown;

    public void StartBannerView()
    {
        if (bannerShown) return;

        bannerShown = true;
        Debug.Log("ad: banner shown");
    }

    public void StopBannerView()
    {
        if (!bannerShown) return;

        bannerShown = false;
        Debug.Log("ad: banner hidden");
    }

    public void StartInterstitialAd()
    {
        Debug.Log("ad: interstitial shown");
    }
}

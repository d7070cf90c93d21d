/*
 * Wraps two ad services behind one persistent singleton: Unity Ads rewarded videos, whose result
 * callbacks grant diamonds or continue a run through GameManager and UIController, and an AdMob
 * interstitial that is loaded at startup and reloaded after each showing. Start must run before
 * the interstitial can be shown, because Start creates the first InterstitialAd.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour
{
    public static AdsController instance;

    private string adMobInterstitialId;

    [HideInInspector]
    public InterstitialAd interstitial;

    [Header("UnityAds")]
    private string unityAdsZoneIdRewarded = "rewardedVideo";
    private string unityAdsZoneIdRewardedRetry = "retryVideo";

    [Header("AdMob")]
    private string iOSAdMobInterstitialId = "IOS_ADMOB_INTERSTITIAL_ID";
    private string androidAdMobInterstitialId = "ANDROID_ADMOB_INTERSTITIAL_ID";

    // Use this for initialization
    void Start()
    {
        // Only the first AdsController keeps the static instance. A later copy destroys its own
        // GameObject and returns before it is kept across scenes or requests an ad.
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        // The id must be set before RequestInterstitial, which reads it to build the
        // InterstitialAd.
        adMobInterstitialId = androidAdMobInterstitialId;
        RequestInterstitial();
    }

    
    public void ShowUnityAds(bool retry)
    {
        if (retry)
        {
            // An empty zone id is replaced by null, and that null is what IsReady and Show
            // receive.
            if (string.Equals(unityAdsZoneIdRewardedRetry, ""))
            {
                unityAdsZoneIdRewardedRetry = null;
            }

            // When the zone is not ready the method only logs and returns, so neither result
            // handler runs and the caller gets no callback.
            if (!Advertisement.IsReady(unityAdsZoneIdRewardedRetry))
            {
                Debug.Log("UnityAds rewarded zone not ready");
                return;
            }

            var options = new ShowOptions();
            options.resultCallback = HandleShowRetryResult;

            Advertisement.Show(unityAdsZoneIdRewardedRetry, options);
        }
        else
        {
            if (string.Equals(unityAdsZoneIdRewarded, ""))
            {
                unityAdsZoneIdRewarded = null;
            }

            if (!Advertisement.IsReady(unityAdsZoneIdRewarded))
            {
                Debug.Log("UnityAds rewarded zone not ready");
                return;
            }

            var options = new ShowOptions();
            options.resultCallback = HandleShowResult;

            Advertisement.Show(unityAdsZoneIdRewarded, options);
        }
    }

    /// <summary>
    /// Result handler for the non-retry zone: only a finished video gives diamonds and disables the
    /// bonus button; a skip or failure just logs.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video rewarded completed.");
                GameManager.Instance.MoreDiamonds();
                UIController.Instance.DeactivateBonusDiamondsButton();
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
    }

    /// <summary>
    /// Result handler for the retry zone: a finished video continues the game, while a skip or
    /// failure calls ShowCountdownUnpause(false) instead.
    /// </summary>
    void HandleShowRetryResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video retry rewarded completed.");
                GameManager.Instance.Continue();
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                UIController.Instance.ShowCountdownUnpause(false);
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                UIController.Instance.ShowCountdownUnpause(false);
                break;
        }
    }

    /// <summary>
    /// Reports readiness of the non-retry zone only; the retry zone is checked inside ShowUnityAds.
    /// </summary>
    public bool IsReady()
    {
        return Advertisement.IsReady(unityAdsZoneIdRewarded);
    }


    private void RequestInterstitial ()
    {
        interstitial = new InterstitialAd(adMobInterstitialId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void ShowAdMobInterstitial()
    {
        // Nothing is shown or requested while the ad is still loading. After a show, a fresh
        // request starts at once so the next call can find a loaded ad.
        if(interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }
}

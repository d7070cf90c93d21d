// Stand-in for Unity Ads (UnityEngine.Advertisements), Google Mobile Ads (GoogleMobileAds.Api) and
// Play services' Status: no ad network; a rewarded ad's result comes on the next frame, Finished
// unless the host chose otherwise; the interstitial loads, shows once and says so.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        /// <summary>The result the next ads give; null when no ad is ready.</summary>
        internal static ShowResult? next = ShowResult.Finished;

        public static bool IsReady(string placementId) => next != null;

        public static void Show(string placementId, ShowOptions options)
        {
            var result = next ?? ShowResult.Failed;
            Engine.Out.WriteLine("ad " + placementId + ": " + result);
            Engine.Later(() => options.resultCallback(result));
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class AdSize { }
    public class AdFailedToLoadEventArgs : EventArgs { }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Engine.Out.WriteLine("interstitial ad " + adUnitId + " loaded");
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Engine.Out.WriteLine("interstitial ad " + adUnitId + " shown");
        }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}

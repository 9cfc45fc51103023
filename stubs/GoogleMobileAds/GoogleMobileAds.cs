// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load at once; a rewarded
// video shown pays its reward and closes (unless the player closes it early, SkipNext); an
// interstitial shown closes; a banner shows and hides.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds { public static void Initialize(string appId) => Debug.Log("MobileAds.Initialize " + appId); }

    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class Reward : EventArgs { public string Type = "reward"; public double Amount = 1; }
    public enum AdPosition { Top, Bottom }
    public class AdSize { public static readonly AdSize Banner = new AdSize(); }

    public class InterstitialAd
    {
        bool _loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => _loaded = true;
        public bool IsLoaded() => _loaded;
        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            Debug.Log("Interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
        public void Destroy() => _loaded = false;
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        /// <summary>The player's part: true closes the next video before its end, without the reward.</summary>
        public static bool SkipNext;
        bool _loaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public void LoadAd(AdRequest request, string adUnitId) => _loaded = true;
        public bool IsLoaded() => _loaded;
        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            bool skip = SkipNext;
            SkipNext = false;
            Debug.Log(skip ? "Rewarded video closed early" : "Rewarded video shown");
            if (!skip) OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView
    {
        public bool Visible { get; private set; }
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) { }
        public void Show() { Visible = true; Debug.Log("Banner shown"); }
        public void Hide() { Visible = false; Debug.Log("Banner hidden"); }
        public void Destroy() => Visible = false;
    }
}

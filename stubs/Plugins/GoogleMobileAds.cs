// Stand-in for Google Mobile Ads, the ad service: banners, interstitials and rewarded videos
// load at once and "show" by printing with "[Ads]". The host can make the next video close
// before its end and make loading fail (AdService).
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        BottomRight
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    /// <summary>For the host: how the ad service answers.</summary>
    public static class AdService
    {
        public static bool FailLoading;
        public static bool CloseNextVideoEarly;
    }

    public class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[Ads] banner LoadAd " + adUnitId);
            if (!AdService.FailLoading)
            {
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            Console.WriteLine("[Ads] banner Destroy");
        }
    }

    /// <summary>What interstitials and rewarded videos share: loading, and closing after a show.</summary>
    public abstract class FullScreenAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Load(string kind, string adUnitId)
        {
            Console.WriteLine("[Ads] " + kind + " LoadAd " + adUnitId);
            loaded = !AdService.FailLoading;
            if (!loaded)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
            }
        }

        /// <summary>A shown ad prints and is used up.</summary>
        protected void Shown(string what)
        {
            loaded = false;
            Console.WriteLine("[Ads] " + what);
        }

        protected void Closed()
        {
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        readonly string adUnitId;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load("interstitial", adUnitId);
        }

        public void Show()
        {
            if (IsLoaded())
            {
                Shown("interstitial Show");
                Closed();
            }
        }

        public void Destroy()
        {
            Console.WriteLine("[Ads] interstitial Destroy");
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>For the host: a new start drops the handlers of the last one.</summary>
        public static void Reset()
        {
            Instance = new RewardBasedVideoAd();
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load("video", adUnitId);
        }

        /// <summary>Plays the video: rewarded, then closed; closed alone when it is cut short.</summary>
        public void Show()
        {
            if (IsLoaded())
            {
                bool early = AdService.CloseNextVideoEarly;
                AdService.CloseNextVideoEarly = false;
                Shown("video Show" + (early ? ", closed before its end" : ""));
                if (!early)
                {
                    OnAdRewarded?.Invoke(this, new Reward());
                }
                Closed();
            }
        }
    }
}

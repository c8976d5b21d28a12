// Stand-in for the ad network that RewardsAds calls: banners, interstitials and rewarded videos
// are "shown" by printing a line; a rewarded video always plays to its end.
using System;

namespace Ads
{
    public static class AdNetwork
    {
        public static bool BannerVisible { get; private set; }

        public static void ShowBanner()
        {
            if (!BannerVisible) Console.WriteLine("[ads] banner shown");
            BannerVisible = true;
        }

        public static void HideBanner()
        {
            if (BannerVisible) Console.WriteLine("[ads] banner hidden");
            BannerVisible = false;
        }

        public static void ShowInterstitial()
        {
            Console.WriteLine("[ads] interstitial shown");
        }

        public static void ShowRewardedVideo(Action<bool> finished)
        {
            Console.WriteLine("[ads] rewarded video shown");
            finished(true);
        }
    }
}

// Stand-in for the Chartboost SDK (ChartboostSDK): caching an in-play ad gives a blank 256x256
// icon at once and fires the cache event; taking the ad empties the cache.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string location;

        CBLocation(string location)
        {
            this.location = location;
        }

        public override string ToString()
        {
            return location;
        }
    }

    public enum CBImpressionError
    {
        NoAdFound
    }

    public class CBInPlay
    {
        public Texture2D appIcon { get; internal set; }

        public void show()
        {
            Console.WriteLine("[chartboost] in-play ad shown");
        }
    }

    public static class Chartboost
    {
        static Dictionary<CBLocation, CBInPlay> cache = new Dictionary<CBLocation, CBInPlay>();

        public static event Action<CBLocation> didCacheInPlay;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;

        public static void cacheInPlay(CBLocation location)
        {
            cache[location] = new CBInPlay { appIcon = new Texture2D(256, 256) { name = "in-play icon" } };
            Console.WriteLine("[chartboost] in-play ad cached at " + location);
            // The cache handlers run inside this call, before cacheInPlay returns; the real SDK
            // raises the event later, once its download has finished.
            if (didCacheInPlay != null) didCacheInPlay(location);
        }

        public static CBInPlay getInPlay(CBLocation location)
        {
            if (cache.TryGetValue(location, out CBInPlay ad))
            {
                cache.Remove(location);
                return ad;
            }
            if (didFailToLoadInPlay != null) didFailToLoadInPlay(location, CBImpressionError.NoAdFound);
            return null;
        }
    }
}

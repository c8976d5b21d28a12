// Stand-in for the DevToDev analytics SDK: each call prints one line with the event and its
// parameters. Nothing goes to a network.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevToDev
{
    public enum SocialNetwork
    {
        Vk, Facebook
    }

    public class CustomEventParams
    {
        readonly List<string> items = new List<string>();

        public void AddParam(string key, int value) { items.Add(key + "=" + value); }
        public void AddParam(string key, float value) { items.Add(key + "=" + value); }
        public void AddParam(string key, string value) { items.Add(key + "=" + value); }

        public override string ToString()
        {
            return string.Join(", ", items);
        }
    }

    public static class Analytics
    {
        /// <summary>
        /// Both keys are ignored and nothing is checked; the real SDK uses them to identify the
        /// app.
        /// </summary>
        public static void Initialize(string appKey, string secretKey)
        {
            Console.WriteLine("[analytics] session started");
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams = null)
        {
            Console.WriteLine("[analytics] event " + eventName + (eventParams == null ? "" : " (" + eventParams + ")"));
        }

        public static void SocialNetworkConnect(SocialNetwork network)
        {
            Console.WriteLine("[analytics] social connect " + network);
        }

        public static void SocialNetworkPost(SocialNetwork network, string reason)
        {
            Console.WriteLine("[analytics] social post " + network + ": " + reason);
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Console.WriteLine("[analytics] in-app purchase " + purchaseType + " x" + purchaseAmount + " " + purchasePrice + " " + purchaseCurrency);
        }
    }
}

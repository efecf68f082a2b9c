// Stand-in for the engine's ad and analytics services (UnityEngine.Advertisements,
// UnityEngine.Analytics). Not the services: no ad is fetched and no event is sent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>
    /// Every placement is ready and a shown video finishes a few seconds later. Only a test's own
    /// call changes ready or result.
    /// </summary>
    public static class Advertisement
    {
        public const float VIDEO_LENGTH = 3f;
        public static bool ready;
        public static ShowResult result;

        internal static void Reset()
        {
            ready = true;
            result = ShowResult.Finished;
        }

        public static bool IsReady(string placementId) => ready;

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("ads: showing " + placementId);
            var outcome = result;
            Engine.Later(() => options.resultCallback?.Invoke(outcome), VIDEO_LENGTH);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AdvertisingNetwork { UnityAds }

    public enum ScreenName { Leaderboard }

    /// <summary>
    /// Each event prints its name.
    /// </summary>
    public static class AnalyticsEvent
    {
        static void Print(string name) => Console.WriteLine("analytics: " + name);

        public static void Custom(string customEventName, IDictionary<string, object> eventData = null) => Print(customEventName);
        public static void AdStart(bool rewarded, AdvertisingNetwork network, string placementId, IDictionary<string, object> eventData) => Print("ad_start");
        public static void AdComplete(bool rewarded, AdvertisingNetwork network, string placementId, IDictionary<string, object> eventData) => Print("ad_complete");
        public static void AdSkip(bool rewarded, AdvertisingNetwork network, string placementId, IDictionary<string, object> eventData) => Print("ad_skip");
        public static void ScreenVisit(ScreenName screenName, IDictionary<string, object> eventData) => Print("screen_visit");

        public static void IAPTransaction(string transactionContext, float price, string itemId, string itemType, string level,
            string transactionId, IDictionary<string, object> eventData) => Print("iap_transaction");
    }
}

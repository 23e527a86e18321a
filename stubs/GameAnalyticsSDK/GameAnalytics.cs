// Stand-in for GameAnalyticsSDK.GameAnalytics: the analytics service is not signed in here, so events are sent nowhere.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue) { }

        public static void NewDesignEvent(string eventName, IDictionary<string, object> customFields) { }
    }
}

// Stand-in for the video ad service's client (TapsellPlus). No ads are shown: a requested zone
// opens, rewards and closes at once.
using System;
using System.Collections.Generic;

namespace TapsellPlusSDK
{
    public class TapsellError
    {
        public string message;
    }

    public static class TapsellPlus
    {
        private static string appKey;
        private static readonly HashSet<string> requested = new HashSet<string>();

        public static void initialize(string key) { appKey = key; }

        /// <summary>
        /// The answer comes at once, inside this call, where the real service answers later after
        /// fetching an ad over the network.
        /// </summary>
        public static void requestRewardedVideo(string zoneId, Action<string> onResponse, Action<TapsellError> onError)
        {
            if (appKey == null || string.IsNullOrEmpty(zoneId))
            {
                onError(new TapsellError { message = appKey == null ? "not initialized" : "no zone" });
                return;
            }
            requested.Add(zoneId);
            onResponse(zoneId);
        }

        public static void showAd(string zoneId, Action<string> onOpen, Action<string> onClose, Action<string> onReward, Action<TapsellError> onError)
        {
            if (!requested.Remove(zoneId))
            {
                onError(new TapsellError { message = "no ad requested for " + zoneId });
                return;
            }
            onOpen(zoneId);
            onReward(zoneId);
            onClose(zoneId);
        }
    }
}

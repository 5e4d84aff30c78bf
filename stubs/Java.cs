// Stand-ins for the two Java classes that AndroidJavaClass reaches: Unity's player activity, and the
// Amazon keywords plugin, which answers each fetch on a later frame through UnitySendMessage.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly AndroidJavaObject currentActivity = new AndroidJavaObject();

        /// <summary>Delivered to the active GameObject of that name on the next frame.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message) =>
            EngineLoop.Post(() => GameObject.Find(gameObjectName)?.SendMessage(methodName, message));
    }
}

namespace com.jalteza.amazonmmb
{
    public static class AmazonMMBManager
    {
        static string appKey = "";

        public static void registerAppKey(string key, AndroidJavaObject activity, bool useGeoLocation, bool enableLogging, bool enableTesting) =>
            appKey = key ?? "";

        public static void getBannerKeywords(string slotUUID, int width, int height, string callId) => Answer(callId, slotUUID, width + "x" + height);
        public static void getInterstitialKeywords(string slotUUID, string callId) => Answer(callId, slotUUID, "interstitial");

        // The answer is "callId:keywords"; with no app key registered the keywords are empty.
        static void Answer(string callId, string slotUUID, string size) =>
            com.unity3d.player.UnityPlayer.UnitySendMessage("NativeCallbackManager", "OnNativeCallback",
                callId + ":" + (appKey.Length == 0 ? "" : "amzn_slot:" + slotUUID + ",amzn_size:" + size));
    }
}

/*
 * Bridges to an Android Java plugin that registers an app key and fetches keywords for banner and
 * interstitial slots. The Unity activity and the plugin class are looked up lazily and cached in
 * static fields, and Initialize has to run before the fetch methods so that those fields are set.
 * Fetch callbacks are registered with NativeCallbackManager, and on any exception a fetch answers
 * at once with an empty string so callers still go on.
 */
using Assets.Scripts.Native;
using System;
using UnityEngine;

namespace Assets.Scripts.Amazon
{
    public class AmazonMMBManager : MonoBehaviour
    {
        /// <summary>
        /// Set before the native registration, so a failed registration still counts as done and is
        /// not retried in this session.
        /// </summary>
        private static bool _hasInitializedMobileMatchBuy;

        private static AndroidJavaObject _androidActivity;
        private static AndroidJavaClass _androidAmazonMMBManagerPlugin;

        public static bool HasInitialized()
        {
            return _hasInitializedMobileMatchBuy;
        }

        private static void InitializeJavaObjects()
        {
            // Each cached object is created only while its field is null, so repeated calls make
            // no new Java lookups.
            if (_androidActivity == null)
            {
                // open unity android activity
                AndroidJavaClass javaUnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (javaUnityPlayerClass != null)
                {
                    // Reads the static currentActivity field of the Unity player class; the
                    // activity is passed to the plugin in registerAppKey.
                    _androidActivity = javaUnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }

            if (_androidAmazonMMBManagerPlugin == null)
            {
                _androidAmazonMMBManagerPlugin = new AndroidJavaClass("com.jalteza.amazonmmb.AmazonMMBManager");
            }
        }

        public static void Initialize(string appKey, bool useGeoLocation, bool enableLogging, bool enableTesting)
        {
            if (_hasInitializedMobileMatchBuy)
            {
                // initialize once per session
                return;
            }
            _hasInitializedMobileMatchBuy = true;

            try
            {
                InitializeJavaObjects();

                // Exceptions from the lookup or from the call are logged here rather than thrown
                // to the caller.
                _androidAmazonMMBManagerPlugin.CallStatic("registerAppKey", appKey, _androidActivity, useGeoLocation, enableLogging, enableTesting);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to initialize amazon mmb manager, reason: " + e.Message);
            }
        }

        /// <summary>
        /// Must be called after Initialize; otherwise the plugin class is still null and the call
        /// logs an error and answers with empty keywords.
        /// </summary>
        public static void FetchBannerKeywords(string slotUUID, Action<object> callback)
        {
            try
            {
                // The id returned when the callback is registered goes to the native method along
                // with the slot id.
                string callId = NativeCallbackManager.RegisterCallbackFunction(callback);
                _androidAmazonMMBManagerPlugin.CallStatic("getBannerKeywords", slotUUID, 320, 50, callId);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to fetch banner amazon keywords, reason: " + e.Message);
                // Answering with an empty string keeps the caller's continuation running when the
                // native call fails.
                callback(string.Empty);
            }
        }

        public static void FetchInterstitialKeywords(string slotUUID, Action<object> callback)
        {
            try
            {
                string callId = NativeCallbackManager.RegisterCallbackFunction(callback);
                _androidAmazonMMBManagerPlugin.CallStatic("getInterstitialKeywords", slotUUID, callId);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to fetch interstitial amazon keywords, reason: " + e.Message);
                callback(string.Empty);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Native
{
    /// <summary>
    /// Receives the native plugins' answers, sent as "callId:result" to this GameObject, and hands
    /// each result to the callback registered under that id, once.
    /// </summary>
    public class NativeCallbackManager : MonoBehaviour
    {
        private static NativeCallbackManager instance;
        private static int lastCallId;
        private readonly Dictionary<string, Action<object>> callbacks = new Dictionary<string, Action<object>>();

        public static NativeCallbackManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameObject("NativeCallbackManager").AddComponent<NativeCallbackManager>();
                return instance;
            }
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public static string RegisterCallbackFunction(Action<object> callback)
        {
            string callId = (++lastCallId).ToString();
            Instance.callbacks[callId] = callback;
            return callId;
        }

        void OnNativeCallback(string message)
        {
            int separator = message.IndexOf(':');
            string callId = message.Substring(0, separator);
            Action<object> callback;
            if (callbacks.TryGetValue(callId, out callback))
            {
                callbacks.Remove(callId);
                callback(message.Substring(separator + 1));
            }
        }
    }
}

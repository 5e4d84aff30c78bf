/*
 * Drives MoPub banner, interstitial and rewarded video ads from one persistent singleton
 * component. Awake starts the SDK and loads plugins for every ad unit id in the three network
 * tables, but the load and show methods only ever read the MoPub entry. Banner refreshes and
 * interstitial requests first go through the Amazon keyword fetch, whose callback carries the
 * keywords into the MoPub request. Loaded flags, set by SDK events subscribed in Start, block a
 * second load while an ad waits to be shown. Showing flags make a new request wait up to 30
 * seconds for the current ad to close.
 */
using Assets.Scripts.Amazon;
using Firebase.RemoteConfig;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Ads
{
	public class GameAdManager : MonoBehaviour
	{
		/// <summary>
		/// Singleton reference, set in the first Awake; any later copy destroys its own GameObject
		/// there.
		/// </summary>
		private static GameAdManager instance;

		private int _selectedToggleIndex;
		private string[] _bannerAdUnits;
		private string[] _interstitialAdUnits;
		private string[] _rewardedAdUnits;

		/// <summary>
		/// Set when a show is attempted and cleared by the dismissed event; while true,
		/// RequestInterstitialWhenReady holds back the next request.
		/// </summary>
		public bool showingInterstitial = false;
		/// <summary>
		/// Counts the one-second waits of the pending interstitial request; reset to 0 just before
		/// each request coroutine starts.
		/// </summary>
		private int secondsWaitedForInterstitial = 0;
		public bool interstitialLoadedAndNotShown = false;

		/// <summary>
		/// Starts at creation time, so the first interstitial can show only after
		/// TimeBetweenInterstitials seconds have passed since the component was made.
		/// </summary>
		private DateTime showLastInterstitialTime = DateTime.Now;

		public int CoinsToReward;

		public bool showingRewarded = false;
		private int secondsWaitedForRewarded = 0;
		public bool rewardedLoadedAndNotShown = false;

		private string[] _networkList = { "MoPub", "AdMob", "Facebook"};

		/// <summary>
		/// Ad unit ids per network for each ad type; Awake registers all of them with the SDK,
		/// while the request and show paths look up only the "MoPub" key.
		/// </summary>
		private Dictionary<string, string[]> _bannerDict = new Dictionary<string, string[]>()
		{
			{ "AdMob", new []{ "ADMOB_BANNER_AD_UNIT_ID" } },
			{ "Facebook", new []{ "FACEBOOK_BANNER_PLACEMENT_ID" } },
			{ "MoPub", new []{ "MOPUB_BANNER_AD_UNIT_ID" } }
		};
		private Dictionary<string, string[]> _interstitialDict = new Dictionary<string, string[]>()
		{
			{ "AdMob", new []{ "ADMOB_INTERSTITIAL_AD_UNIT_ID" } },
			{ "Facebook", new []{ "FACEBOOK_INTERSTITIAL_PLACEMENT_ID" } },
			{ "MoPub", new []{ "MOPUB_INTERSTITIAL_AD_UNIT_ID" } }
		};
		private Dictionary<string, string[]> _rewardedDict = new Dictionary<string, string[]>()
		{
			{ "MoPub", new []{ "MOPUB_REWARDED_AD_UNIT_ID" } }
		};

		public static GameAdManager Instance
		{
			// Creates a new GameObject with this component when none exists; its Awake then runs,
			// marking it persistent and starting the SDK.
			get { return instance ?? (instance = new GameObject("GameAdManager").AddComponent<GameAdManager>()); }
		}

		private void Update()
		{

		}

		private static bool IsAdUnitArrayNullOrEmpty(string[] adUnitArray)
		{
			return adUnitArray == null || adUnitArray.Length == 0;
		}

		public void loadAvailableBanner()
		{
			if (!PCGameManager.Instance.showAds) return;

			_bannerAdUnits =   _bannerDict.ContainsKey("MoPub") ? _bannerDict["MoPub"] : null;

			if (!IsAdUnitArrayNullOrEmpty(_bannerAdUnits))
			{
				var bannerAdUnit = _bannerAdUnits[0];

				// Creation is followed by ShowBanner with false, while showAvailableBanner passes
				// true, so creating and displaying the banner are separate calls.
				MoPubAndroid.CreateBanner(bannerAdUnit, MoPubBase.AdPosition.BottomCenter);
				MoPubAndroid.ShowBanner(bannerAdUnit, false);
			}
			else
			{
				Debug.LogError("no banner ads for MoPub" + _bannerAdUnits);
			}
		}

		public void refreshBannerAndLoadAd(Action onComplete = null)
        {
			if (!PCGameManager.Instance.showAds) return;

			// The refresh runs inside the keyword callback, so it waits for the Amazon fetch to
			// answer, or runs at once with an empty string when that fetch is off or fails.
			fetchAmazonMobileMatchBuyKeywordsIfEnabled(true, (string keywords) =>
			{
				_bannerAdUnits = _bannerDict.ContainsKey("MoPub") ? _bannerDict["MoPub"] : null;

				if (!IsAdUnitArrayNullOrEmpty(_bannerAdUnits))
				{
					var bannerAdUnit = _bannerAdUnits[0];

					// The same keyword string is passed in both keyword arguments.
					MoPubAndroid.RefreshBanner(bannerAdUnit, keywords, keywords);
				}
				else
				{
					Debug.LogError("no banner ads for MoPub" + _bannerAdUnits);
				}

				if (onComplete != null)
				{
					onComplete();
				}
			});
		}

		public void showAvailableBanner()
		{
			if (!PCGameManager.Instance.showAds) return;

			_bannerAdUnits =  _bannerDict.ContainsKey("MoPub") ? _bannerDict["MoPub"] : null;

			if (!IsAdUnitArrayNullOrEmpty(_bannerAdUnits))
			{
				var bannerAdUnit = _bannerAdUnits[0];
				MoPubAndroid.ShowBanner(bannerAdUnit, true);
			}
			else
			{
				Debug.LogError("no banner ads for MoPub" + _bannerAdUnits);
			}
		}

		public void loadAvailableInterstitials(int gameState)
		{
			if (!PCGameManager.Instance.showAds) return;

            // Skips the request while a loaded interstitial is still unshown; the loaded event
            // sets this flag and showLoadedInterstitials clears it.
            if (interstitialLoadedAndNotShown)
				return;

			fetchAmazonMobileMatchBuyKeywordsIfEnabled(false, (string keywords) =>
			{
				_interstitialAdUnits = _interstitialDict.ContainsKey("MoPub") ? _interstitialDict["MoPub"] : null;

				if (!IsAdUnitArrayNullOrEmpty(_interstitialAdUnits))
				{
					// gameState indexes the MoPub id array, which holds one id, so only 0 is in
					// range; the shown-event handler passes 0.
					var interstitialAdUnit = _interstitialAdUnits[gameState];

					Debug.Log("requesting interstitial with AdUnit: " + interstitialAdUnit);

					// Resetting the shared counter before starting the coroutine gives each
					// request its own 30-second allowance.
					secondsWaitedForInterstitial = 0;
					StartCoroutine(RequestInterstitialWhenReady(interstitialAdUnit, keywords));
				}
				else
				{
					Debug.Log("No interstitial AdUnits for  x");
				}
			});
		}

		IEnumerator RequestInterstitialWhenReady(string interstitialAdUnit, string keywords)
		{
			// Polls once a second while an interstitial is on screen, for at most 30 waits:
			// dismissed after 12 seconds, the request goes out at about 12 seconds; never
			// dismissed, it goes out after 30.
			while (showingInterstitial && secondsWaitedForInterstitial < 30)
			{
				secondsWaitedForInterstitial++;
				yield return new WaitForSeconds(1.0f);
			}

			MoPubAndroid.RequestInterstitialAd(interstitialAdUnit, keywords, string.Empty);
		}

		public void showLoadedInterstitials(int gameState)
		{
			if (!PCGameManager.Instance.showAds) return;

			_interstitialAdUnits = _interstitialDict.ContainsKey("MoPub") ? _interstitialDict["MoPub"] : null;

			if (!IsAdUnitArrayNullOrEmpty(_interstitialAdUnits))
			{
				var interstitialAdUnit = _interstitialAdUnits[gameState];
				showingInterstitial = true;

				// Throttles by wall-clock time: with TimeBetweenInterstitials at 60, a call 45
				// seconds after the last show skips it, while one at 61 seconds shows the ad and
				// restarts the interval.
				double difference = (DateTime.Now - showLastInterstitialTime).TotalSeconds;
				if (difference > PCGameManager.Instance.TimeBetweenInterstitials)
				{
					showLastInterstitialTime = DateTime.Now;
					// Clearing the flag before showing lets the shown event's
					// loadAvailableInterstitials call get past its guard and request the next ad.
					interstitialLoadedAndNotShown = false;
					MoPubAndroid.ShowInterstitialAd(interstitialAdUnit);
				}
			}
		}

		public void loadAvailableRewardedVideos()
		{
			if (!PCGameManager.Instance.showAds) return;

			if (rewardedLoadedAndNotShown)
				return;

			// Any non-zero hideRewarded turns rewarded loading off.
			if (PCGameManager.Instance != null
					&& PCGameManager.Instance.hideRewarded != 0)
			{
				return;
			}


			_rewardedAdUnits =  _rewardedDict.ContainsKey("MoPub") ? _rewardedDict["MoPub"] : null;

			if (!IsAdUnitArrayNullOrEmpty(_rewardedAdUnits))
			{
				var rewardedAdUnit = _rewardedAdUnits[0];
	
				secondsWaitedForRewarded = 0;
				StartCoroutine(RequestRewardedWhenReady(rewardedAdUnit));
			}
			else
			{
				Debug.Log("No Rewarded AdUnits for  x");
			}
		}

		IEnumerator RequestRewardedWhenReady(string rewardedAdUnit)
		{
			// Same 30-step, one-second wait as for interstitials, tied to showingRewarded, which
			// the closed event clears.
			while (showingRewarded && secondsWaitedForRewarded < 30)
			{
				secondsWaitedForRewarded++;
				yield return new WaitForSeconds(1.0f);
			}


			MoPubAndroid.RequestRewardedVideo(rewardedAdUnit, null, null, null, 99999d, 99999d, null);
		}

		public void showLoadedRewarded(int coinsToReward)
		{
			_rewardedAdUnits =  _rewardedDict.ContainsKey("MoPub") ? _rewardedDict["MoPub"] : null;

			if (!IsAdUnitArrayNullOrEmpty(_rewardedAdUnits))
			{
				var rewardedAdUnit = _rewardedAdUnits[0];
				showingRewarded = true;
				// Clearing the flag lets the shown event's loadAvailableRewardedVideos call
				// request the next video.
				rewardedLoadedAndNotShown = false;

				MoPubAndroid.ShowRewardedVideo(rewardedAdUnit, null);
			}
		}

		/// <summary>
		/// Always ends by handing onFetched either Amazon keywords or an empty string, except when
		/// showAds is off or onFetched is null, where it returns without calling it. With the
		/// remote config flag on, onFetched runs from the fetch callback; a callback value that is
		/// not a string arrives as null through the as cast. When the flag is off or reading the
		/// config throws, onFetched gets an empty string at once.
		/// </summary>
		private void fetchAmazonMobileMatchBuyKeywordsIfEnabled(bool isBanner, Action<string> onFetched)
		{
			if (!PCGameManager.Instance.showAds) return;

			if (onFetched == null) return;
			try
			{
				var amazonMMBEnabled = FirebaseRemoteConfig.GetValue("amazon_mmb_enabled").BooleanValue;
				if (amazonMMBEnabled)
				{
					var amazonAppKey = FirebaseRemoteConfig.GetValue("amazon_app_key").StringValue;
					// Initialize does its registration only on the first call in a session, so
					// later calls return at once.
					AmazonMMBManager.Initialize(amazonAppKey, false, false, false);

					if (isBanner)
					{
						var amazonBannerUUID = FirebaseRemoteConfig.GetValue("amazon_banner_uuid").StringValue;
						AmazonMMBManager.FetchBannerKeywords(amazonBannerUUID, (object keywords) =>
						{
							// unbox the string from the weird callback param
							var stringKeywords = keywords as string;
							onFetched(stringKeywords);
						});
					}
					else
					{
						var amazonInterstialUUID = FirebaseRemoteConfig.GetValue("amazon_interstitial_uuid").StringValue;
						AmazonMMBManager.FetchInterstitialKeywords(amazonInterstialUUID, (object keywords) =>
						{
							// unbox the string from the weird callback param
							var stringKeywords = keywords as string;
							onFetched(stringKeywords);
						});
					}

					// The callback then fires later from the native side, or at once with empty
					// keywords when the plugin call fails, instead of falling through to the empty
					// default.
					return;
				}
			}
			catch(System.Exception e)
			{
				Debug.LogError("Failed to load amazon keywords, reason: " + e.Message);
			}

			// no go for amazon mmb, there's contingency ways.
			onFetched(string.Empty);
		}

		/// <summary>
		/// A second instance destroys its GameObject and returns before SDK setup, so setup runs
		/// only for the instance that is kept.
		/// </summary>
		void Awake()
		{
			// if we don't have an [_instance] set yet
			if (instance == null)
				instance = this;

			// otherwise, if we do, kill this thing
			else if (instance != this)
			{
				Destroy(gameObject);
				return;
			}

			DontDestroyOnLoad(gameObject);
			Debug.Log("MoPub: starting GameAdManager");

			var banners = new string[0];
			var interstitials = new string[0];
			var rewardeds = new string[0];
			foreach (var bannerId in _bannerDict.Values)
			{
				// Union merges the per-network id arrays into one array and drops duplicates.
				banners = banners.Union(bannerId).ToArray();
			}
			foreach (var interstitialId in _interstitialDict.Values)
			{
				interstitials = interstitials.Union(interstitialId).ToArray();
			}
			foreach (var rewardedId in _rewardedDict.Values)
			{
				rewardeds = rewardeds.Union(rewardedId).ToArray();
			}

			// The first id in the merged banner list is the one handed to the SDK configuration.
			var config = new MoPubBase.SdkConfiguration { AdUnitId = banners[0] };
			MoPubAndroid.InitializeSdk(config);
			MoPubAndroid.LoadBannerPluginsForAdUnits(banners);
			MoPubAndroid.LoadInterstitialPluginsForAdUnits(interstitials);
			MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(rewardeds);
		}

		void Start()
		{
			// An ad on screen requests the next of its kind, which waits until the shown one has gone.
			MoPubManager.OnInterstitialLoadedEvent += adUnitId => interstitialLoadedAndNotShown = true;
			MoPubManager.OnInterstitialShownEvent += adUnitId => loadAvailableInterstitials(0);
			// Clearing the showing flags on dismiss and close ends a waiting request coroutine's
			// loop at its next one-second check.
			MoPubManager.OnInterstitialDismissedEvent += adUnitId => showingInterstitial = false;
			MoPubManager.OnRewardedVideoLoadedEvent += adUnitId => rewardedLoadedAndNotShown = true;
			MoPubManager.OnRewardedVideoShownEvent += adUnitId => loadAvailableRewardedVideos();
			MoPubManager.OnRewardedVideoClosedEvent += adUnitId => showingRewarded = false;
		}
	}
}

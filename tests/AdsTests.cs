/*
 * Checks how the game sets up and drives its ads by running it through the GameTest helpers and
 * counting the call strings that appear in the captured console output. Each test starts from the
 * preload scene. KOCHAVA_PARTNERS and REMOTE_CONFIG are pointed at files written into the test's
 * own folder before that scene opens, so their contents are in place on the first frame. Expected
 * strings must match the logged call text exactly, down to spaces and empty keyword slots.
 */
using Assets.Scripts.Ads;
using Assets.Scripts.Amazon;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// The partner text expected when no partner file is given; file entries that are kept are
    /// appended after it, each after ", ".
    /// </summary>
    const string FixedPartners = "Partners: Google Adwords, Google Admob, Google Analytics, Google Firebase, Facebook, Kochava, "
        + "AppLovin, AdColony, MoPub, Amazon Ads, Mixpanel, Game Analytics, Unity, Tapjoy";
    const string Interstitial = "MOPUB_INTERSTITIAL_AD_UNIT_ID";
    /// <summary>
    /// Enables Amazon with one slot for banners and one for interstitials, so slot-b and slot-i can
    /// be traced into the request keywords.
    /// </summary>
    const string AmazonConfig = "{\"amazon_mmb_enabled\": true, \"amazon_app_key\": \"app-1\", \"amazon_banner_uuid\": \"slot-b\", \"amazon_interstitial_uuid\": \"slot-i\"}";

    [Fact]
    public void ContinueRecordsConsentStartsTheAdsAndLaterRunsSkipTheDialog()
    {
        System.Environment.SetEnvironmentVariable("KOCHAVA_PARTNERS",
            Write("partners.json", "[{\"name\": \"Google Admob Mediation\"}, {\"name\": \"Vungle\"}, {\"name\": \"ironSource\"}]"));
        Host.Open("_preload");
        Frames(1);
        // Of the three file entries only Vungle and ironSource are expected after the fixed list.
        Assert.Equal(FixedPartners + ", Vungle, ironSource", TextOf("PartnerList"));
        Run("click ConsentDialog Continue");
        Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("consent"));
        Assert.Null(Find("ConsentDialog"));
        Assert.NotNull(Find("Canvas"));
        // Entries that lack a closing parenthesis are matched as prefixes, because Logged counts
        // substrings, so any arguments after them are accepted.
        foreach (var call in new[] { "CreateBanner(MOPUB_BANNER_AD_UNIT_ID, BottomCenter)", "ShowBanner(MOPUB_BANNER_AD_UNIT_ID, False)",
            "ShowBanner(MOPUB_BANNER_AD_UNIT_ID, True)", "RequestInterstitialAd(" + Interstitial, "RequestRewardedVideo(" })
            Assert.Equal(1, Logged(call));
        // A second run with consent already stored reaches the Canvas on its first frame, with no
        // dialog to click.
        Host.Open("_preload");
        Frames(1);
        Assert.NotNull(Find("Canvas"));
    }

    [Fact]
    public void PreloadSetsUpTheSdkWithTheUnitsOfAllNetworksAndWithoutAPartnerFileListsTheFixedPartners()
    {
        Host.Open("_preload");
        Frames(1);
        Assert.Equal(FixedPartners, TextOf("PartnerList"));
        Assert.Equal(1, Logged("InitializeSdk(ADMOB_BANNER_AD_UNIT_ID)"));
        // Banner and interstitial plugins are loaded for AdMob, Facebook and MoPub units, but
        // rewarded plugins only for the MoPub unit.
        Assert.Equal(1, Logged("LoadBannerPluginsForAdUnits([ADMOB_BANNER_AD_UNIT_ID, FACEBOOK_BANNER_PLACEMENT_ID, MOPUB_BANNER_AD_UNIT_ID])"));
        Assert.Equal(1, Logged("LoadInterstitialPluginsForAdUnits([ADMOB_INTERSTITIAL_AD_UNIT_ID, FACEBOOK_INTERSTITIAL_PLACEMENT_ID, " + Interstitial + "])"));
        Assert.Equal(1, Logged("LoadRewardedVideoPluginsForAdUnits([MOPUB_REWARDED_AD_UNIT_ID])"));
    }

    [Fact]
    public void BannerRefreshRunsItsCompletion()
    {
        StartGame();
        bool completed = false;
        GameAdManager.Instance.refreshBannerAndLoadAd(() => completed = true);
        Assert.True(completed);
        // The two empty slots after the unit id are the keyword arguments, empty without an Amazon
        // config.
        Assert.Equal(1, Logged("RefreshBanner(MOPUB_BANNER_AD_UNIT_ID, , )"));
    }

    [Fact]
    public void InterstitialWaitsForItsCooldownAndTheNextLoadsOnceItIsDismissed()
    {
        StartGame();
        var ads = GameAdManager.Instance;
        Assert.True(ads.interstitialLoadedAndNotShown);
        // TimeBetweenInterstitials is still at its default here, so this first call shows nothing;
        // setting it to 0 below lets the second call show.
        ads.showLoadedInterstitials(0);
        Assert.Equal(0, Logged("ShowInterstitialAd("));
        PCGameManager.Instance.TimeBetweenInterstitials = 0;
        ads.showLoadedInterstitials(0);
        Frames(1);
        Assert.Equal(1, Logged("ShowInterstitialAd(" + Interstitial + ")"));
        Assert.False(ads.showingInterstitial);
        // After 61 more frames a second interstitial request has gone out and is loaded again.
        Frames(61);
        Assert.Equal(2, Logged("RequestInterstitialAd(" + Interstitial));
        Assert.True(ads.interstitialLoadedAndNotShown);
    }

    [Fact]
    public void HideRewardedLoadsNoRewardedAd()
    {
        // The callback runs before the first frame, so hideRewarded is already set when the ads
        // start.
        StartGame(() => PCGameManager.Instance.hideRewarded = 1);
        Assert.Equal(0, Logged("RequestRewardedVideo("));
        Assert.Equal(1, Logged("RequestInterstitialAd("));
    }

    [Fact]
    public void ShowAdsOffSendsNoRequestsButARewardedAdStillShows()
    {
        StartGame(() => PCGameManager.Instance.showAds = false);
        GameAdManager.Instance.showLoadedInterstitials(0);
        // Summing the three counts demands that none occur: "Banner(" covers CreateBanner,
        // ShowBanner and RefreshBanner, and "Request" covers every request call.
        Assert.Equal(0, Logged("Banner(") + Logged("Request") + Logged("ShowInterstitialAd("));
        GameAdManager.Instance.showLoadedRewarded(0);
        Assert.Equal(1, Logged("ShowRewardedVideo(MOPUB_REWARDED_AD_UNIT_ID)"));
    }

    [Fact]
    public void EnabledAmazonKeywordsReachTheBannerAndTheInterstitial()
    {
        System.Environment.SetEnvironmentVariable("REMOTE_CONFIG", Write("config.json", AmazonConfig));
        StartGame();
        Assert.Equal(1, Logged("RequestInterstitialAd(" + Interstitial + ", amzn_slot:slot-i,amzn_size:interstitial, )"));
        bool completed = false;
        GameAdManager.Instance.refreshBannerAndLoadAd(() => completed = true);
        Frames(1);
        Assert.True(completed);
        // The Amazon banner keywords appear in both keyword slots of RefreshBanner, while the
        // interstitial has them only in the first.
        Assert.Equal(1, Logged("RefreshBanner(MOPUB_BANNER_AD_UNIT_ID, amzn_slot:slot-b,amzn_size:320x50, amzn_slot:slot-b,amzn_size:320x50)"));
    }

    [Fact]
    public void WhenTheKeywordsPluginFailedToLoadTheBannerAndTheInterstitialGoOutWithEmptyKeywords()
    {
        System.Environment.SetEnvironmentVariable("REMOTE_CONFIG", Write("config.json", AmazonConfig));
        // As after an Initialize whose plugin class did not load; the next test initializes again.
        SetAmazon("_hasInitializedMobileMatchBuy", true);
        SetAmazon("_androidAmazonMMBManagerPlugin", null);
        // The finally block clears the flag even when an assertion fails, so the faked state
        // cannot reach later tests.
        try
        {
            StartGame();
            Assert.Equal(1, Logged("RequestInterstitialAd(" + Interstitial + ", , )"));
            bool completed = false;
            GameAdManager.Instance.refreshBannerAndLoadAd(() => completed = true);
            Assert.True(completed);
            Assert.Equal(1, Logged("RefreshBanner(MOPUB_BANNER_AD_UNIT_ID, , )"));
        }
        finally
        {
            SetAmazon("_hasInitializedMobileMatchBuy", false);
        }
    }

    /// <summary>
    /// The fields are private statics, hence the NonPublic | Static flags; if a field is renamed,
    /// GetField gives null and SetValue throws a NullReferenceException.
    /// </summary>
    static void SetAmazon(string field, object value) =>
        typeof(AmazonMMBManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);

    [Theory]
    [InlineData("{\"amazon_mmb_enabled\": false, \"amazon_app_key\": \"app-1\"}", "")]
    [InlineData("not json", "Error: Failed to load amazon keywords, reason: ")]
    public void WithoutAmazonTheRequestGoesOutWithEmptyKeywords(string config, string logged)
    {
        System.Environment.SetEnvironmentVariable("REMOTE_CONFIG", Write("config.json", config));
        StartGame();
        Assert.Equal(1, Logged("RequestInterstitialAd(" + Interstitial + ", , )"));
        // For the disabled case the expected text is "", which any log contains, so that case
        // checks only the empty-keyword request.
        Assert.Contains(logged, log.ToString());
    }
}

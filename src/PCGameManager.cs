using Assets.Scripts.Ads;
using UnityEngine;

public class PCGameManager : MonoBehaviour
{
    private static PCGameManager instance;

    public bool showAds = true;
    // Seconds between interstitials.
    public int TimeBetweenInterstitials = 30;
    // A nonzero value turns rewarded ads off.
    public int hideRewarded = 0;
    public RateChecker RateChecker = new RateChecker();

    public static PCGameManager Instance
    {
        get { return instance ?? (instance = new GameObject("PCGameManager").AddComponent<PCGameManager>()); }
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // A consent given on an earlier run skips the dialog.
        if (PlayerPrefs.GetInt("consent") == 1)
        {
            ConsentResponded();
        }
    }

    /// <summary>
    /// Records the consent, starts the ads and goes on to the level select.
    /// </summary>
    public void ConsentResponded()
    {
        PlayerPrefs.SetInt("consent", 1);

        GameAdManager.Instance.loadAvailableBanner();
        GameAdManager.Instance.showAvailableBanner();
        GameAdManager.Instance.loadAvailableInterstitials(0);
        GameAdManager.Instance.loadAvailableRewardedVideos();

        Application.LoadLevel(1);
    }
}

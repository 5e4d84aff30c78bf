/*
 * Runs the round flow for a shooting scene. At start it sets the goalkeeper level, puts the saved
 * team's flag on every "Flag"-tagged object and shows a swipe hint. Each frame it shows or hides
 * the wall based on GoalKeeperLevel and GoalDetermine. ShowToaster fills the message texts and
 * starts ShowAndEndToaster, which can run a countdown and then call RestartGame. ContinueGame
 * plays a rewarded ad instead, and the MoPub callbacks, subscribed only while enabled, then close
 * the toaster on reward or allow restarting again on failure.
 */
using System;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Ads;
using UnityEngine;
using UnityEngine.UI;

public class DemoShoot : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts reach this component through the class.
    /// </summary>
    public static DemoShoot share;

    public GameObject toaster;
    public GameObject descTextObj;
    public GameObject optionsToaster;
    public Text toasterText;
    public Text descText;
    public Text continueCountDown;
    public GameObject rewardedBtn;

    private bool _isWallKick;
    /// <summary>
    /// True once RestartGame has run, so a countdown that ends later does not restart a second
    /// time. An options toaster clears it when it starts.
    /// </summary>
    private bool manualRestart = false;
    /// <summary>
    /// True from ContinueGame until the ad fails or the next options toaster starts. While true,
    /// the countdown leaves the toaster open and RestartGame returns at once.
    /// </summary>
    private bool _w2eActive = false;
    /// <summary>
    /// Set by the reward event and read by the closed event, so an ad closed without a reward
    /// counts as a failure.
    /// </summary>
    private bool shouldReward = false;

    private string gameLink = "market://details?id=YOUR_PACKAGE_ID";
    public string appleId = "YOUR_APPLE_APP_ID";
    
    [SerializeField] private int initialGKLevel = 10;

    private void OnEnable()
    {
        MoPubManager.OnRewardedVideoClickedEvent += onRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent += onRewardedVideoLeavingApplicationEvent;
    }

    /// <summary>
    /// Removes exactly the handlers OnEnable added, so a disabled object gets no ad callbacks.
    /// </summary>
    private void OnDisable()
    {
        MoPubManager.OnRewardedVideoClickedEvent -= onRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent -= onRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent -= onRewardedVideoClosedEvent;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent -= onRewardedVideoLeavingApplicationEvent;
    }

    /// <summary>
    /// The setter copies the value to Wall and, when it is true, places the wall relative to the
    /// current ball position.
    /// </summary>
    public bool IsWallKick
    {
        get { return _isWallKick; }
        set
        {
            _isWallKick = value;
            Wall.share.IsWall = _isWallKick;
            if (_isWallKick)
            {
                Wall.share.setWall(Shoot.share._ball.transform.position);
            }
        }
    }

    void Awake()
    {
        share = this;
    }
    
    // Update is called once per frame
    void Update()
    {
        // The wall request from GoalKeeperLevel is cleared after it is handled, so this block runs
        // once per request.
        if (GoalKeeperLevel.share.wall)
        {
            Wall.share.IsWall = true;
            IsWallKick = true;
            Wall.share.setWall(Shoot.share._ball.transform.position);
            Debug.Log(GoalKeeperLevel.share.wall.ToString());
            GoalKeeperLevel.share.wall = false;
        }
        else if (GoalDetermine.share.goals <= 0)
        {
            Wall.share.IsWall = false;
            IsWallKick = false;
            Wall.share.setWall(Shoot.share._ball.transform.position);
        }
    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        GoalKeeperLevel.share.setLevel(initialGKLevel);

        WcCountry country = new WcCountry(PlayerPrefs.GetString("Team", ""));

        // The team name is URI-escaped to build the resource path. A name containing a space, for
        // example, has it written as %20.
        Material flagMat = Resources.Load<Material>("CountryMat/" +
                                                     Uri.EscapeDataString(
                                                         PlayerPrefs.GetString("Team", "")));
        
        Debug.LogWarning(country.name);
        
        // Copies the flag sprite into a new texture and sets it on the material's "main" texture
        // property.
        flagMat.SetTexture("main", textureFromSprite(country.flag));

        GameObject[] flags = GameObject.FindGameObjectsWithTag("Flag");

        foreach (var flag in flags)
        {
            flag.GetComponent<Renderer>().material = flagMat;
        }

        ShowToaster("Swipe Up To Shoot", "add curve by swiping after shot", "#E6E67EFF", "#80C7F2FF", 2, 0);
    }

    /// <summary>
    /// Builds a texture the size of the sprite's rect and copies in the block of pixels at
    /// textureRect from the sprite's texture. GetPixels needs that texture to be readable.
    /// </summary>
    public static Texture2D textureFromSprite(Sprite sprite)
    {
        Texture2D texture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);

        Color[] pixels = sprite.texture.GetPixels(
            (int)sprite.textureRect.x, 
            (int)sprite.textureRect.y, 
            (int)sprite.textureRect.width,
            (int)sprite.textureRect.height);

        texture.SetPixels(pixels);
        texture.Apply();
        return texture;

    }

    /// <summary>
    /// When true, ShootAI picks a new ball position. When false, it reuses its stored BallPositionX
    /// and BallPositionZ. The wall is placed after the ball has been reset, so it uses the new
    /// position.
    /// </summary>
    public void Reset(bool shouldRandomNewPos)
    {
        if (shouldRandomNewPos)
        {
            ShootAI.shareAI.reset();
        }
        else
        {
            ShootAI.shareAI.reset(ShootAI.shareAI.BallPositionX,ShootAI.shareAI.BallPositionZ);
        }
        
        SlowMotion.share.reset();
        GoalKeeperHorizontalFly.share.reset();
        GoalKeeper.share.reset();
        GoalDetermine.share.reset();
        // The scene may have no Wall, so the wall step is skipped in that case.
        if (Wall.share != null)
        {
            Wall.share.IsWall = IsWallKick;
            if (IsWallKick)
            {
                Wall.share.setWall(Shoot.share._ball.transform.position);
            }
        }
        CameraManager.share.reset();
    }

    public void ShowToaster(string text, string textDesc, string hexString, string descHex, int seconds, float delay,
        bool showOptions = false)
    {
        Color color = new Color();
        Color desColor = new Color();

        // The colors are HTML hex strings with alpha, such as "#E6E67EFF".
        ColorUtility.TryParseHtmlString(hexString, out color);
        ColorUtility.TryParseHtmlString(descHex, out desColor);

        // A null or empty description hides its text object.
        if (textDesc == null || textDesc.Length == 0)
        {
            descTextObj.SetActive(false);
        }
        else
        {
            descTextObj.SetActive(true);
        }

        descText.text = textDesc;
        descText.color = desColor;
        
        toasterText.text = text;
        toasterText.color = color;

        // Each call starts its own coroutine. Earlier ones keep running and may still hide the
        // toaster when their time ends.
        StartCoroutine(ShowAndEndToaster(seconds, delay, showOptions));
    }

    /// <summary>
    /// Without forceClose, only the plain toaster is hidden, and only when the options panel is not
    /// showing. forceClose hides both.
    /// </summary>
    public void EndToaster(bool forceClose = false)
    {
        if (!optionsToaster.activeSelf)
        {
            toaster.SetActive(false);
        }

        if (forceClose)
        {
            optionsToaster.SetActive(false);
            toaster.SetActive(false);
        }
    }

    /// <summary>
    /// With options, seconds = 3 shows 3, 2 and 1, one second apart, and ends after about 3
    /// seconds. seconds = 0 skips the loop.
    /// </summary>
    IEnumerator ShowAndEndToaster(int seconds, float delay, bool showOptions)
    {
        if (showOptions) manualRestart = false;
        yield return new WaitForSeconds(delay);

        toaster.SetActive(true);

        if (showOptions)
        {
            optionsToaster.SetActive(true);
            rewardedBtn.SetActive(GameAdManager.Instance.rewardedLoadedAndNotShown);
            _w2eActive = false;
        }

        float totalSeconds = seconds;

        if (showOptions)
        {
            while (totalSeconds > 0)
            {
                continueCountDown.text = totalSeconds.ToString();
                yield return new WaitForSeconds(1);
                totalSeconds--;
            }
        }
        else
        {
            yield return new WaitForSeconds(seconds);
        }

        // If ContinueGame ran during the wait, the toaster stays open for the ad's outcome.
        if (!_w2eActive) toaster.SetActive(false);

        if (showOptions && !_w2eActive)
        {
            optionsToaster.SetActive(false);
            // Restarts automatically only if the player has not restarted since this toaster
            // began.
            if (!manualRestart) RestartGame();
        }
    }

    public void OnClick_NewTurnRandomPosition()
    {
        Reset(true);
    }

    public void OnClick_NewTurnSamePosition()
    {
        Reset(false);
    }

    /// <summary>
    /// Either shows the rating prompt, when RateChecker allows it, or shows an interstitial. Both
    /// toasters are then closed.
    /// </summary>
    public void RestartGame()
    {
        if (_w2eActive) return;
        manualRestart = true;
        
        if (PCGameManager.Instance.RateChecker.Check())
        {
            var uiRate = new NativeRateUS("Like this game?", "Please rate to support future updates!");
            uiRate.SetAppLink(gameLink);
            uiRate.SetAppleId(appleId);
            uiRate.InitRateUS();
        }
        else
        {
            GameAdManager.Instance.showLoadedInterstitials(0);
        }

        EndToaster(true);
        GoalDetermine.share.resetConfirmed();
    }

    public void ContinueGame()
    {
        // The flag is set before the ad is shown, so a countdown that ends during the ad neither
        // hides the toaster nor restarts.
        _w2eActive = true;
        GameAdManager.Instance.showLoadedRewarded(0);
    }

    /// <summary>
    /// Closes both panels. _w2eActive stays true here until the next options toaster clears it.
    /// </summary>
    void w2eSuccess()
    {
        Debug.Log("w2e success, _w2e: " + _w2eActive);
        EndToaster(true);
    }

    /// <summary>
    /// Clearing the flag lets RestartGame work again. A countdown that is still running will then
    /// hide the toaster and may restart.
    /// </summary>
    void w2eFailed()
    {
        Debug.Log("w2e failed, _w2e: " + _w2eActive);
        _w2eActive = false;
    }

    void onRewardedVideoClickedEvent(string adUnitId)
    {
        Debug.Log("Win " + "onRewardedVideoClickedEvent: " + adUnitId);
    }

    void onRewardedVideoFailedToPlayEvent(string adUnitId, string errorMsg)
    {
        Debug.Log("Win " + "onRewardedVideoFailedToPlayEvent: " + errorMsg);

        w2eFailed();
    }

    void onRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
    {
        Debug.Log("Win " + "onRewardedVideoReceivedRewardEvent: " + adUnitId);

        shouldReward = true;
    }

    /// <summary>
    /// The reward flag decides the outcome and is reset, so the next ad starts without a reward.
    /// </summary>
    void onRewardedVideoClosedEvent(string adUnitId)
    {
        Debug.Log("Win " + "onRewardedVideoClosedEvent: " + adUnitId);
        if (shouldReward)
        {
            shouldReward = false;
            w2eSuccess();
        }
        else
        {
            w2eFailed();
        }
    }

    void onRewardedVideoLeavingApplicationEvent(string adUnitId)
    {
        Debug.Log("win " + "onRewardedVideoLeavingApplicationEvent: " + adUnitId);
    }
}

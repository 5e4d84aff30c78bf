/*
 * Covers the level select popups, the game-mode toggle, the lives screen and scene loading. Most
 * runs begin through StartGame with consent stored, then click methods on named objects. The lives
 * tests store sysString as DateTime.ToBinary text, along with a Lives count, before the run.
 */
using System;
using Ricimi;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void PlayPopupShowsTheLevelItsTimesAndStarsAndStartsIt()
    {
        StartGame();
        Run("click Level1 OpenPopup");
        var popup = Find("PlayPopup(Clone)");
        // The popup instance is parented to the Canvas.
        Assert.Same(Find("Canvas").transform, popup.transform.parent);
        Assert.Equal(new[] { "Level 1", "01:15s", "00:42s", "01:30s" },
            new[] { TextOf("LevelText"), TextOf("YourBestTime"), TextOf("TopTime"), TextOf("AvgTime") });
        popup.GetComponent<PlayPopup>().SetAchievedStars(2);
        // Two achieved stars color the left and middle stars gold and leave the right one gray.
        Assert.Equal(new[] { "#FFCC00FF", "#FFCC00FF", "#808080FF" },
            Array.ConvertAll(new[] { "LeftStar", "MiddleStar", "RightStar" }, star => Find(star).GetComponent<Image>().color.ToString()));
        Run("click \"PlayPopup(Clone)\" StartLevel");
        Frames(1);
        // StartLevel passes the level number to the next scene as the string "1" under "level".
        Assert.Equal("1", Scenes.Parameters["level"]);
        Assert.NotNull(Find("DemoShoot"));
    }

    [Fact]
    public void ALevelWithoutTimesShowsPlayNowAndQuestionMarks()
    {
        StartGame();
        Run("click Level2 OpenPopup");
        Assert.Equal(new[] { "Play Now!", "00:38s", "?" }, new[] { TextOf("YourBestTime"), TextOf("TopTime"), TextOf("AvgTime") });
    }

    [Fact]
    public void ALockedLevelOpensTheLockedPopupWhichClosesAndGoes()
    {
        StartGame();
        Run("click Level3 OpenPopup");
        Assert.Null(Find("PlayPopup(Clone)"));
        var popup = Find("LockedPopup(Clone)");
        Run("click \"LockedPopup(Clone)\" Close");
        // Close starts the Close animator state; the popup stays for 25 frames and is gone after
        // 35.
        Assert.True(popup.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Close"));
        Frames(25);
        Assert.NotNull(Find("LockedPopup(Clone)"));
        Frames(10);
        Assert.Null(Find("LockedPopup(Clone)"));
    }

    [Fact]
    public void GameModeButtonStartsFromTheSavedModeAndToggles()
    {
        StartGame();
        Image image = Find("GameMode").GetComponent<Image>();
        Assert.Equal("mode_off", image.sprite.name);
        Run("click GameMode Toggle");
        Assert.Equal(1, PlayerPrefs.GetInt("solitaire.game_mode"));
        // Toggle saves mode 1 but leaves the sprite as it was; only ToggleSprite changes it. A new
        // run then starts from the saved mode.
        Assert.Equal("mode_off", image.sprite.name);
        Run("click GameMode ToggleSprite");
        Assert.Equal("mode_on", image.sprite.name);
        StartGame();
        Assert.Equal("mode_on", Find("GameMode").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void LivesScreenCountsDownToANewLife()
    {
        PlayerPrefs.SetString("sysString", DateTime.Now.AddSeconds(-130).ToBinary().ToString());
        StartGame();
        // Index 3 of the scene list is the lives screen.
        Application.LoadLevel(3);
        Frames(2);
        // 2:48 or 2:49 left after 130 seconds fits a five-minute wait: 300 − 130 = 170 s is 2:50,
        // less the time the run itself takes.
        Assert.Matches(@"^NEW LIFE IN 2:4[89], OR CONTINUE BY\.\.\.$", TextOf("InfoText"));
        Assert.Equal("2", TextOf("Mins"));
        PlayerPrefs.SetString("sysString", DateTime.Now.AddMinutes(-5).ToBinary().ToString());
        // With the stamp moved five minutes back, a single frame takes the screen back to the
        // level select.
        Frames(1);
        Assert.NotNull(Find("Canvas"));
    }

    [Fact]
    public void TheLivesScreenIsLeftByEscapeOrByContinuing()
    {
        PlayerPrefs.SetString("sysString", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("Lives", 2);
        StartGame();
        Application.LoadLevel(3);
        Frames(1);
        Run("key Escape");
        Frames(1);
        Assert.NotNull(Find("Canvas"));
        Application.LoadLevel(3);
        Frames(1);
        // Continuing from the lives screen sets Lives to 5 and opens the free-kick scene.
        Run("click WaitforMins rewardedButton");
        Frames(1);
        Assert.Equal(5, PlayerPrefs.GetInt("Lives"));
        Assert.NotNull(Find("DemoShoot"));
        PlayerPrefs.SetInt("Lives", 0);
        Application.LoadLevel(3);
        Frames(1);
        Run("key Escape");
        Frames(1);
        // With no lives left, Escape requests a quit instead of returning to the menu.
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void AnyOtherSceneGoesThroughPreloadAndTheAppStaysAcrossLoads()
    {
        // Opening LevelSelect directly still brings up the consent dialog. The __app object found
        // here is the same instance after scene "1" loads.
        Host.Open("LevelSelect");
        Frames(1);
        var app = Find("__app");
        Assert.NotNull(Find("ConsentDialog"));
        Run("click ConsentDialog Continue");
        Frames(1);
        SceneManager.LoadScene("1");
        Frames(2);
        Assert.NotNull(Find("DemoShoot"));
        Assert.Same(app, Find("__app"));
        Assert.Null(Find("ConsentDialog"));
    }

    [Fact]
    public void TappingTheCubeLeavesACopyThatCanBeTappedToo()
    {
        OpenFreeKick();
        Run("touch Cube");
        var copy = Find("Cube(Clone)");
        // The copy appears at the position of the tapped cube, and tapping the copy makes a
        // further copy.
        Assert.Equal(Find("Cube").transform.position, copy.transform.position);
        Run("touch Cube(Clone)");
        Assert.NotNull(Find("Cube(Clone)(Clone)"));
    }
}

/*
 * Runs the free-kick scene, which OpenFreeKick reaches by storing a team and loading scene "1"
 * after preload. The tests then drive it by frames and by clicking methods, and read the game's
 * singletons through their share fields. Frame counts act as the clock. The countdown test below
 * shows one countdown step every 60 frames.
 */
using Assets.Scripts.Ads;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FreeKickTests : GameTest
{
    [Fact]
    public void RoundStartSetsTheKeeperLevelTheTeamFlagAndTheIntro()
    {
        OpenFreeKick("United States");
        Frames(1);
        Assert.Equal(10, GoalKeeperLevel.share.level);
        var flags = GameObject.FindGameObjectsWithTag("Flag");
        Assert.Equal(2, flags.Length);
        foreach (var flag in flags)
            Assert.Equal("United%20States main=Texture2D 60x42", flag.GetComponent<Renderer>().material.ToString());
        Assert.Equal("Swipe Up To Shoot", TextOf("ToasterText"));
        // Colors are compared as #RRGGBBAA strings.
        Assert.Equal("#E6E67EFF", Find("ToasterText").GetComponent<Text>().color.ToString());
        Assert.Equal("#80C7F2FF", Find("DescText").GetComponent<Text>().color.ToString());
        // The intro toaster is still there 119 frames after opening and gone 3 frames later.
        Frames(118);
        Assert.NotNull(Find("Toaster"));
        Frames(3);
        Assert.Null(Find("Toaster"));
    }

    [Fact]
    public void WithoutFlagArtTheErrorIsLoggedAndTheScenePlaysOn()
    {
        OpenFreeKick("Atlantis");
        // Atlantis has no flag art; the exception is logged as "NullReferenceException: ..." and
        // the later frames still run.
        Assert.Contains("NullReferenceException: ", log.ToString());
        DemoShoot.share.IsWallKick = true;
        Frames(1);
        Assert.False(Wall.share.IsWall);
    }

    [Fact]
    public void NewTurnMovesOrKeepsTheBallAndPutsKeeperCameraAndTimeBack()
    {
        OpenFreeKick();
        Transform ball = Shoot.share._ball.transform, keeper = GoalKeeper.share.transform, camera = CameraManager.share.transform;
        keeper.position = new Vector3(3, 1, 0);
        // The keeper is moved and time slowed first, so the asserts below show that the new turn
        // puts both back.
        Time.timeScale = 0.2f;
        Run("click DemoShoot OnClick_NewTurnRandomPosition");
        Assert.NotEqual(-20f, ball.position.z);
        Assert.InRange(ball.position.x, -15, 15);
        Assert.InRange(ball.position.z, -30, -18);
        Assert.Equal(new Vector3(0, 0, 0.5f), keeper.position);
        Assert.Equal(1, Time.timeScale);
        // The camera sits 7 units behind the ball in z and level with it in x, compared to 3
        // decimal places.
        Assert.Equal(-7, camera.position.z - ball.position.z, 3);
        Assert.Equal(0, camera.position.x - ball.position.x, 3);
        Vector3 before = ball.position;
        Run("click DemoShoot OnClick_NewTurnSamePosition");
        Assert.Equal(before, ball.position);
    }

    [Fact]
    public void WallKickStandsTheWallTowardsTheGoalUntilUpdateTakesItAway()
    {
        OpenFreeKick();
        ShootAI.shareAI.reset(9, -12);
        DemoShoot.share.IsWallKick = true;
        Assert.True(Wall.share.IsWall);
        // The wall lies on the line from the reset point (9, -12) to the origin, at 0.39 of each
        // coordinate: 9 × 0.39 = 3.51 and -12 × 0.39 = -4.68, which is 5.85 units from the origin.
        Assert.Equal(3.51, Wall.share.transform.position.x, 3);
        Assert.Equal(-4.68, Wall.share.transform.position.z, 3);
        Frames(1);
        Assert.False(Wall.share.IsWall);
        GoalDetermine.share.goals = 1;
        GoalKeeperLevel.share.wall = true;
        // With a goal scored and the level's wall flag set, two frames bring the wall back and
        // clear that flag.
        Frames(2);
        Assert.True(Wall.share.IsWall);
        Assert.False(GoalKeeperLevel.share.wall);
        Run("click DemoShoot OnClick_NewTurnSamePosition");
        Assert.True(Wall.share.IsWall);
        Assert.Equal(3.51, Wall.share.transform.position.x, 3);
    }

    [Fact]
    public void RoundOverCountsDownAndRestartsByItself()
    {
        OpenFreeKick();
        Frames(120);
        GoalDetermine.share.goals = 3;
        // The arguments are title, empty description, text colors, countdown of 3, 0.5 and a final
        // true. The panel is absent after 20 frames and present after 40, which fits 0.5 being a
        // delay in seconds at 60 frames per countdown step.
        Run("click DemoShoot ShowToaster \"Game Over\" \"\" #FF0000FF #FFFFFFFF 3 0.5 true");
        Frames(20);
        Assert.Null(Find("OptionsToaster"));
        Frames(20);
        Assert.Equal("Game Over", TextOf("ToasterText"));
        // The empty description leaves no DescText.
        Assert.Null(Find("DescText"));
        Assert.NotNull(Find("ContinueButton"));
        Assert.Equal("3", TextOf("CountDown"));
        Frames(60);
        Assert.Equal("2", TextOf("CountDown"));
        Frames(60);
        Assert.Equal("1", TextOf("CountDown"));
        Assert.Equal(3, GoalDetermine.share.goals);
        // One more step past "1" ends the countdown: the panel closes and goals go from 3 back to
        // 0, so the round restarted.
        Frames(60);
        Assert.Null(Find("OptionsToaster"));
        Assert.Equal(0, GoalDetermine.share.goals);
    }

    [Fact]
    public void EveryFifthRestartAsksForARatingAndTheOthersShowAnInterstitial()
    {
        OpenFreeKick();
        for (int restart = 1; restart <= 5; restart++)
        {
            // Clearing the flag each pass means each assertion sees only this restart; the rating
            // count is cumulative, so it stays 0 until the fifth pass.
            GameAdManager.Instance.showingInterstitial = false;
            GoalDetermine.share.goals = 2;
            Run("click DemoShoot RestartGame");
            Assert.Equal(restart != 5, GameAdManager.Instance.showingInterstitial);
            Assert.Equal(restart == 5 ? 1 : 0, Logged("Rate dialog: Like this game? | Please rate to support future updates!"));
            Assert.Equal(0, GoalDetermine.share.goals);
        }
    }

    [Fact]
    public void ARewardedAdWatchedToTheEndClosesThePanelsWithoutARestart()
    {
        OpenFreeKick();
        GoalDetermine.share.goals = 2;
        Run("click DemoShoot ShowToaster Over Desc #FF0000FF #FFFFFFFF 2 0 true");
        Frames(1);
        Run("click DemoShoot ContinueGame");
        Frames(1);
        Assert.Null(Find("OptionsToaster"));
        Assert.Null(Find("Toaster"));
        // 150 frames outlasts the 2-step countdown of 120 frames, yet the goals are kept, so no
        // restart happened.
        Frames(150);
        Assert.Equal(2, GoalDetermine.share.goals);
    }

    [Fact]
    public void ARewardedAdThatFailsToPlayLetsTheCountdownEndInARestart()
    {
        OpenFreeKick(beforeFirstFrame: () => PCGameManager.Instance.hideRewarded = 1);
        GoalDetermine.share.goals = 2;
        Run("click DemoShoot ShowToaster Over Desc #FF0000FF #FFFFFFFF 2 0 true");
        Frames(1);
        // Without a loaded rewarded ad the Continue button is not shown.
        Assert.Null(Find("ContinueButton"));
        Run("click DemoShoot ContinueGame");
        Frames(1);
        Assert.Equal(1, Logged("onRewardedVideoFailedToPlayEvent"));
        Assert.Equal(2, GoalDetermine.share.goals);
        Frames(120);
        // After the failed rewarded ad, the 2-step countdown still runs out at 120 frames and
        // restarts the round.
        Assert.Equal(0, GoalDetermine.share.goals);
    }
}

// The engine host's part: each scene of the build list made in code, as its scene file would hold it.
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Ads;
using Ricimi;
using UnityEngine;
using UnityEngine.UI;

public static class BuildList
{
    public static readonly (string name, System.Action build)[] Scenes =
    {
        ("_preload", Loaded(Preload)), ("LevelSelect", Loaded(LevelSelect)), ("1", Loaded(FreeKick)), ("Lives", Loaded(Lives)),
    };

    static readonly List<GameObject> roots = new List<GameObject>();

    // As a scene file does, every field is set before the objects wake; roots taken out of the list stay inactive.
    static System.Action Loaded(System.Action build) => () =>
    {
        roots.Clear();
        build();
        foreach (var root in roots) root.SetActive(true);
    };

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, z);
        if (parent != null) gameObject.transform.SetParent(parent.transform);
        else
        {
            gameObject.SetActive(false);
            roots.Add(gameObject);
        }
        return gameObject;
    }

    static T Make<T>(string name, GameObject parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static GameObject Inactive(GameObject root)
    {
        roots.Remove(root);
        return root;
    }

    static Sprite Blank(string name)
    {
        var sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static void Preload()
    {
        var app = Make("__app");
        app.AddComponent<DDOL>();
        app.AddComponent<PCGameManager>();
        app.AddComponent<GameAdManager>();
        var dialog = Make<ConsentDialog>("ConsentDialog");
        dialog.GDPRPartnerList = Make<Text>("PartnerList", dialog.gameObject);
    }

    static void LevelSelect()
    {
        var canvas = Make("Canvas");
        var popup = Inactive(Make("PlayPopup"));
        popup.AddComponent<Animator>().Play("Open");
        var play = popup.AddComponent<PlayPopup>();
        play.enabledColor = new Color(1, 0.8f, 0);
        play.disabledColor = new Color(0.5f, 0.5f, 0.5f);
        Image[] stars = { Make<Image>("LeftStar", popup), Make<Image>("MiddleStar", popup), Make<Image>("RightStar", popup) };
        (play.leftStarImage, play.middleStarImage, play.rightStarImage) = (stars[0], stars[1], stars[2]);
        play.levelText = Make<Text>("LevelText", popup);
        play.yourBestTimeText = Make<Text>("YourBestTime", popup);
        play.topTimeText = Make<Text>("TopTime", popup);
        play.avgTimeText = Make<Text>("AvgTime", popup);
        var locked = Inactive(Make("LockedPopup"));
        locked.AddComponent<Animator>().Play("Open");
        locked.AddComponent<Popup>();
        foreach (var (number, yourTime, topTime, avgTime) in new[] { (1, 75, 42, 90), (2, 0, 38, 1), (3, 0, 0, 0) })
        {
            var level = Make<PlayPopupOpener>("Level" + number, canvas);
            (level.levelNumber, level.yourTime, level.topTime, level.avgTime, level.locked) = (number, yourTime, topTime, avgTime, number == 3);
            (level.popupPrefab, level.lockedPrefab) = (popup, locked);
        }
        var mode = Make("GameMode", canvas);
        var swapper = mode.AddComponent<SpriteSwapper>();
        swapper.enabledSprite = Blank("mode_on");
        swapper.disabledSprite = Blank("mode_off");
        mode.AddComponent<Image>().sprite = swapper.enabledSprite;
        mode.AddComponent<CardButton>();
        Make<DevPreLoad>("DevPreLoad");
    }

    static void FreeKick()
    {
        var demo = Make<DemoShoot>("DemoShoot");
        demo.toaster = Inactive(Make("Toaster"));
        demo.toasterText = Make<Text>("ToasterText", demo.toaster);
        demo.descText = Make<Text>("DescText", demo.toaster);
        demo.descTextObj = demo.descText.gameObject;
        demo.optionsToaster = Inactive(Make("OptionsToaster"));
        demo.continueCountDown = Make<Text>("CountDown", demo.optionsToaster);
        demo.rewardedBtn = Make<Button>("ContinueButton", demo.optionsToaster).gameObject;
        var ball = Make("Ball", null, 0, 0.11f, -20);
        ball.AddComponent<ShootAI>()._ball = ball;
        var goal = Make("Goal");
        goal.AddComponent<GoalDetermine>();
        Make<Wall>("Wall").goal = goal.transform;
        var keeper = Make("GoalKeeper", null, 0, 0, 0.5f);
        keeper.AddComponent<GoalKeeper>();
        keeper.AddComponent<GoalKeeperHorizontalFly>();
        keeper.AddComponent<GoalKeeperLevel>();
        Make<SlowMotion>("SlowMotion");
        Make("Main Camera", null, 0, 2.5f, -27).AddComponent<CameraManager>();
        foreach (var (name, x) in new[] { ("FlagLeft", -8f), ("FlagRight", 8f) })
        {
            var flag = Make(name, null, x, 3, 0);
            flag.tag = "Flag";
            flag.AddComponent<Renderer>();
        }
        Make("Cube", null, 3, 0.5f, -15).AddComponent<CubeTouch>();
        Make<DevPreLoad>("DevPreLoad");
    }

    static void Lives()
    {
        var screen = Make("WaitforMins");
        var wait = screen.AddComponent<WaitforMins>();
        wait.Mins = Make<Text>("Mins", screen);
        wait.Secs = Make<Text>("Secs", screen);
        wait.InfoText = Make<Text>("InfoText", screen);
        wait.rebtn = Make<Button>("ContinueButton", screen);
        wait.lifeaded = Blank("life");
        Make<DevPreLoad>("DevPreLoad");
    }
}

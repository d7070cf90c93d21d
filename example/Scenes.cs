// The Loader and Game scenes, built in code as the Unity scenes held them: every object of the game's
// scripts, wired, with the scene data (characters, backgrounds, waypoints, timer, jump and diamonds).
// Missing art is a blank placeholder: a named, empty Sprite.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Sixteen entries, one per character; an index here matches Prices, the character prefabs,
    /// characterIds and the head and store sprites.
    /// </summary>
    static readonly string[] CharacterNames = { "Guard", "Ricky", "Dancer", "Eskimo", "Astronaut", "Ninja", "Monkey", "Pirate", "Chef", "Robot", "Wizard", "Hunter", "Nerd", "Ranger", "Agent", "Samurai" };
    /// <summary>
    /// Seven backgrounds; an index lines up with Enemies, UnlockPoints, the monster prefabs and the
    /// background parts.
    /// </summary>
    static readonly string[] BackgroundNames = { "CASTLE", "DOCK", "BAR", "ICE WALL", "SPACE", "DOJO", "ISLAND" };
    static readonly string[] Enemies = { "ZOMBIE", "PIRATE", "NERD", "WILDLING", "ALIEN", "SHADOW", "APE" };
    static readonly int[] UnlockPoints = { 0, 20, 40, 70, 100, 150, 300 };
    /// <summary>
    /// One price per character; the first character costs nothing.
    /// </summary>
    static readonly int[] Prices = { 0, 50, 60, 70, 80, 90, 100, 120, 140, 160, 180, 200, 250, 300, 350, 400 };

    /// <summary>
    /// Created anew each time Game builds. Spr and Btn read them, so any sprite or button made
    /// before they are set gets a null material.
    /// </summary>
    static Material normal, grayScale;

    public static void Register()
    {
        // The Loader scene is a single object carrying LoadScene.
        Engine.Scenes["Loader"] = () => Obj("Loader", null).AddComponent<LoadScene>();
        Engine.Scenes["Game"] = Game;
    }

    /// <summary>
    /// Parents before positioning; the x and y become the object's position. Passing active as
    /// false builds the object switched off.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.position = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component => Obj(name, parent, 0, 0, active).AddComponent<T>();
    /// <summary>
    /// A sprite with only a name, which is what the screen dump prints.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };
    /// <summary>
    /// Arts("character", 3) gives sprites named character0, character1 and character2.
    /// </summary>
    static Sprite[] Arts(string prefix, int count) => Enumerable.Range(0, count).Select(i => Art(prefix + i)).ToArray();

    /// <summary>
    /// The sprite is named after the object in lower case, so "DojoGate" shows "dojogate".
    /// </summary>
    static SpriteRenderer Spr(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var r = Obj(name, parent, x, y, active).AddComponent<SpriteRenderer>();
        r.sprite = Art(name.ToLowerInvariant());
        r.material = normal;
        return r;
    }

    static Text Txt(string name, GameObject parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Listeners run in the order given. For Play, ui.Play runs first and the store panel is hidden
    /// after it.
    /// </summary>
    static Button Btn(string name, GameObject parent, params Action[] calls)
    {
        var g = Obj(name, parent);
        g.AddComponent<Image>().material = normal;
        g.AddComponent<Animator>();
        var b = g.AddComponent<Button>();
        foreach (var call in calls) b.onClick.AddListener(call);
        return b;
    }

    /// <summary>
    /// Built like any object, then taken out of the scene by MakePrefab, so it gets no Start or
    /// Update and only its Instantiate copies act.
    /// </summary>
    static GameObject Prefab(string name, bool monster)
    {
        var g = Obj(name, null);
        g.AddComponent<SpriteRenderer>().sprite = Art(name.ToLowerInvariant());
        g.AddComponent<Animator>();
        g.AddComponent<BoxCollider2D>();
        var c = g.AddComponent<CharacterController>();
        c.IsMonster = monster;
        c.StopingDistance = .1f;
        c.MoveSmooth = 10;
        Engine.MakePrefab(g);
        return g;
    }

    static void Game()
    {
        // New materials on every build of Game, shared by the sprites, buttons, store and UI
        // below.
        normal = new Material { name = "Normal" };
        grayScale = new Material { name = "GrayScale" };
        Obj("Analytics", null).AddComponent<Analytics>();
        Obj("EventSystem", null).AddComponent<EventSystem>();

        var audio = Obj("AudioManager", null);
        audio.AddComponent<AudioSource>();
        // One child AudioSource per name. The first eleven follow SoundEffects' order, and InGame
        // and MenuSound come after them. The AudioManager goes on the parent only after the
        // children exist.
        foreach (var source in new[] { "Jump", "FallWater", "FallGarbage", "FallSpace", "GameOver", "Countdown", "ButtonPress", "BuyButton", "BonusDiamonds", "CharacterSwap", "BackgroundSwap", "InGame", "MenuSound" })
            Add<AudioSource>(source, audio);
        audio.AddComponent<AudioManager>();

        // Camera: a container that moves (credits) around the main camera.
        var cameraContainer = Obj("CameraManager", null);
        cameraContainer.AddComponent<Animator>();
        var mainCamera = Obj("MainCamera", cameraContainer);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<Animator>();
        var cameraManager = cameraContainer.AddComponent<CameraManager>();
        // A top-level marker 12 units above the origin.
        cameraManager.bottom = Obj("CreditsBottom", null, 0, 12);

        // The world: the scenario, its scenery, the queue's waypoints and the ground.
        var scenario = Spr("Scenario", null);
        // Replaces the "scenario" art from Spr with "castle", the art of the first background.
        scenario.sprite = Art("castle");
        var scenery = Obj("Scenery", null);
        // Starts inactive. The three stars below sit at x = -6, -1 and 4, all at y = 3.5.
        var space = Obj("SpaceObjects", scenery, 0, 0, false);
        for (int i = 0; i < 3; i++)
        {
            var star = Spr("Star" + i, space, -6 + 5 * i, 3.5f);
            star.gameObject.AddComponent<Animator>();
            star.gameObject.AddComponent<SpaceStar>();
        }
        var dojo = Obj("DojoObjects", scenery);
        Spr("DojoGate", dojo, 5, 0);
        var island = Obj("IslandObjects", scenery);
        Spr("PalmTree", island, 7, 1);
        Spr("Hut", island, 6, -1);
        var bar = Obj("BarObjects", scenery);
        Spr("BarStool", bar, 6, -1);
        Spr("BarLamp", bar, 6, 2);

        var waypoints = Obj("Waypoints", null);
        var ground = Obj("Ground", null);
        // Ten waypoints at x = -8 + 1.2i, from -8 up to 2.8, all at y = -1. Each one has a ground
        // trigger box of 0.6 by 0.6 at the same spot.
        for (int i = 0; i < 10; i++)
        {
            Obj("Waypoint" + i, waypoints, -8 + 1.2f * i, -1).AddComponent<Waypoint>();
            var g = Obj("Ground" + i, ground, -8 + 1.2f * i, -1);
            g.tag = "Ground";
            var box = g.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(.6f, .6f);
        }

        // The queue lives on the scenario object.
        var queue = scenario.gameObject.AddComponent<QueueController>();
        queue.JumpInterval = .3f;
        queue.MonsterChance = 40;
        queue.WaypointContainer = waypoints.transform;
        // Two fixed paths leave the queue. The allowed one goes to Gate (5, -1) and then Inside
        // (12, -1); the denied one goes to Edge (4, -2) and then Water (4, -4.5).
        queue.AlowedWaypoints = new[] { Obj("Gate", null, 5, -1).transform, Obj("Inside", null, 12, -1).transform };
        queue.DeniedWaypoints = new[] { Obj("Edge", null, 4, -2).transform, Obj("Water", null, 4, -4.5f).transform };
        queue.WaypointStepSize = 2;
        // Lower-cased background names, e.g. "ICE WALL" gives "ice wall". The same array is handed
        // to the store at 219.
        queue.ScenarioBackgrounds = BackgroundNames.Select(n => Art(n.ToLowerInvariant())).ToArray();
        // Sixteen character templates and seven monster templates, taken out of the scene as they
        // are built.
        queue.CharacterPrefabs = Enumerable.Range(0, 16).Select(i => Prefab("Character" + i, false)).ToArray();
        queue.MonsterPrefabs = Enumerable.Range(0, 7).Select(i => Prefab("Monster" + i, true)).ToArray();

        // Timer settings, with a maximum of 30.
        var timer = Obj("TimerController", null).AddComponent<Timer>();
        timer.maxTime = 30;
        timer.filter = 1;
        timer.interval = 5;
        timer.IncreaseRate = 1.5f;
        timer.decreaseRate = .005f;
        timer.minFilter = .2f;

        // An inactive sprite at (3, 1). The game manager, the camera manager and the store all
        // hold this one object.
        var topo = Spr("CharacterTopo", null, 3, 1, false);
        var game = Obj("GameManager", null).AddComponent<GameManager>();
        game.DiamondRate = 5;
        game.cameraAnimator = mainCamera.GetComponent<Animator>();
        game.cameraContainerAnimator = cameraContainer.GetComponent<Animator>();
        game.CharacterTopo = topo.gameObject;
        cameraManager.character = topo.gameObject;

        var store = Obj("Store", null).AddComponent<StoreController>();
        store.BuyAnimator = Add<Animator>("BuyEffect", null);
        store.character = Spr("StoreCharacter", null, 0, 1);
        store.characterTopo = topo;
        store.BackGroundPart = Spr("BackgroundPart", null, 0, -3);
        store.castleTower = Spr("CastleTower", scenery, 6, 1).gameObject;
        store.castleChains = Spr("CastleChains", scenery, 4, 0).gameObject;
        store.shipGrade = Spr("ShipGrade", scenery, 4, -1).gameObject;
        store.barRope = Spr("BarRope", scenery, 5, 0).gameObject;
        store.dojoObjects = dojo;
        store.islandObjects = island;
        store.spaceObjects = space;
        store.skyClouds = Spr("SkyClouds", scenery, 0, 4).gameObject;
        store.barObjetcs = bar;
        store.barTrash = Spr("BarTrash", scenery, 4, -3).gameObject;
        // Sixteen sprites named character0 to character15. They are separate Sprite objects from
        // those of the prefabs, though the names match.
        store.characters = Arts("character", 16);
        store.backgrounds = queue.ScenarioBackgrounds;
        // Names such as "castle part" and "ice wall part", one per background.
        store.backgroundParts = BackgroundNames.Select(n => Art(n.ToLowerInvariant() + " part")).ToArray();
        store.characterPrices = Prices;
        store.characterIds = Enumerable.Range(0, 16).Select(i => "character" + i).ToArray();
        store.characterNames = CharacterNames;
        store.backgroundNames = BackgroundNames;
        store.backgroundUnlockPoints = UnlockPoints;
        // Seven texts, one per background. The first five are the unlock points as numbers ("0" to
        // "100"); the last two describe streak conditions.
        store.backgroundUnlockTexts = UnlockPoints.Take(5).Select(p => p.ToString())
            .Concat(new[] { "SCORE 150 TWICE IN A ROW", "SCORE 300 THREE TIMES IN A ROW" }).ToArray();
        store.backgroundEnemies = Enemies;
        store.normalMaterial = normal;
        store.grayScaleMaterial = grayScale;
        store.WaterSquirt = Add<Animator>("WaterSquirt", null);

        Obj("Ads", null).AddComponent<AdsController>();
        Obj("Social", null).AddComponent<SocialController>();

        // World-space overlays and labels, then the canvas with its panels and buttons.
        var ui = Obj("UI", null).AddComponent<UIController>();
        // Inactive world sprites. Most sit where a scenery piece sits: the ship overlay at (4, -1)
        // matches ShipGrade, the castle overlay at (6, 1) matches CastleTower, the chains overlay
        // at (4, 0) matches CastleChains, the dojo overlay at (5, 0) matches DojoGate and the
        // island overlay at (7, 1) matches PalmTree.
        ui.Opacity = Spr("Opacity", null, 0, 0, false).gameObject;
        ui.ParteBarcoOpacidade = Spr("ShipOverlay", null, 4, -1, false).gameObject;
        ui.ParteCasteloOpacidade = Spr("CastleOverlay", null, 6, 1, false).gameObject;
        ui.ParteCasteloOpacidadeCorrente = Spr("ChainsOverlay", null, 4, 0, false).gameObject;
        ui.DojoGameOver = Spr("DojoOverlay", null, 5, 0, false).gameObject;
        ui.IslandGameOver = Spr("IslandOverlay", null, 7, 1, false).gameObject;
        ui.ScoreMenu = Spr("ScoreMenu", null, 0, 3, false).gameObject;
        // Positioned at (0, 3), the same spot as its inactive ScoreMenu parent, so it is hidden
        // along with it.
        var score = Obj("Score", ui.ScoreMenu, 0, 3);
        ui.ScoreMesh = score.AddComponent<TextMesh>();
        score.AddComponent<MeshRenderer>();
        score.AddComponent<SortingLayerExposer>();
        ui.ScoreBaloon = score.AddComponent<Animator>();
        ui.HighscoreMenu = Obj("HighscoreMenu", null);
        ui.MaxScoreMesh = Add<TextMesh>("Top", ui.HighscoreMenu);
        ui.winDiamond = Add<Animation>("WinDiamond", null);
        ui.UnlockBackgroundAnimation = Add<Animator>("UnlockBackground", null);
        ui.normalMaterial = normal;
        ui.grayScaleMaterial = grayScale;
        ui.musicOn = Art("music on");
        ui.musicOff = Art("music off");
        // Sixteen character heads and seven monster heads, matching the prefab counts.
        ui.headCharacters = Arts("head character", 16);
        ui.headEnemies = Arts("head monster", 7);

        var canvas = Obj("Canvas", null);
        ui.CoinsStore = Txt("Diamonds", canvas);
        ui.MainMenu = Obj("MainMenu", canvas);
        // A method group binds the listener to this ui instance as it is now.
        Btn("Leaderboard", ui.MainMenu, ui.ShowLeaderboard);
        // Keeps the button's Image rather than the Button itself.
        ui.musicButton = Btn("Music", ui.MainMenu, ui.SwitchAudio).GetComponent<Image>();
        ui.StoreMenu = Obj("StoreMenu", canvas, 0, 0, false);
        // Play and Store sit on the canvas, outside MainMenu, so hiding the main menu leaves them
        // shown.
        ui.PlayButton = Btn("Play", canvas, ui.Play, () => ui.StoreMenu.SetActive(false));
        ui.StoreButton = Btn("Store", canvas, ui.EnterStore);
        ui.CharacterLeftButton = Btn("CharacterLeft", ui.StoreMenu, () => ui.ChangeCharacter(false)).gameObject;
        ui.CharacterRightButton = Btn("CharacterRight", ui.StoreMenu, () => ui.ChangeCharacter(true)).gameObject;
        ui.BackgroundLeftButton = Btn("BackgroundLeft", ui.StoreMenu, () => ui.ChangeBackground(false)).gameObject;
        ui.BackgroundRightButton = Btn("BackgroundRight", ui.StoreMenu, () => ui.ChangeBackground(true)).gameObject;
        ui.BuyButtonObj = Btn("Buy", ui.StoreMenu, ui.BuyCharacter);
        ui.CharacterPrice = Txt("CharacterPrice", ui.StoreMenu);
        ui.BackgroundName = Txt("BackgroundName", ui.StoreMenu);
        ui.BackgroundUnlockText = Txt("BackgroundUnlockText", ui.StoreMenu);

        ui.CreditsButton = Obj("CreditsButtons", canvas);
        ui.creditsButton = Btn("Credits", ui.CreditsButton, () => ui.ShowCredits(true)).gameObject;
        ui.creditsBackButton = Btn("CreditsBack", ui.CreditsButton, () => ui.ShowCredits(false)).gameObject;
        // Only the forward credits button shows at first.
        ui.creditsBackButton.SetActive(false);
        ui.Credits = Obj("CreditsPanel", canvas, 0, 0, false);
        Txt("CreditsText", ui.Credits, "A GAME BY ITS DEVELOPERS");

        ui.Gameplay = Obj("Gameplay", canvas, 0, 0, false);
        Btn("Pause", ui.Gameplay, ui.Pause);
        // The timer and the UI share one slider through the chained assignment.
        ui.TimerSlider = timer.slider = Add<Slider>("TimerSlider", ui.Gameplay);
        // Created with a RectTransform, so the cast holds. Its 600 by 40 size is the full bar.
        timer.normalRect = (RectTransform)new GameObject("TimerBack", typeof(RectTransform)).transform;
        timer.normalRect.SetParent(ui.TimerSlider.transform);
        timer.normalRect.sizeDelta = new Vector2(600, 40);
        // The fill's Image serves both as the timer's fill rect and as the UI's TimerFill.
        var fill = new GameObject("TimerFill", typeof(RectTransform), typeof(Image));
        fill.transform.SetParent(ui.TimerSlider.transform);
        timer.fillRect = (RectTransform)fill.transform;
        ui.TimerFill = fill.GetComponent<Image>();
        ui.TutorialRight = Obj("TutorialRight", ui.Gameplay, 0, 0, false);
        ui.imgTutorialRight = ui.TutorialRight.AddComponent<Image>();
        ui.TutorialLeft = Obj("TutorialLeft", ui.Gameplay, 0, 0, false);
        ui.imgTutorialLeft = ui.TutorialLeft.AddComponent<Image>();

        ui.PauseMenu = Obj("PauseMenu", canvas, 0, 0, false);
        Btn("Resume", ui.PauseMenu, ui.Resume);
        ui.CountdownMenu = Obj("CountdownMenu", canvas, 0, 0, false);
        ui.countdownButton = Btn("Continue", ui.CountdownMenu, ui.Continue);
        Btn("Skip", ui.CountdownMenu, ui.Skip);
        ui.CountdownTimer = Txt("CountdownTimer", ui.CountdownMenu);
        ui.CountdownUnpause = Obj("CountdownUnpause", canvas, 0, 0, false);
        ui.CountdownTimerUnpause = Txt("CountdownTimerUnpause", ui.CountdownUnpause);

        ui.GameOverMenu = Obj("GameOverMenu", canvas, 0, 0, false);
        Btn("Retry", ui.GameOverMenu, ui.Retry, () => ui.GameOverMenu.SetActive(false));
        // In order: open the game-over store, hide the game-over menu, then show the store panel.
        Btn("GameOverStore", ui.GameOverMenu, ui.OpenStoreGameOver, () => ui.GameOverMenu.SetActive(false), () => ui.StoreMenu.SetActive(true));
        ui.MoneyMenu = Obj("MoneyMenu", ui.GameOverMenu);
        ui.CoinsGameOver = Txt("CoinsGameOver", ui.MoneyMenu);
        ui.bonusDiamondsButton = Btn("BonusDiamonds", ui.MoneyMenu, ui.MoreDiamonds);
        ui.imgBonus = ui.bonusDiamondsButton.GetComponent<Image>();
        ui.MoneyBonusMenu = Obj("MoneyBonusMenu", ui.GameOverMenu, 0, 0, false);
        ui.CoinsBonus = Txt("CoinsBonus", ui.MoneyBonusMenu);
        // Built hidden, like NEW RECORD below.
        ui.ThemeUnlocked = Txt("ThemeUnlocked", ui.GameOverMenu, "NEW THEME UNLOCKED").gameObject;
        ui.ThemeUnlocked.SetActive(false);
        ui.NewRecord = Txt("NewRecord", ui.GameOverMenu, "NEW RECORD").gameObject;
        ui.NewRecord.SetActive(false);
    }
}

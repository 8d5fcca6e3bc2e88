// The host's part of what Unity would do for this game: it builds the scenes' objects and the
// prefab assets in code, with blank placeholder art, and does the inspector wiring that Unity
// scenes hold. Objects are named after the fields that point at them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds, in code, the objects each scene and asset needs and sets the fields a scene file would
/// otherwise hold. Register runs once: it makes one Material per colour name, registers the
/// persistent canvas under FaderCanvasPath, builds the segment and ball assets, and registers three
/// scene builders with EngineHost. Child, Wire and Set do the wiring; Wire creates a child named
/// after a public field of its owner, adds a component of that field's type and stores it there by
/// reflection. Panels start hidden and shut to input, and listeners are attached through
/// EngineHost.Listen by method name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Key under which Register stores the built canvas with EngineHost.RegisterResource.
    /// </summary>
    public const string FaderCanvasPath = "Prefabs/FaderCanvas(DontDestroyOnLoad)";
    /// <summary>
    /// The order fixes each material's index, which CircleMaker colour options take as colorNum, so
    /// Red is 0 and Pink is 7.
    /// </summary>
    public static readonly string[] ColorNames = { "Red", "Orange", "Yellow", "Green", "Cyan", "Blue", "Purple", "Pink" };
    /// <summary>
    /// The same array goes to the ball clip, the colour changer and every CircleMaker, so all of
    /// them refer to the same eight Material objects.
    /// </summary>
    public static Material[] segmentMaterials;
    /// <summary>
    /// Keeps a second Register from remaking the materials and assets and registering the scenes
    /// again.
    /// </summary>
    static bool registered;

    public static void Register()
    {
        if (registered) return;
        registered = true;
        segmentMaterials = new Material[ColorNames.Length];
        for (int i = 0; i < ColorNames.Length; i++)
            segmentMaterials[i] = new Material { name = ColorNames[i] };
        EngineHost.RegisterResource(FaderCanvasPath, BuildFaderCanvas());
        // Both assets are built once and captured by the two game scene builders, so every game
        // scene is given the same prefab objects.
        GameObject segment = BuildSegmentPrefab(), ball = BuildBallPrefab();
        // Scenes are registered as builder delegates rather than built objects, unlike the canvas
        // and prefabs made above.
        EngineHost.RegisterScene("Mainmenu", BuildMenuScene);
        EngineHost.RegisterScene("LevelMode", () => BuildGameScene(false, segment, ball));
        EngineHost.RegisterScene("EndlessMode", () => BuildGameScene(true, segment, ball));
    }

    // ---- helpers ----------------------------------------------------------------------------

    // A child is parented before its components are added, so an asset's parts get no messages.
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        // RectTransform is handed to the constructor; the loop below skips that type so it is not
        // added a second time.
        GameObject go = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // worldPositionStays false keeps the local position at zero under the parent; a null
        // parent leaves the object at the scene root, as the scene builders use for top-level
        // objects.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (Type t in components)
            if (t != typeof(RectTransform)) go.AddComponent(t);
        return go;
    }

    // Makes a child named after owner's field, with a component of the field's type, and sets the field.
    static T Wire<T>(object owner, string field, GameObject parent) where T : Component
    {
        // Wire<Button>(ui, "playTMButton", title) makes a child playTMButton under title holding a
        // Button and stores that Button in ui.playTMButton.
        GameObject go = Child(parent, field, typeof(T));
        T c = go.GetComponent<T>();
        Set(owner, field, c);
        return c;
    }

    static void Set(object owner, string field, object value)
    {
        // Only public instance fields are found; a name that matches none makes GetField return
        // null and SetValue throw NullReferenceException, so every field string here must match
        // its owner exactly.
        owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public).SetValue(owner, value);
    }

    static CanvasGroup Panel(XUIManager ui, string field, GameObject root)
    {
        CanvasGroup group = Wire<CanvasGroup>(ui, field, root);
        // Every panel starts invisible and shut to input, the three values GameHost reads through
        // Visible and TakesInput.
        group.alpha = 0f;
        group.interactable = false;
        group.blocksRaycasts = false;
        return group;
    }

    static void Buttons(object owner, GameObject parent, params string[] fields)
    {
        foreach (string f in fields) Wire<Button>(owner, f, parent);
    }

    static void Texts(object owner, GameObject parent, params string[] fields)
    {
        foreach (string f in fields) Wire<Text>(owner, f, parent);
    }

    /// <summary>
    /// A blank sprite carries only its name, which Show prints for the ad image and each character.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }

    // ---- the persistent canvas --------------------------------------------------------------

    static GameObject BuildFaderCanvas()
    {
        // Made through EngineHost.Asset and handed back to RegisterResource, so this root is the
        // stored template, not an object in any scene.
        GameObject root = EngineHost.Asset("FaderCanvas(DontDestroyOnLoad)");
        root.AddComponent<ScreenFaderSingleton>();
        XUIManager ui = root.AddComponent<XUIManager>();
        ui.SlowUpdateInterval = 0.25f;
        ui.marketPlaceStoreAddress = "market://details?id=com.example.colorrings";
        ui.regularURLStoreAddress = "https://play.google.com/store/apps/details?id=com.example.colorrings";

        // Each Panel call adds a hidden CanvasGroup child of the root wired to the matching
        // XUIManager field; the texts and buttons put under it are listed with that panel in Show.
        GameObject title = Panel(ui, "titleMenuCanvasGroup", root).gameObject;
        Texts(ui, title, "titleMenuHighestScoreText", "titleMenuRoundsPlayedText");
        Buttons(ui, title, "shopTMButton", "settingsTMButton", "leaderboardTMButton", "achievementsTMButton", "rateAppTitleTMButton", "playTMButton", "BackMainmenuButton");

        GameObject modes = Panel(ui, "gameModeSelectionCanvasGroup", root).gameObject;
        Buttons(ui, modes, "endlessModeStartButton", "levelModeStartButton", "previousLevelsButton", "gameModeSelectBackButton");

        GameObject levels = Panel(ui, "levelSelectionCanvasGroup", root).gameObject;
        Buttons(ui, levels, "pCLBackButton");
        LevelIconsManager grid = Wire<LevelIconsManager>(ui, "levelSelect", levels);
        // Five icons, each holding both LevelIcons and Button on one object, so levelButton is set
        // by hand instead of through Wire, which would make a separate child.
        for (int i = 1; i <= 5; i++)
        {
            GameObject icon = Child(grid.gameObject, "Level" + i, typeof(LevelIcons), typeof(Button));
            LevelIcons li = icon.GetComponent<LevelIcons>();
            li.levelButton = icon.GetComponent<Button>();
            // This Wire sets the icon's own field, giving each icon a levelNumTxt child.
            Wire<Text>(li, "levelNumTxt", icon);
        }

        GameObject over = Panel(ui, "gameOverCanvasGroup", root).gameObject;
        Buttons(ui, over, "retryAndNextGOPButton", "rateAppGOPButton", "leaderboardGOPButton", "achievementsGOPButton", "backGOPButton", "skipLevelButton");
        // The label is a child of the button with no CanvasGroup between, so its "Retry" text
        // prints among the game over panel's texts.
        Child(ui.retryAndNextGOPButton.gameObject, "label", typeof(Text)).GetComponent<Text>().text = "Retry";
        Texts(ui, over, "levelNumberTextGOP", "levelStatusTextGOP", "gemCollectedTextGOP", "gemsTotalAmt", "highestScoreGOP");
        ui.gemCollectedTextGOP.text = "+1 gem";
        Wire<Image>(ui, "gemCollectedImageGOP", over);

        GameObject settings = Panel(ui, "settingsCanvasGroup", root).gameObject;
        foreach (string f in new[] { "sFxVolumeSlider", "musicVolumeSlider" })
            Wire<Slider>(ui, f, settings).maxValue = 20f;
        Buttons(ui, settings, "settingsPanelBackButton");

        GameObject chance = Panel(ui, "oneMoreChanceCanvasGroup", root).gameObject;
        // OngemBuy and OnWatchVideo are assigned directly because these fields hold GameObjects,
        // and Wire only fills component fields; each then holds one button.
        ui.OngemBuy = Child(chance, "OngemBuy");
        Buttons(ui, ui.OngemBuy, "useGemsButton");
        ui.OnWatchVideo = Child(chance, "OnWatchVideo");
        Buttons(ui, ui.OnWatchVideo, "useVideoAdWatchButton");
        Buttons(ui, chance, "closeOrNoButton");

        GameObject lives = Panel(ui, "endlessModeLivesPanelCanvasGroup", root).gameObject;
        Buttons(ui, lives, "endlessModeLivesPanelBackButton");
        // LivesIcons is stored in no field; Show finds it with GetComponentInChildren under
        // XUIManager, and its three images are wired as its children.
        LivesIcons icons = Child(lives, "LivesIcons", typeof(LivesIcons)).GetComponent<LivesIcons>();
        foreach (string f in new[] { "lifeOneImg", "lifeTwoImg", "lifeThreeImg" })
            Wire<Image>(icons, f, icons.gameObject);

        // gamePanelCanvasGroup gets no children, and the double-back message is a plain Text child
        // with no field.
        Buttons(ui, Panel(ui, "levelsModeBackButtonCanvasGroup", root).gameObject, "levelsModeGameSceneBackButton");
        Child(Panel(ui, "doubleBackButtonCanvasGroup", root).gameObject, "message", typeof(Text)).GetComponent<Text>().text = "Press back again to quit";
        Panel(ui, "gamePanelCanvasGroup", root);

        GameObject shop = Panel(ui, "playerSelectCanvasGroup", root).gameObject;
        Texts(ui, shop, "gemText");
        Buttons(ui, shop, "playerSelectBackButton");
        // ShopVideoBtn is a GameObject field too, so it is assigned directly and its Button is
        // fetched later for the listener.
        ui.ShopVideoBtn = Child(shop, "ShopVideoBtn", typeof(Button));
        ui.playerSelect = BuildPlayerSelector(shop);

        GameObject audio = Child(root, "Audio");
        string[] music = { "musicSourceOne", "musicSourceTwo" };
        string[] sfx = { "sfxSourceOne", "sfxSourceTwo", "sfxSourceThree", "sfxSourceFour", "sfxSourceFive", "sfxSourceSix" };
        // ConvertAll keeps the order listed, so the arrays run musicSourceOne to Two and
        // sfxSourceOne to Six, while Wire also fills each single-source field.
        ui.musicSources = Array.ConvertAll(music, f => Wire<AudioSource>(ui, f, audio));
        ui.sFxSources = Array.ConvertAll(sfx, f => Wire<AudioSource>(ui, f, audio));

        // The ad component hangs on a child of the root whose panel field points at its own
        // object; the inner panel starts inactive, so Show prints no ad until something activates
        // it.
        StartupBootstrapAd ad = Wire<StartupBootstrapAd>(ui, "bStrapper", root);
        ad.bootstrappingAdPanel = ad.gameObject;
        ad.bootstrappingAdPanelChild = Child(ad.gameObject, "bootstrappingAdPanelChild");
        ad.bootstrappingAdPanelChild.SetActive(false);
        Wire<Image>(ad, "mainAdImage", ad.bootstrappingAdPanelChild);
        Buttons(ad, ad.bootstrappingAdPanelChild, "mainAdButton", "adXButton");
        // Two local entries with blank art; their sprite names are what Show prints as the ad.
        ad.localBootStrapAds = new[]
        {
            new OurLocalGameAdAssets { appTitle = "Block Stack", appImageSprite = Art("BlockStackAd"), appStorePage = "market://details?id=com.example.blockstack" },
            new OurLocalGameAdAssets { appTitle = "Color Jump", appImageSprite = Art("ColorJumpAd"), appStorePage = "market://details?id=com.example.colorjump" },
        };

        // The inspector wiring of the Unity scene.
        foreach (LevelIcons icon in grid.GetComponentsInChildren<LevelIcons>(true))
            EngineHost.Listen(icon.levelButton.onClick, icon, "OnClickLevelButton");
        // Listen attaches handlers by method name on the target object, as the scene's inspector
        // wiring would.
        EngineHost.Listen(ui.ShopVideoBtn.GetComponent<Button>().onClick, ui, "watchVideoBtn");
        EngineHost.Listen(ui.useVideoAdWatchButton.onClick, ui, "UseAdToBuyOneMoreChance");
        EngineHost.Listen(ui.sFxVolumeSlider.onValueChanged, ui, "OnSfxValueChanged");
        EngineHost.Listen(ui.musicVolumeSlider.onValueChanged, ui, "OnMusicValueChanged");
        // Each slider gets a second listener, the shared WriteSoundVolumeChangesToDisk, registered
        // after its own handler.
        foreach (Slider slider in new[] { ui.sFxVolumeSlider, ui.musicVolumeSlider })
            EngineHost.Listen(slider.onValueChanged, ui, "WriteSoundVolumeChangesToDisk");
        return root;
    }

    static PlayerSelector BuildPlayerSelector(GameObject shop)
    {
        // The selector sits under the shop panel, so its texts and buttons list under that panel
        // in Show unless a nearer CanvasGroup, like the purchase window, claims them.
        PlayerSelector ps = Child(shop, "playerSelect", typeof(PlayerSelector)).GetComponent<PlayerSelector>();
        ps.allPlayerSprites = new[] { Art("Character0"), Art("Character1"), Art("Character2"), Art("Character3") };
        ps.swipeAndMoveSpeedMultiplier = 2f;
        ps.subsequentPlayerOffset = new Vector3(100, 0, 0);
        ps.casterXPosLeftSide = new Vector3(-20, 0, -50);
        ps.casterXPosRightSide = new Vector3(20, 0, -50);
        ps.unlockedColor = new Color(1, 1, 1, 1);
        ps.lockedColor = new Color(0.3f, 0.3f, 0.3f, 1);
        ps.invisibleColor = new Color(1, 1, 1, 0);

        // The purchase window is a nested CanvasGroup that starts hidden, so its texts and close
        // button belong to it rather than to the shop panel.
        CanvasGroup window = Wire<CanvasGroup>(ps, "purchaseWindowCanvasGroup", ps.gameObject);
        window.alpha = 0f;
        window.interactable = window.blocksRaycasts = false;
        Texts(ps, window.gameObject, "purchaseWindowTitleText", "purchaseWindowMessageText", "purchaseWindowAmtText");
        // The close button is stored in no field; its listener to ClosePurchaseWindow is its only
        // link.
        EngineHost.Listen(Child(window.gameObject, "closePurchaseWindowButton", typeof(Button)).GetComponent<Button>().onClick, ps, "ClosePurchaseWindow");

        ps.templateSpawnLocParent = Child(ps.gameObject, "templateSpawnLocParent", typeof(RectTransform)).transform;
        // The cast holds because Child gave this object a RectTransform at construction.
        ps.templateSpawnLoc = (RectTransform)Child(ps.templateSpawnLocParent.gameObject, "templateSpawnLoc", typeof(RectTransform)).transform;
        ps.rayCastSourceTrans = Child(ps.gameObject, "rayCastSource").transform;
        ps.rayCastSourceTrans.localPosition = ps.casterXPosLeftSide;

        // The slot template is an asset with a RectTransform root and a trigger BoxCollider of 80
        // by 80 by 10; its images, texts and purchase button are wired onto PlayerSlot before it
        // becomes playerSlotTemplate.
        GameObject slot = EngineHost.Asset("PlayerSlot", typeof(RectTransform));
        PlayerSlot template = slot.AddComponent<PlayerSlot>();
        BoxCollider box = slot.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(80, 80, 10);
        foreach (string f in new[] { "playerSlotImage", "playerSlotLockImage", "gemCostImage" }) Wire<Image>(template, f, slot);
        Texts(template, slot, "playerSlotText", "playerCostText");
        Buttons(template, slot, "purchaseButton");
        template.lockSprite = Art("Lock");
        template.unlockSprite = Art("Unlock");
        template.gemCostImage.sprite = Art("Gem");
        ps.playerSlotTemplate = slot;
        return ps;
    }

    // ---- the menu scene ---------------------------------------------------------------------

    static void MainCamera()
    {
        // Both scene kinds call this, so each scene has a camera tagged MainCamera at z -50 with a
        // Service component beside it.
        GameObject cam = Child(null, "Main Camera", typeof(Camera), typeof(Service));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -50);
    }

    static void BuildMenuScene()
    {
        MainCamera();
        // The menu scene holds only the camera and two components; FaderReferenceSetup brings up
        // the persistent canvas when none exists.
        Child(null, "MenuScene", typeof(MenuScene));
        Child(null, "FaderReferenceSetup", typeof(FaderReferenceSetup));
    }

    // ---- the game scenes --------------------------------------------------------------------

    static GameObject BuildSegmentPrefab()
    {
        GameObject segment = EngineHost.Asset("Segment");
        CreateMeshSegment maker = segment.AddComponent<CreateMeshSegment>();
        maker.shapesEmpty = Child(segment, "shapesEmpty");
        return segment;
    }

    static GameObject BuildBallPrefab()
    {
        GameObject ball = EngineHost.Asset("Ball");
        BallCollision bc = ball.AddComponent<BallCollision>();
        // The Rigidbody and BoxCollider sit on the ball's root and are stored on BallCollision;
        // GameHost.Hit passes this root collider to EngineHost.Contact.
        bc.thisRB = ball.AddComponent<Rigidbody>();
        bc.thisCol = ball.AddComponent<BoxCollider>();
        bc.minTossX = 2f;
        bc.maxTossX = 4f;
        bc.minTossY = 2f;
        bc.maxTossY = 4f;
        bc.tossForceMultiplier = 5f;
        bc.segmentDestroyDelay = 0.05f;
        bc.timeTillDestroyAfterHit = 1f;
        bc.autoCleanUpCountdownTime = 6f;
        // The SpriteRenderer lives on a child named Sprite, which Show reaches with
        // GetComponentInChildren to print the drawn sprite.
        Child(ball, "Sprite", typeof(SpriteRenderer));
        return ball;
    }

    /// <summary>
    /// circleLabel comes from the radius: Ring(12, 9, 1, 2, 0, 2) gives Ring9 with 12 segments,
    /// height 1, two colour sections, direction 0 and speed 2, and rings of equal radius share a
    /// label.
    /// </summary>
    static XGameController.IndividualCircleSettings Ring(int segments, int radius, int height, int sections, int dir, int speed)
    {
        return new XGameController.IndividualCircleSettings
        {
            circleLabel = "Ring" + radius, circleSegmentCount = segments, circleSegmentRadius = radius, circleSegmentHeight = height,
            circleColorAndSectionCount = sections, startSpinDirection = dir, startSpinSpeed = speed,
        };
    }

    /// <summary>
    /// Builds new settings objects on each call, and each game scene calls it, so every scene gets
    /// its own copies.
    /// </summary>
    public static XGameController.RoundSettings[] Levels()
    {
        var simple = Ring(8, 9, 1, 2, 0, 1);
        simple.isSimpleShape = true;
        simple.ifIsSimpleShapeXAxisMulti = 0.6f;
        simple.shouldChangeDirectionOnHit = true;
        var sliver = Ring(32, 12, 2, 4, 1, 2);
        sliver.makeSmallSlivers = true;
        sliver.sliverMinSize = 8;
        sliver.sliverMaxSize = 12;
        // numOfCircles matches each eachCirclesSettings length, 1, 2 and 1, and never exceeds the
        // three CircleMakers each game scene builds.
        return new[]
        {
            new XGameController.RoundSettings { levelName = "One ring", numOfCircles = 1, easyColorOrderMode = true, eachCirclesSettings = new[] { Ring(12, 9, 1, 2, 0, 2) } },
            new XGameController.RoundSettings { levelName = "Shapes", numOfCircles = 2, eachCirclesSettings = new[] { simple, Ring(24, 16, 2, 3, 1, 3) } },
            new XGameController.RoundSettings { levelName = "Slivers", numOfCircles = 1, easyColorOrderMode = true, eachCirclesSettings = new[] { sliver } },
        };
    }

    static void BuildGameScene(bool endless, GameObject segmentPrefab, GameObject ballPrefab)
    {
        MainCamera();
        Child(null, "RingAwarenessController", typeof(RingAwarenessController));

        MaterialColorChanger palette = Child(null, "MaterialColorChanger", typeof(MaterialColorChanger)).GetComponent<MaterialColorChanger>();
        palette.segmentMaterials = segmentMaterials;
        palette.useOriginalColors = true;
        palette.originalColors = new[]
        {
            new Color(0.9f, 0.2f, 0.2f), new Color(1f, 0.6f, 0.1f), new Color(1f, 0.9f, 0.2f), new Color(0.3f, 0.8f, 0.3f),
            new Color(0.2f, 0.8f, 0.9f), new Color(0.2f, 0.3f, 0.9f), new Color(0.6f, 0.3f, 0.8f), new Color(1f, 0.5f, 0.7f),
        };
        // otherColors scales each channel to 70%, and otherColorsTwo maps each channel c to 1 -
        // c/2; red's 0.9 becomes 0.63 and 0.55.
        palette.otherColors = Array.ConvertAll(palette.originalColors, c => new Color(c.r * 0.7f, c.g * 0.7f, c.b * 0.7f));
        palette.otherColorsTwo = Array.ConvertAll(palette.originalColors, c => new Color(1f - c.r * 0.5f, 1f - c.g * 0.5f, 1f - c.b * 0.5f));

        GameObject gameController = Child(null, "XGameController");
        XGameController gc = gameController.AddComponent<XGameController>();
        gc.isEndlessMode = endless;
        gc.timeBeforeRingChange = 5f;
        gc.levelSettingsArray = Levels();
        gc.circleMakers = new CircleMaker[3];
        // The three makers start inactive; FindCircleMakers gathers pieces only from makers active
        // in the hierarchy, so makers left off add nothing.
        for (int i = 0; i < gc.circleMakers.Length; i++)
        {
            GameObject go = Child(null, "CircleMaker" + (i + 1));
            go.SetActive(false);
            CircleMaker cm = go.AddComponent<CircleMaker>();
            // thisRingName is "1", "2" or "3", matching the object names CircleMaker1 to
            // CircleMaker3.
            cm.thisRingName = (i + 1).ToString();
            cm.segmentObject = segmentPrefab;
            cm.circleZDepth = 1f;
            cm.physMaterialForSegmentCollider = new PhysicMaterial { name = "Bouncy" };
            // colorNum is each material's index in segmentMaterials, so Green gets 3.
            cm.colorOptions = Array.ConvertAll(segmentMaterials, m => new CircleMaker.ColorsToUse { name = m.name, material = m, colorNum = Array.IndexOf(segmentMaterials, m) });
            gc.circleMakers[i] = cm;
        }
        foreach (string f in new[] { "levelSuccessAnimator", "levelFailureAnimator", "LevelClearAnimator", "LevelTextClearAnimator" })
            Wire<Animator>(gc, f, gameController);
        Wire<TextMesh>(gc, "levelNumberDisplay", gameController);

        CurtainController curtain = Child(null, "curtainControllerGO", typeof(CurtainController)).GetComponent<CurtainController>();
        gc.curtainControllerGO = curtain.gameObject;
        curtain.menuAndGameCurtainFadeOut = Wire<Animator>(curtain, "menuAndGameCurtainFadeOut", curtain.gameObject);
        // Each curtain animator gets a SpriteRenderer on its own object, stored in a separate
        // field.
        curtain.fadeOutRenderer = curtain.menuAndGameCurtainFadeOut.gameObject.AddComponent<SpriteRenderer>();
        curtain.menuAndGameCurtainFadeIn = Wire<Animator>(curtain, "menuAndGameCurtainFadeIn", curtain.gameObject);
        curtain.fadeInRenderer = curtain.menuAndGameCurtainFadeIn.gameObject.AddComponent<SpriteRenderer>();
        curtain.solidFullCurtainGO = Child(curtain.gameObject, "solidFullCurtainGO", typeof(SpriteRenderer));
        // Show calls the rings hidden while the fade-out animator object or this solid curtain is
        // active.
        curtain.solidFullCurtainGO.SetActive(false);

        GameObject gem = Child(null, "rGem");
        // The gem starts inactive; GameHost.Hit reaches its root trigger collider through sd.rGem,
        // and Show prints the gem only while it is active.
        gem.SetActive(false);
        RoundGem roundGem = gem.AddComponent<RoundGem>();
        gem.AddComponent<BoxCollider>().isTrigger = true;
        Child(gem, "GemSprite", typeof(SpriteRenderer));

        SegmentDestroyer sd = Child(null, "SegmentDestroyer", typeof(SegmentDestroyer)).GetComponent<SegmentDestroyer>();
        // The clip sits 20 below the origin and takes balls from the shared ball prefab and
        // material list.
        sd.transform.position = new Vector3(0, -20, 0);
        sd.ballPrefab = ballPrefab;
        sd.materialList = segmentMaterials;
        sd.shootForce = 20f;
        sd.spawnHeightDifference = 1.5f;
        sd.activeBallScale = new Vector3(1.5f, 1.5f, 1.5f);
        sd.rGem = roundGem;

        // GameHost.Hit finds this collider through the name LevelCenter; the tag is
        // LevelCenterCollider.
        GameObject center = Child(null, "LevelCenter", typeof(BoxCollider));
        center.tag = "LevelCenterCollider";

        GameObject shoot = Child(null, "ShootButton", typeof(Button), typeof(LaunchBallViaUIButton));
        shoot.GetComponent<Button>().onClick.AddListener(shoot.GetComponent<LaunchBallViaUIButton>().LaunchBallOnSegmentDestroyer);

        BlockDestroy recycler = Child(null, "BlockDestroy", typeof(BoxCollider), typeof(BlockDestroy)).GetComponent<BlockDestroy>();
        recycler.GetComponent<BoxCollider>().isTrigger = true;
        recycler.transform.position = new Vector3(0, -40, 0);
        for (int i = 1; i <= 3; i++)
        {
            // 1 gives _SpwanPoint, while 2 and 3 give _SpwanPoint02 and _SpwanPoint03; Set throws
            // if a name matches no BlockDestroy field.
            string field = i == 1 ? "_SpwanPoint" : "_SpwanPoint0" + i;
            GameObject point = Child(null, field);
            // The spawn points sit 40 above the origin at x -10, 0 and 10.
            point.transform.position = new Vector3(-10 + 10 * (i - 1), 40, 0);
            Set(recycler, field, point);
        }
        GameObject block = Child(null, "Block", typeof(BoxCollider), typeof(BlockScript));
        block.tag = "BlockSpwan";
        block.transform.position = new Vector3(0, -40, 0);
        // Starts at the recycler's position, tagged BlockSpwan, with three type children that
        // BlockScript.RandomBlockType switches among.
        block.GetComponent<BlockScript>().blockTypes = new[] { Child(block, "BlockTypeA"), Child(block, "BlockTypeB"), Child(block, "BlockTypeC") };
    }
}

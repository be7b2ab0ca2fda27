// The host's scenes: each builder makes in code the objects that a scene file of the game would hold,
// wired as the scripts of src/ look them up (by tag, child name, GetComponent and field).
using UnityEngine;
using static Make;

/// <summary>
/// Each scene is built in code by a builder registered under the scene's name and run when that
/// name is loaded. Objects that start hidden are built with their children and then set inactive.
/// Templates are turned into prefabs with Engine.Prefab only after their children and components
/// are in place.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Nine pages of twenty give 180 levels, the same count that RegisterAll registers.
    /// </summary>
    public const int Pages = 9, LevelsPerPage = 20, Levels = 180;
    /// <summary>
    /// Indexed by level number mod 6: level 7 gives 7 % 6 = 1, Green, and level 6 gives 0, Red.
    /// </summary>
    static readonly string[] BallColors = { "Red", "Green", "Blue", "Pink", "LBlue", "Violet" };
    /// <summary>
    /// Level numbers that receive the tutorial objects at the end of Level.
    /// </summary>
    static readonly int[] Tutorials = { 1, 2, 3, 8, 11, 14, 15 };

    /// <summary>Registers a builder for every scene the code loads, and the two debug scenes.</summary>
    public static void RegisterAll()
    {
        Engine.RegisterScene("Preloader", Preloader);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Credits", Credits);
        Engine.RegisterScene("LevelsMenuUI", () => { Camera(); Obj("LevelsMenuUI", null, 0, 0).AddComponent<LevelsMenuUI>(); });
        Engine.RegisterScene("TestScript", () => { Camera(); Obj("TestScript", null, 0, 0).AddComponent<TestScript>(); });
        for (int p = 1; p <= Pages; p++)
        {
            // A for loop shares one variable across all its iterations, so each lambda needs its
            // own copy. Without it, every page would be built as page 10 and every level as level
            // 181.
            int page = p;
            Engine.RegisterScene("LevelsMenuR" + page, () => LevelsMenu(page));
        }
        for (int n = 1; n <= Levels; n++)
        {
            int level = n;
            // The "000" format pads to three digits, giving Level_001 through Level_180, which is
            // the form the load command parses.
            Engine.RegisterScene("Level_" + level.ToString("000"), () => Level(level));
        }
    }

    static void Preloader()
    {
        Camera();
        Obj("Preloader", null, 0, 0).AddComponent<PreloaderScript>();
        Text("LoadingText", "Loading...", null, 0, 0);
        Obj("AdMobController", null, 0, 0).AddComponent<AdMobController>();
    }

    // ---------------------------------------------------------------- menus

    static MenuManagerScript MenuManager(out GameObject mm, bool full)
    {
        // Every menu scene gets a camera, the manager and its music. Full menus also get the
        // store, the rating prompt prefab and the Flurry prefab; Credits passes false.
        Camera();
        mm = Obj("MenuManager", null, 0, 0);
        var m = mm.AddComponent<MenuManagerScript>();
        m.MenuMusic = Clip("MenuMusic");
        m.MusicManager = MusicPrefab();
        if (!full) return m;
        // The store's close button sends OpenStore back to the manager object.
        m.Store = Store(mm);
        var rate = Obj("RateMe", null, 0, 0, 0, "RateMe");
        rate.AddComponent<RateMe>();
        // The rating buttons are children of RateMe and send their messages to it, so they are
        // part of the prefab made from it on the following lines.
        Button("ThreeButtonNo", "RateNo", rate, "ThreeButtonNo", rate, 12.5f, -9.3f, -3, 1.2f, 0.8f);
        Button("ThreeButtonVote", "RateVote", rate, "ThreeButtonVote", rate, 14.5f, -9.3f, -3, 1.2f, 0.8f);
        Button("ThreeButtonRecall", "RateLater", rate, "ThreeButtonRecall", rate, 16.5f, -9.3f, -3, 1.2f, 0.8f);
        m.RateMe = Engine.Prefab(rate);
        var flurry = new GameObject("Flurry");
        flurry.tag = "Flurry";
        flurry.AddComponent<FlurryController>();
        m.Flurry = Engine.Prefab(flurry);
        return m;
    }

    /// <summary>Facebook button, RequestFBChech and the star-request slider with its item prefab.</summary>
    static void Facebook(MenuManagerScript m, float x, float y)
    {
        // FacebookLogic.Instance is read while the scene is built, so that instance must already
        // exist when a menu containing this button loads.
        m.FacebookSpr = Button("Facebook", "ButtonFacebook", FacebookLogic.Instance.gameObject, "FacebookLogin", null, x, y)
            .GetComponent<tk2dSprite>();

        // This is the template for one row of the request list, holding texts for number, name and
        // message, an accept button with no target, and a quad under a Sprite child.
        var item = new GameObject("RequestItem");
        Text("TextNum", "", item, -3, 0);
        Text("NameText", "", item, 0, 0.5f);
        Text("MessageText", "", item, 0, -0.5f);
        Button("RequestButton", "ButtonAccept", null, "ClickRequestButton", item, 6, 0, -0.5f);
        Obj("Quad", Obj("Sprite", item, -1.5f, 0), 0, 0).AddComponent<MeshRenderer>();

        // The handle (the slider's own collider) lies beside the column of items, so a drag can take it.
        var slider = Spr("RequestSlider", "SliderHandle", null, 2, 0, -8);
        // The 2-by-14 collider is the draggable handle.
        Box(slider, 2, 14);
        var rs = slider.AddComponent<RequestSliderItems>();
        rs.ItemPrefab = Engine.Prefab(item);
        // The slider sits at (2, 0, -8), so this local offset puts the rows at world x 0 and z -1,
        // two units left of the handle.
        rs.ItemsPivot = Obj("ItemsPivot", slider, -2, 0, 7).transform;
        rs.DragSpeed = 2;
        rs.ItemHeight = 2.5f;
        rs.Yoffset = 0;
        Button("CloseRequests", "ButtonClose", slider, "CloseStarsRequest", slider, 4, 8, 0);
        // The slider is hidden only after its buttons and pivot are added, and RequestFBChech is
        // given a reference to the inactive slider.
        slider.SetActive(false);
        Obj("RequestFBChech", null, 0, 0).AddComponent<RequestFBChech>().requestSliderItems = rs;
    }

    static void MainMenu()
    {
        var m = MenuManager(out var mm, true);
        var bg = Obj("Background", null, 0, 0, 50);
        bg.AddComponent<MeshRenderer>();
        bg.AddComponent<HdTextureController>().TexturePath = "Textures/Background1";
        var title = Spr("Title", "Logo", null, 0, 6);
        var sc = title.AddComponent<AnimationControlScale>();
        sc.ScaleX = sc.ScaleY = sc.ScaleZ = 1;
        var glow = Spr("TitleGlow", "LogoGlow", null, 0, 6, 1).AddComponent<AnimationControlColor>();
        glow.R = glow.G = glow.B = 1; glow.A = 0.8f;
        // The menu buttons form a column at x -10, 2.5 units apart, with Facebook at the bottom at
        // -3.5.
        Button("Play", "ButtonPlay", mm, "Play", null, -10, 4);
        Button("Credits", "ButtonCredits", mm, "Credits", null, -10, 1.5f);
        Button("OpenStore", "ButtonStore", mm, "OpenStore", null, -10, -1);
        Facebook(m, -10, -3.5f);

        // Scene effects
        var sky = Obj("Sky", null, 0, 0, 20);
        var cloud = Spr("Cloud", "Cloud", null, 0, 0);
        cloud.AddComponent<CloudScript>().DestroyXCoord = 20;
        var gen = Obj("CloudGenerator", sky, 0, 0).AddComponent<CloudGenerator>();
        // The generator's only template is made from the Cloud sprite above. New clouds start at x
        // -18 to -16 and y 4 to 8, and both the template and Cloud1 carry DestroyXCoord 20.
        gen.Clouds = new[] { Engine.Prefab(cloud) };
        gen.MinSpownTime = 2; gen.MaxSpownTime = 4; gen.MinWindSpeed = 0.5f; gen.MaxWindSpeed = 1;
        gen.MinPosX = -18; gen.MaxPosX = -16; gen.MinPosY = 4; gen.MaxPosY = 8;
        var c1 = Spr("Cloud1", "Cloud", sky, -12, 8).AddComponent<CloudScript>();
        c1.WindSpeed = 0.5f; c1.DestroyXCoord = 20;
        var cp = Obj("CloudParticles", sky, 0, 8);
        cp.AddComponent<ParticleSystem>();
        cp.AddComponent<ParticleSystemRenderer>();
        cp.AddComponent<CloudController>();
        var snow = Obj("Snow", sky, 0, 10);
        var ps = snow.AddComponent<ParticleSystem>();
        ps.maxParticles = 200;
        snow.AddComponent<SnowController>().Snow = new[] { ps };
        var cc = Obj("ColorCode", null, 0, 0).AddComponent<ColorCodeController>();
        // Each corner gets its own sprite anchored with AnchorScript, and the controller receives
        // the sprite-from-texture component of each.
        cc.TopLeftCode = Code("CodeTopLeft", AnchorScript.AnchorType.TopLeft);
        cc.TopRightCode = Code("CodeTopRight", AnchorScript.AnchorType.TopRight);
        cc.DownLeftCode = Code("CodeDownLeft", AnchorScript.AnchorType.DownLeft);
        cc.DownRightCode = Code("CodeDownRight", AnchorScript.AnchorType.DownRight);
        Spr("Snowflake", "Snowflake", null, 10, 3).AddComponent<DisappearScript>().RotationSpeed = new Vector3(0, 0, 45);
        var sparkle = Spr("Sparkle", "Sparkle", null, 10, 0);
        sparkle.AddComponent<DestroyScript>().LifeTime = 3;
        var secret = Spr("SecretButton", "Gift", null, 10, -3);
        Box(secret, 1.5f, 1.5f);
        // The secret gift's test object is the sparkle, which carries a DestroyScript with
        // LifeTime 3.
        secret.AddComponent<DestructOrderController>().TestObject = sparkle;
    }

    static tk2dSpriteFromTexture Code(string name, AnchorScript.AnchorType anchor)
    {
        // The sprite sits at z 5, behind the menu, and the method returns the
        // tk2dSpriteFromTexture added last.
        var g = Spr(name, "ColorCode", null, 0, 0, 5);
        g.AddComponent<AnchorScript>().Anchor = anchor;
        return g.AddComponent<tk2dSpriteFromTexture>();
    }

    static void Credits()
    {
        // Credits uses the short manager: no store, rating prompt or Flurry.
        MenuManager(out var mm, false);
        Text("CreditsTitle", "Credits", null, 0, 6);
        Text("CreditsText", "Thank you for playing!", null, 0, 3);
        Button("Menu", "ButtonMenu", mm, "Menu", null, 0, -6);
    }

    static void LevelsMenu(int page)
    {
        var m = MenuManager(out var mm, true);
        for (int i = 1; i <= LevelsPerPage; i++)
        {
            // n is the level number across pages: page 2, position 7 gives 27, whose ball colour
            // is 27 % 6 = 3, Pink.
            int n = (page - 1) * LevelsPerPage + i;
            // The balls form five columns and four rows 3 units apart: position 7 lands at x -14 +
            // 3 * 1 = -11, y 6 - 3 * 1 = 3. With no sprite, the button is a bare object with a
            // 2-by-2 collider.
            var ball = Button("Ball" + n, null, mm, "Level", null, -14 + 3 * ((i - 1) % 5), 6 - 3 * ((i - 1) / 5), -1, 2, 2);
            var sb = ball.AddComponent<SpriteBallController>();
            sb.Page = page;
            // The controller is given the position on the page, 1 to 20, not the overall level
            // number n.
            sb.Level = i;
            sb.SpriteBall = Spr("SpriteBall", "Ball" + BallColors[n % BallColors.Length] + "Off", ball, 0, 0);
            sb.SnowBig = Mesh("SnowBig", "SnowBig", ball, 0, 0.3f, -0.1f);
            sb.SnowSmall = Mesh("SnowSmall", "SnowSmall", ball, 0, 0.9f, -0.1f);
            sb.Label = Text("Label", "", ball, 0, 0, -0.2f);
            sb.Star1 = Spr("Star1", "StarSmall", ball, -0.7f, -1);
            sb.Star2 = Spr("Star2", "StarSmall", ball, 0, -1.2f);
            sb.Star3 = Spr("Star3", "StarSmall", ball, 0.7f, -1);
        }
        var dots = Obj("PagesIndicator", null, 0, -8.5f);
        var pi = dots.AddComponent<PagesIndicator>();
        pi.Page = new tk2dSprite[Pages];
        for (int p = 0; p < Pages; p++)
            pi.Page[p] = Spr("PageDot" + (p + 1), "PageOff", dots, -6 + 1.5f * p, 0).GetComponent<tk2dSprite>();
        Spr("TreeStar", "TreeStar", null, 13, 8).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.4f);
        Spr("Garland", "Garland", null, 13, 5).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.4f);
        // Both left arrows sit at (-16.5, -6) and differ only in the message they send: Menu or
        // BackLevels.
        m.ArrowLeftMenu = Button("ArrowLeftMenu", "ArrowLeft", mm, "Menu", null, -16.5f, -6);
        m.ArrowLeftBack = Button("ArrowLeftBack", "ArrowLeft", mm, "BackLevels", null, -16.5f, -6);
        m.ArrowRightNext = Button("ArrowRightNext", "ArrowRight", mm, "NextLevels", null, 16.5f, 0);
        m.ArrowRightBox = Spr("ArrowRightBox", "ArrowLock", null, 16.5f, 1.6f);
        m.TotalStars = Obj("TotalStars", null, 9, 8);
        Text("TotalStarsText", "", m.TotalStars, 0, 0);
        m.StarsToNextLevel = Obj("StarsToNextLevel", null, 14.5f, -2);
        Text("StarsToNextLevelText", "", m.StarsToNextLevel, 0, 0);
        m.TotalScore = Text("TotalScore", "", null, 9, 9.3f);
        m.StarsFromFriends = Text("StarsFromFriends", "", null, 9, 6.5f);
        var need = Spr("WindowNeedStars", "WindowNeedStars", null, 11, -5, -6);
        var ns = need.AddComponent<NeedStarsWindow>();
        Text("NeedStarsText", "Not enough stars", need, 0, 2);
        Button("AskFriends", "ButtonAskFriends", need, "AskFriends", need, -2.5f, 0);
        ns.ForCreditsButton = Button("ForCredits", "ButtonForCredits", need, "ForCredits", need, 0, 0);
        Button("CloseNeedStars", "ButtonClose", need, "Close", need, 2.5f, 0);
        // The need-stars window is built with its three buttons, all targeting the window, then
        // hidden.
        need.SetActive(false);
        m.WindowNeedStars = need;
        Facebook(m, -16.5f, -8.5f);
    }

    // ---------------------------------------------------------------- levels

    /// <summary>One builder for all levels; n picks the tutorial and the balloon's colour.</summary>
    static void Level(int n)
    {
        // Every level has the same layout. n changes only the star's x on level 1, the balloon
        // colour and the tutorial block.
        Camera();
        var bg = Obj("Background", null, 0, 0, 50, "Background");
        bg.AddComponent<MeshRenderer>();
        // This single Explode prefab is shared by every burst box and the bomb.
        var explode = Fx("Explode");

        // LevelManager, its HUD and windows
        var lmo = Obj("LevelManager", null, 0, 0, 0, "LevelManager");
        var lm = lmo.AddComponent<LevelManager>();
        lmo.AddComponent<RemoteLogger>();
        // Both the finish-window buttons and the menu buttons send their messages to this object.
        var menu = Obj("LevelMenu", null, -15, 0, 0, "LevelMenu");
        lm.Track1 = Clip("Track1");
        lm.Track2 = Clip("Track2");
        // The sound manager prefab has an AudioSource on its root, one on its Mus child and two on
        // its Sfx child.
        var sm = new GameObject("SoundManager");
        sm.AddComponent<AudioSource>();
        sm.AddComponent<SoundManager>();
        Obj("Mus", sm, 0, 0).AddComponent<AudioSource>();
        var sfx = Obj("Sfx", sm, 0, 0);
        sfx.AddComponent<AudioSource>();
        sfx.AddComponent<AudioSource>();
        lm.SoundManager = Engine.Prefab(sm);
        lm.MusicManager = MusicPrefab();
        lm.LevelNum = Text("LevelNum", "", null, -8, 9.2f);
        lm.ScoreNum = Text("ScoreNum", "", null, 0, 9.2f);
        lm.HintsCountInfo = Text("HintsCountInfo", "", null, 6, 9.2f);
        Button("UseHint", "ButtonHint", lmo, "UseHint", null, 9.5f, 9.2f);
        lm.Star1HUD = Spr("Star1HUD", "StarHUD", null, 12, 9.2f).GetComponent<tk2dSprite>();
        lm.Star2HUD = Spr("Star2HUD", "StarHUD", null, 13.5f, 9.2f).GetComponent<tk2dSprite>();
        lm.Star3HUD = Spr("Star3HUD", "StarHUD", null, 15, 9.2f).GetComponent<tk2dSprite>();
        var rope = Obj("BellsWithRope", null, 16, 7);
        lm.BellsWithRope = rope.transform;
        lm.Bells = Spr("Bells", "Bells", rope, 0, 0);
        Anim(lm.Bells, "BellsRing");

        // The finish window is built at z -6, in front of the level, and hidden once its stars,
        // texts and buttons are in place.
        var win = Spr("FinishWindow", "FinishWindow", null, 0, 0, -6);
        lm.FinishWindow = win;
        lm.LevelStatus = Text("LevelStatus", "", win, 0, 6);
        var blow = Fx("StarBlowEffect");
        lm.Star1 = FinishStar("Star1", win, -3, 3.5f, blow);
        lm.Star2 = FinishStar("Star2", win, 0, 4, blow);
        lm.Star3 = FinishStar("Star3", win, 3, 3.5f, blow);
        lm.ScoreStatus = Text("ScoreStatus", "", win, 0, 1.5f);
        lm.ScoreText = Text("ScoreText", "", win, 0, 0.5f);
        lm.RetryButton = Button("Retry", "ButtonRetry", menu, "Retry", win, -6, -3);
        Button("NextLevel", "ButtonNext", menu, "NextLevel", win, -2, -3);
        Button("LevelsMenu", "ButtonLevels", menu, "LevelsMenu", win, 2, -3);
        Button("MainMenu", "ButtonMenu", menu, "MainMenu", win, 6, -3);
        Button("PostWall", "ButtonPostWall", lmo, "PostWall", win, 0, -6);
        win.SetActive(false);
        var friends = Spr("FriendsWindow", "FriendsWindow", null, 12, 1, -6);
        // The three rows are placed at y 1, -1 and -3.
        for (int i = 1; i <= 3; i++)
        {
            Text("Name" + i, "", friends, -2, 3 - 2 * i);
            Text("Score" + i, "", friends, 2, 3 - 2 * i);
            Obj("Quad" + i, friends, -3.5f, 3 - 2 * i).AddComponent<MeshRenderer>();
        }
        friends.SetActive(false);
        lm.FriendsWindow = friends;
        lm.Bonus = new GameObject[7];
        var bonusFx = Fx("BonusEffect");
        // Casting 0 through 6 gives one prefab per bonus type, named Bonus plus the enum name, and
        // all seven share one BonusEffect.
        for (int i = 0; i < 7; i++)
        {
            var t = (BonusScript.BonusType)i;
            var b = Spr("Bonus" + t, "Bonus" + t, null, 0, 0, -1);
            Box(b, 1.2f, 1.2f);
            var bs = b.AddComponent<BonusScript>();
            bs.CurrentBonusType = t;
            bs.Effect = bonusFx;
            lm.Bonus[i] = Engine.Prefab(b);
        }
        lm.Store = Store(menu);

        // The level menu: the toggle, the sliding buttons and the hint button
        var lms = menu.AddComponent<LevelMenuScript>();
        lms.Store = lm.Store;
        lms.PlayIcon = Button("GameMenu", "MenuIconStopHover", menu, "GameMenu", null, -16.5f, 9.2f).GetComponent<tk2dSprite>();
        // The camera at the origin with orthographic size 10 shows y -10 to 10, so the column
        // starts out of view at y 35. Its buttons are 2 apart.
        var buttons = Obj("MenuButtons", menu, 0, 35, -10);
        lms.MenuButtons = buttons.transform;
        Button("MenuRetry", "ButtonRetry", menu, "Retry", buttons, 0, 0, 0);
        Button("MenuNextLevel", "ButtonNext", menu, "NextLevel", buttons, 0, 2, 0);
        Button("MenuLevelsMenu", "ButtonLevels", menu, "LevelsMenu", buttons, 0, 4, 0);
        Button("MenuMainMenu", "ButtonMenu", menu, "MainMenu", buttons, 0, 6, 0);
        // The sfx and music icons are chosen from the Settings mute flags when the level is built.
        lms.IconSfx = Button("SfxOffOn", Settings.SfxMute ? "MenuIconSfxPressed" : "MenuIconSfxHover", menu, "SfxOffOn", buttons, 2.5f, 0, 0).GetComponent<tk2dSprite>();
        lms.IconMusic = Button("MusicOffOn", Settings.MusicMute ? "MenuIconMusicPressed" : "MenuIconMusicHover", menu, "MusicOffOn", buttons, 2.5f, 2, 0).GetComponent<tk2dSprite>();
        Button("OpenStore", "ButtonStore", menu, "OpenStore", buttons, 2.5f, 4, 0);

        // Santa on the support box, the star below, the target shelf, the ground
        var santa = Spr("Santa", "Santa", null, 0, 2, 0, "Player");
        Box(santa, 1, 1);
        Body(santa);
        var mark = Spr("MarkPivot", "MarkPivot", santa, 0, 1.2f, -0.5f);
        mark.AddComponent<MarkPivotController>();
        mark.SetActive(false);
        var broken = new GameObject("SantaBroken");
        Obj("Pivot", broken, 0, 0);
        foreach (var part in new[] { "Head", "Body", "Legs" })
        {
            // The head, body and legs are stacked 0.35 apart, each with a light 0.3-mass body.
            var p = Spr(part, "Santa" + part, broken, 0, part == "Head" ? 0.35f : part == "Body" ? 0 : -0.35f);
            Box(p, 0.6f, 0.3f);
            Body(p, 0.3f);
        }
        santa.AddComponent<PlayerScript>().SantaBroken = Engine.Prefab(broken);
        var support = BurstBox<DestroyBox>("SupportBox", null, 0, 1, 2, 1, false, explode);
        // The star is a trigger, placed at x -2.5 on level 1 and at 0 on all others.
        var star = Obj("Star", null, n == 1 ? -2.5f : 0, -1, 0, "Star");
        Box(star, 1, 1, true);
        Anim(Spr("StarSprite", "Star", star, 0, 0), "StarSpin");
        star.AddComponent<StarScript>().Effect = Fx("StarEffect");
        var shelf = Obj("Shelf", null, 0, -4, 0, "Target");
        Box(shelf, 4, 0.5f);
        Spr("ShelfSprite", "Shelf", shelf, 0, 0);
        // The 400-wide ground at y -9 spans far past both sides.
        Box(Spr("Ground", "Ground", null, 0, -9, 0, "Ground"), 400, 1);

        // Hints (shown one by one with UseHint) and a highlight (gone after 7 s)
        Hint(1, 0, 1);
        Hint(2, 0, -3.5f);
        Spr("Highlight", "Highlight", null, 0, 1, -1, "Highlight");

        // Left: a LastBox among PhysObj boxes, a bomb, a trampoline under a box on a ledge, an UndestrBox
        var last = BurstBox<LastBox>("LastBox", null, -15.5f, -7.9f, 1.2f, 1.2f, false, explode, "PhysObj");
        last.BlockSprite = Mesh("BlockSprite", "Ice", last.gameObject, 0, 0, -0.1f).GetComponent<tk2dSprite>();
        last.UnfreezeFX = Fx("UnfreezeFX");
        last.gameObject.AddComponent<MeshRenderer>();
        for (int i = 1; i <= 4; i++)
            BurstBox<DestroyBox>("Box" + i, null, -15.5f + 1.5f * i, -7.9f, 1.2f, 1.2f, true, explode, "PhysObj");
        var bomb = Spr("Bomb", "Bomb", null, -8, -7.9f);
        Box(bomb, 1.2f, 1.2f);
        var bs2 = bomb.AddComponent<BombScript>();
        bs2.Power = 500; bs2.Radius = 4; bs2.Explode = explode;
        Box(Spr("Batut", "Batut", null, -4.5f, -7.5f, 0, "Batut"), 2, 0.5f, true);
        BurstBox<DestroyBox>("BatutLedge", null, -4.5f, 3, 2, 0.5f, false, explode);
        // The ledge top is 3 + 0.25 = 3.25, and the box's bottom is 3.85 - 0.6 = 3.25, so it rests
        // on the ledge above the trampoline.
        BurstBox<DestroyBox>("BatutBox", null, -4.5f, 3.85f, 1.2f, 1.2f, true, explode).LocalTriggerReact = true;
        var undestr = Spr("UndestrBox", "BoxStone", null, -9, 1.5f);
        Box(undestr, 1.2f, 1.2f);
        undestr.AddComponent<UndestrBox>();
        // The crate has no body, so it stays at y 5.5 above the stone box.
        BurstBox<DestroyBox>("Crate", null, -9, 5.5f, 1.2f, 1.2f, false, explode);

        // Right: a balloon carrying a box above a portal, whose far point drops onto a conveyor
        var balloon = Obj("Balloon", null, 6, 7);
        var body = Obj("BalloonBody", balloon, 0, 0);
        Box(body, 1.2f, 1.6f);
        Anim(body, "BalloonSway");
        body.AddComponent<LineRenderer>();
        Spr("BalloonSprite", "BaloonRed", body, 0, 0);
        var carried = BurstBox<DestroyBox>("BalloonBox", null, 6, 4.8f, 1.2f, 1.2f, true, explode);
        carried.LocalTriggerReact = true;
        var bls = balloon.AddComponent<BaloonScript>();
        bls.ConnectedObject = carried.gameObject;
        bls.BaloonBlowFx = Fx("BaloonBlowFx", true);
        // n % 7 gives values 0 to 6 of BaloonColors.
        bls.BaloonColor = (BaloonScript.BaloonColors)(n % 7);
        var portal = Obj("Portal", null, 10.5f, 2);
        portal.AddComponent<PortalScript>().StopAfter = true;
        // With the portal at (10.5, 2), pointA lands at (6, -1), below the balloon's box, and is
        // the only point given a trigger collider. pointB lands at (15, 5).
        var a = Spr("pointA", "PortalA", portal, -4.5f, -3);
        Box(a, 1.6f, 1, true);
        Obj("Marker", a, 0, 0).AddComponent<MeshRenderer>();
        var b2 = Spr("pointB", "PortalB", portal, 4.5f, 3);
        Obj("Marker", b2, 0, 0).AddComponent<MeshRenderer>();
        var conv = Spr("Conveyor", "Conveyor", null, 12.5f, -5);
        Box(conv, 7, 0.5f);
        conv.AddComponent<AudioSource>();
        conv.AddComponent<ConveyorScript>();
        // Both conveyor buttons send ChangeDirection to the conveyor.
        Button("ButtonLeft", "ConveyorButtonLeftRed", conv, "ChangeDirection", conv, -4.2f, -1.2f, -1, 1.2f, 1.2f);
        Button("ButtonRight", "ConveyorButtonRight", conv, "ChangeDirection", conv, 4.2f, -1.2f, -1, 1.2f, 1.2f);
        // The box's bottom, -4.15 - 0.6 = -4.75, meets the conveyor's top, -5 + 0.25.
        BurstBox<DestroyBox>("ConveyorBox", null, 9.5f, -4.15f, 1.2f, 1.2f, true, explode);

        // Tutorial texts for the levels that TutorialController has a case for
        if (System.Array.IndexOf(Tutorials, n) >= 0)
        {
            var tc = Obj("Tutorial", null, 0, 0).AddComponent<TutorialController>();
            tc.TutorId = n;
            var help = Spr("HelpHolder", "HelpArrow", null, 4, 4, -1);
            tc.HelpHolder = help.transform;
            tc.FirstBox = support.transform;
            // Level 2 gets the hint text and every other tutorial level the tap text. Each text
            // gets a MeshRenderer of its own.
            var t1 = Text("TextPart1", n == 2 ? "Use a hint first" : "Tap the box under Santa", help, 0, 1);
            t1.gameObject.AddComponent<MeshRenderer>();
            var t2 = Text("TextPart2", "Santa must rest on the shelf", help, 0, -1);
            t2.gameObject.AddComponent<MeshRenderer>();
            tc.TextPart1 = t1.transform;
            tc.TextPart2 = t2.transform;
            // Level 1 keeps the second text active but not rendered, while levels 2, 11 and 14
            // deactivate it. Level 2 also disables the support box's DestroyBox component.
            if (n == 1) t2.GetComponent<MeshRenderer>().enabled = false;
            if (n == 2 || n == 11 || n == 14) t2.gameObject.SetActive(false);
            if (n == 2) support.enabled = false;
        }
    }

    static GameObject FinishStar(string name, GameObject win, float x, float y, GameObject blow)
    {
        var s = Spr(name, "StarBig", win, x, y);
        Spr("StarEffect", "StarShine", s, 0, 0, -0.1f).SetActive(false);
        var f = s.AddComponent<FinalStarEffect>();
        // GetChild(0) finds StarEffect because it is the first child created on s.
        f.StarEffect = s.transform.GetChild(0).gameObject;
        f.StarBlowEffect = blow;
        f.Anim = Anim(s, "StarShow");
        s.SetActive(false);
        return s;
    }

    static void Hint(int id, float x, float y)
    {
        // The glow child uses the same sprite as its parent, slightly in front at z -0.1.
        var h = Spr("Hint" + id, "BallGreenGlow", null, x, y, -1, "Hint");
        Spr("HintGlow", "BallGreenGlow", h, 0, 0, -0.1f);
        h.AddComponent<HintScript>().HintId = id;
    }
}

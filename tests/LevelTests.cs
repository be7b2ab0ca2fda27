/*
 * Plays levels through Game.StartLevel and the host's typed commands. The checks cover level
 * objects, pickups, scoring, hints, the in-level menu, sounds, saved progress and moving to the
 * next level. The HUD score falls with time, so Bonus removes the time part, which lets pickups
 * and bursts be compared as fixed amounts. WaitForFinishWindow polls for the finish window, so
 * tests do not depend on the exact length of a win or fail sequence. Most tests use level 4 and
 * click its crates, boxes, balloon, trampoline and conveyor by object name.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Parses the HUD text, so a score shown as anything but an integer makes the test throw.
    /// </summary>
    static int Score() { return int.Parse(Game.Text("ScoreNum")); }

    /// <summary>The score's bonus part: the HUD score less 1000 − time × 25, with the level's own clock.</summary>
    static int Bonus()
    {
        // Reads the current LevelManager's private _localTime by reflection. Example: after 2 s
        // with 700 earned, the HUD shows 1000 − 50 + 700 = 1650, and 1650 − 1000 + 50 gives back
        // 700.
        var t = (float)typeof(LevelManager).GetField("_localTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelManager.Instance);
        return Score() - 1000 + (int)(t * 25);
    }

    static bool Active(string name) { return Game.Find(name).activeSelf; }

    static Vector3 At(string name) { return Game.Find(name).transform.position; }

    /// <summary>
    /// Counts every live object that carries a BonusScript, which are the dropped bonuses.
    /// </summary>
    static int Bonuses() { return Engine.Objects.Count(g => g.GetComponent<BonusScript>() != null); }

    static void WaitForFinishWindow()
    {
        // Stops as soon as the window is active, or after 150 steps of 0.1 s (15 s), after which
        // the caller's asserts decide.
        for (int i = 0; i < 150 && !Active("FinishWindow"); i++)
            Game.Do("wait 0.1");
    }

    [Fact]
    public void LevelRunSetsUpBannerBackgroundNumberMusicAndHidesHintsAndHighlights()
    {
        Game.Start("Preloader");
        Game.Do("wait 0.3");
        // Clearing the recorded ad calls after the preloader leaves only the calls made by
        // entering level 7.
        var ads = Singletone<AndroidAdMobController>.instance.Calls;
        ads.Clear();
        Game.Do("load Level_007", "wait 0.1");
        Assert.Equal(new[] { "StartAdMob YOUR_ADMOB_AD_UNIT_ID gravity 85", "ShowAd" }, ads);
        Assert.Equal(1, Game.Get<Renderer>("Background").material.mainTexture.width);
        Assert.Equal("007", Game.Text("LevelNum"));
        Assert.Equal("Track2", Globals.MusicManager.MusicTrack.name);
        Assert.NotNull(Globals.SoundM);
        Assert.False(Active("Hint1") || Active("Hint2"));

        // StartLevel reloads the main menu first. Level 8 plays Track1 where level 7 played
        // Track2.
        Game.StartLevel(8);
        Assert.Equal("Track1", Globals.MusicManager.MusicTrack.name);
        // The highlight is still there at 6.9 s and gone 0.25 s later.
        Game.Do("wait 6.9");
        Assert.NotNull(Game.Find("Highlight"));
        Game.Do("wait 0.25");
        Assert.Null(Game.Find("Highlight"));
        // 819 fits 1000 less 25 a second over about 7.25 s of level time: 1000 − 181.25 = 818.75.
        Assert.Equal(819, Score());
    }

    [Fact]
    public void ClickedLevelObjectsReactOnlyWhileGameplayIsEnabled()
    {
        Game.StartLevel(4);
        // While the menu is open, clicks on the crate, bomb and balloon change nothing. The second
        // GameMenu click closes the menu.
        Game.Do("click GameMenu", "wait 0.5", "click Crate", "click Bomb", "click BalloonBody", "wait 0.6");
        Assert.True(Game.Find("Crate") != null && Game.Find("Bomb") != null && Game.Find("Balloon") != null);
        Game.Do("click GameMenu", "wait 0.5");

        // With BonusCounter at 9, the crate's burst is the tenth, so it drops a bonus. The crate
        // fades and is gone within 0.6 s, and it adds 50 to the bonus.
        Globals.BonusCounter = 9;
        Game.Do("click Crate", "wait 0.1");
        Assert.InRange(Game.Get<tk2dSprite>("CrateSprite").color.a, 0.01f, 0.99f);
        Assert.Equal(50, Bonus());
        Game.Do("wait 0.5");
        Assert.Null(Game.Find("Crate"));
        // Collecting the dropped glue bonus removes it and tints the shelf with the same colour as
        // the glue pickup.
        Game.Do("click BonusGlue(Clone)", "wait 0.1");
        Assert.Equal(0, Bonuses());
        Assert.Equal((Color)new Color32(128, 155, 96, 255), Game.Get<tk2dSprite>("ShelfSprite").color);

        // The undestroyable box ignores the click, while the bomb explodes and blows Box4 left
        // past x = −9.6.
        Game.Do("click UndestrBox", "click Bomb", "wait 0.2");
        Assert.NotNull(Game.Find("UndestrBox"));
        Assert.Null(Game.Find("Bomb"));
        Assert.True(At("Box4").x < -9.6f);

        // LastBox stands while Box4 remains. Once Box1 to Box4 have all burst, two clicks remove
        // it.
        Game.Do("click Box1", "click Box2", "click Box3", "wait 0.6", "click LastBox", "click LastBox");
        Assert.NotNull(Game.Find("LastBox"));
        Game.Do("click Box4", "wait 0.6", "click LastBox", "click LastBox");
        Assert.Null(Game.Find("LastBox"));
        Assert.Equal(300, Bonus());

        // Popping the balloon frees BalloonBox, which is unparented and falls under gravity, and
        // adds 25 (300 to 325).
        Game.Do("click BalloonBody", "wait 0.1");
        var box = Game.Get<Rigidbody>("BalloonBox");
        Assert.Null(Game.Find("Balloon"));
        Assert.True(box.transform.parent == null && box.useGravity);
        Assert.Equal(325, Bonus());
    }

    [Fact]
    public void SantaRestingOnTheShelfWinsShowsStarsOneByOneAndSavesProgress()
    {
        Game.StartLevel(4);
        // The two star messages plus the level's own star make three stars.
        Game.Do("message Santa PickupStar", "message Santa PickupStar", "click SupportBox", "wait 3");
        // The win has happened, but the finish window is still hidden 3 s later.
        Assert.False(Active("FinishWindow"));
        WaitForFinishWindow();
        Assert.Equal("Level Cleared", Game.Text("LevelStatus"));
        // The stars appear one by one: none at first, the first after 1.1 s, and the third after
        // another 1.5 s.
        Assert.False(Active("FinishWindow/Star1"));
        Game.Do("wait 1.1");
        Assert.True(Active("FinishWindow/Star1") && !Active("FinishWindow/Star2"));
        Game.Do("wait 1.5");
        Assert.True(Active("FinishWindow/Star3"));
        Assert.Equal("New highscore", Game.Text("ScoreStatus"));
        int score = Score();
        Assert.Equal(score.ToString(), Game.Text("ScoreText"));
        // Prefs keys are zero-based. Level 4 saves under Level3…, and Level4Open unlocks level 5.
        Assert.Equal(new[] { score, 3, 1, 1 }, new[] { "Level3Score", "Level3Stars", "Level3Cleared", "Level4Open" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.True(Globals.LState[3].Cleared && Globals.LState[3].Stars == 3 && Globals.LState[4].Open);

        // Winning level 180 leads to the Credits scene instead of another level.
        Game.StartLevel(180);
        Game.Do("click SupportBox", "wait 12");
        Assert.Equal("Credits", Application.loadedLevelName);
    }

    [Fact]
    public void SantaOnTheGroundBreaksAndFailsTheLevel()
    {
        Game.StartLevel(4);
        // After PickupControl, a click at screen point 316,493 pushes Santa. Here he lands on the
        // ground, is replaced by SantaBroken(Clone), and the level fails.
        Game.Do("message Santa PickupControl", "wait 0.6", "click 316 493", "wait 4");
        Assert.False(Active("Santa"));
        Assert.NotNull(Game.Find("SantaBroken(Clone)"));
        Assert.Equal("Level Failed", Game.Text("LevelStatus"));
    }

    [Fact]
    public void StarsTrampolinePortalConveyorAndBalloonActOnWhatMeetsThem()
    {
        Game.StartLevel(4);
        Game.Do("wait 1");
        // After 1 s the balloon holds BalloonBox at height 4.8, and the conveyor box is still
        // right of x = 10.
        Assert.Equal(4.8f, At("BalloonBox").y, 2);
        float x = At("ConveyorBox").x;
        Assert.True(x > 10);
        Game.Do("click ButtonLeft", "wait 0.5");
        Assert.True(At("ConveyorBox").x < x);
        // Pressing left lights the left button's sprite and turns the right button's sprite red.
        Assert.Equal("ConveyorButtonLeft ConveyorButtonRightRed", Game.Sprite("ButtonLeft") + " " + Game.Sprite("ButtonRight"));

        Game.Do("click BalloonBody", "wait 1.1");
        // Once the balloon is popped the box lands at x = 15. The trampoline then throws BatutBox
        // up faster than 20, and the star reached via SupportBox raises StarCount to 1.
        Assert.Equal(15f, At("BalloonBox").x, 2);
        Assert.Equal(45, Bonus());
        Game.Do("click BatutLedge", "wait 2");
        Assert.True(Game.Get<Rigidbody>("BatutBox").velocity.y > 20);
        Assert.Equal(105, Bonus());
        Game.Do("click SupportBox", "wait 1.5");
        Assert.Null(Game.Find("Star"));
        Assert.Equal(1, LevelManager.Instance.StarCount);
        Assert.Equal(355, Bonus());
    }

    [Fact]
    public void PickupsGiveScoreStarsMagnetGlueSlowTimeAndAPush()
    {
        Game.StartLevel(4);
        // With the magnet, the level's own star is pulled in and collected. Together with the
        // PickupStar message that gives two stars, and the bonus is 700.
        Game.Do("message Santa PickupScore 500", "message Santa PickupStar", "message Santa PickupMagnet", "wait 2");
        Assert.Equal(700, Bonus());
        Assert.Null(Game.Find("Star"));
        Assert.Equal(2, LevelManager.Instance.StarCount);
        Game.Do("message Santa PickupGlue");
        Assert.Equal((Color)new Color32(128, 155, 96, 255), Game.Get<tk2dSprite>("ShelfSprite").color);

        // The clock pickup slows time to 0.95 and holds the score still until somewhere between
        // 15.7 s and 15.9 s, when normal speed returns.
        Game.Do("message Santa PickupClock");
        Assert.Equal(0.95f, Time.timeScale);
        string score = Game.Text("ScoreNum");
        Game.Do("wait 15.7");
        Assert.Equal(0.95f, Time.timeScale);
        Assert.Equal(score, Game.Text("ScoreNum"));
        Game.Do("wait 0.2");
        Assert.Equal(1f, Time.timeScale);

        // After PickupControl and 0.6 s a mark is shown. The click hides it and pushes Santa left
        // at more than 30 units a second.
        Game.Do("message Santa PickupControl", "wait 0.6");
        Assert.True(Active("MarkPivot"));
        Game.Do("click 316 493");
        Assert.False(Active("MarkPivot"));
        Assert.True(Game.Get<Rigidbody>("Santa").velocity.x < -30);
    }

    [Fact]
    public void UseHintShowsTheNextHintForOneSavedHintAndScore()
    {
        Game.StartLevel(4);
        // One hint shows Hint1 only, takes one of the saved hints, and brings the bonus to 250.
        // HintUsed4 is keyed by level number, not by the zero-based index.
        Game.Do("click UseHint", "wait 0.2");
        Assert.True(Active("Hint1") && !Active("Hint2"));
        Assert.Equal(9, Settings.HintsCount);
        Assert.Equal(9, PlayerPrefs.GetInt("Hints"));
        Assert.Equal(1, PlayerPrefs.GetInt("HintUsed4"));
        Assert.Equal("9 x Hints", Game.Text("HintsCountInfo"));
        Assert.Equal(250, Bonus());
    }

    [Fact]
    public void LevelMenuPausesMutesSavedRetriesOpensStoreAndLeaves()
    {
        Game.StartLevel(4);
        Game.Do("click GameMenu", "wait 1");
        Assert.True(Globals.Pause);
        Assert.Equal("PlayIconHover", Game.Sprite("GameMenu"));
        Assert.True(Game.Find("MenuButtons").transform.localPosition.y < 0);
        string score = Game.Text("ScoreNum");
        Game.Do("click SfxOffOn", "click MusicOffOn", "click OpenStore", "wait 1");
        Assert.Equal(score, Game.Text("ScoreNum"));
        Assert.True(Settings.SfxMute && Settings.MusicMute && Active("Store"));
        Assert.Equal(new[] { 1, 1 }, new[] { PlayerPrefs.GetInt("SfxMute"), PlayerPrefs.GetInt("MusMute") });
        Assert.Equal("MenuIconSfxPressed MenuIconMusicPressed", Game.Sprite("SfxOffOn") + " " + Game.Sprite("MusicOffOn"));
        Game.Do("click GameMenu", "wait 1");
        Assert.False(Globals.Pause);
        Assert.True(Game.Find("MenuButtons").transform.localPosition.y > 30);

        var level = LevelManager.Instance;
        Game.Do("click GameMenu", "wait 1", "click MenuRetry", "wait 0.5");
        Assert.NotSame(level, LevelManager.Instance);
        Game.Do("click GameMenu", "wait 1", "click MenuLevelsMenu", "wait 2");
        Assert.Equal("LevelsMenuR1", Application.loadedLevelName);
        Game.Do("load Level_004", "wait 0.1", "click GameMenu", "wait 1", "click MenuMainMenu", "wait 2");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void EachTutorialCompletesWhenTheFirstBoxIsBurst()
    {
        // Each entry records the level id, whether TextPart1 is active, whether TextPart2 is
        // active and rendered, and the star count. Example: " 1:FT3" means part 1 hidden, part 2
        // shown, three stars.
        string states = "";
        foreach (int id in new[] { 1, 2, 3, 8, 11, 14, 15 })
        {
            Game.StartLevel(id);
            if (id == 2)
            {
                // On level 2 the first click leaves SupportBox standing. The loop's click only
                // bursts it after a hint has been used.
                Game.Do("click SupportBox", "wait 0.6");
                Assert.NotNull(Game.Find("SupportBox"));
                Game.Do("click UseHint", "wait 0.2");
            }
            Game.Do("click SupportBox", "wait 0.6");
            var part2 = Game.Find("TextPart2");
            states += string.Format(" {0}:{1}{2}{3}", id, Active("TextPart1") ? "T" : "F",
                part2.activeSelf && part2.GetComponent<Renderer>().enabled ? "T" : "F", LevelManager.Instance.StarCount);
        }
        Assert.Equal(" 1:FT3 2:FF0 3:TF0 8:FT0 11:FT0 14:FT0 15:TF0", states);
    }

    [Fact]
    public void SoundsPlayByNameUnlessMutedKnocksAreSpacedAndMusicLoopsAndMutes()
    {
        Game.StartLevel(4);
        // Every value of the Sounds enum must have a clip in SoundsLib.
        Assert.All(Enum.GetValues(typeof(Globals.Sounds)).Cast<Globals.Sounds>(), s => Assert.True(Globals.SoundsLib.ContainsKey(s)));
        var music = Globals.MusicManager.audio;
        Assert.True(music.loop && music.isPlaying && music.volume == Settings.MusicVolume);
        var sm = Globals.SoundM;
        Game.Do("wait 0.5");
        Engine.Sounds.Clear();
        // A knock started 0.15 s after the previous one is dropped, while one started 0.25 s after
        // it plays. So the recorded list holds Touch1 and Touch3, then the UseHint button's Click
        // and UseHint sounds.
        sm.StartCoroutine(sm.PlayKnocking(Globals.Sounds.Touch1));
        Game.Do("wait 0.15");
        sm.StartCoroutine(sm.PlayKnocking(Globals.Sounds.Touch2));
        Game.Do("wait 0.1");
        sm.StartCoroutine(sm.PlayKnocking(Globals.Sounds.Touch3));
        Game.Do("click UseHint", "wait 0.2");
        Assert.Equal(new[] { "Touch1", "Touch3", "Click", "UseHint" }, Engine.Sounds);

        // With SfxMute set no effect is played. The menu's music toggle sets the volume to 0 and
        // then back to Settings.MusicVolume.
        Settings.SfxMute = true;
        Engine.Sounds.Clear();
        Game.Do("click UseHint", "wait 0.2");
        Assert.Empty(Engine.Sounds);
        Game.Do("click GameMenu", "wait 1", "click MusicOffOn", "wait 0.2");
        Assert.Equal(0, music.volume);
        Game.Do("click MusicOffOn", "wait 0.2");
        Assert.Equal(Settings.MusicVolume, music.volume);
    }

    [Fact]
    public void ScoreFallsBy25ASecondAndTheLevelFailsAtZero()
    {
        Game.StartLevel(4);
        // Counting the 0.1 s in StartLevel, 20.1 s gives 1000 − 502.5 = 497.5, shown as 498. After
        // 39.9 s the remaining 2.5 shows as 3.
        Game.Do("wait 20");
        Assert.Equal(498, Score());
        Game.Do("wait 19.8");
        Assert.Equal(3, Score());
        Assert.False(Active("FinishWindow"));
        // Once the score reaches zero the level fails, and the finish window reports 0.
        Game.Do("wait 1.5");
        Assert.Equal("Level Failed", Game.Text("LevelStatus"));
        Assert.Equal("0", Game.Text("ScoreText"));
    }

    [Fact]
    public void ASecondClearKeepsTheBestScoreStarsAndTime()
    {
        Game.StartLevel(4);
        // The first clear earns 500 and two stars. saved is the LState[3] object itself, so the
        // later asserts see the updates made by later runs.
        Game.Do("message Santa PickupScore 500", "message Santa PickupStar", "wait 2", "click SupportBox");
        WaitForFinishWindow();
        var saved = Globals.LState[3];
        int best = Score();
        float time = saved.TimePlay;
        // The quicker replay with a lower score keeps the best score and stars. It still stores
        // the shorter time, in memory and under Level3Time.
        Game.Do("load Level_004", "wait 0.1", "click SupportBox");
        WaitForFinishWindow();
        Assert.Equal("Score", Game.Text("ScoreStatus"));
        Assert.True(Score() < best && saved.TimePlay < time);
        Assert.Equal(new[] { best, 2 }, new[] { saved.Score, saved.Stars });
        Assert.Equal(new[] { best, 2 }, new[] { PlayerPrefs.GetInt("Level3Score"), PlayerPrefs.GetInt("Level3Stars") });
        Assert.Equal(saved.TimePlay, PlayerPrefs.GetFloat("Level3Time"));

        // A third run with 1000 more and three stars beats the best, so score and stars are
        // overwritten.
        Game.Do("load Level_004", "wait 0.1", "message Santa PickupScore 1000", "message Santa PickupStar", "message Santa PickupStar", "click SupportBox");
        WaitForFinishWindow();
        Assert.Equal("New highscore", Game.Text("ScoreStatus"));
        Assert.Equal(new[] { Score(), 3 }, new[] { saved.Score, saved.Stars });
        Assert.Equal(new[] { Score(), 3 }, new[] { PlayerPrefs.GetInt("Level3Score"), PlayerPrefs.GetInt("Level3Stars") });
    }

    /// <summary>
    /// Sets the episode flags and every level's stars after entering the level, wins with
    /// SupportBox, presses NextLevel, and returns the scene that loaded.
    /// </summary>
    static string NextLevelAfterWin(int level, bool episode2, bool episode3, int stars)
    {
        Game.StartLevel(level);
        Settings.Episode2 = episode2;
        Settings.Episode3 = episode3;
        foreach (var s in Globals.LState)
            s.Stars = stars;
        Game.Do("click SupportBox");
        WaitForFinishWindow();
        Game.Do("click FinishWindow/NextLevel", "wait 2");
        return Application.loadedLevelName;
    }

    [Fact]
    public void NextLevelNeedsAWinTheEpisodeAndEnoughStarsForANewPage()
    {
        Game.StartLevel(4);
        // Without a win, MenuNextLevel reloads the same level.
        Game.Do("click GameMenu", "wait 1", "click MenuNextLevel", "wait 2");
        Assert.Equal("Level_004", Application.loadedLevelName);
        // Pages hold 20 levels, so levels 60 and 120 end pages 3 and 6. Level 61 opens only with
        // Episode2 and three stars on every level, and past level 120 Episode3 is needed as well.
        // Otherwise the player lands on that page's level menu.
        Assert.Equal("Level_005", NextLevelAfterWin(4, false, false, 0));
        Assert.Equal("LevelsMenuR3", NextLevelAfterWin(60, false, false, 3));
        Assert.Equal("LevelsMenuR3", NextLevelAfterWin(60, true, false, 2));
        Assert.Equal("Level_061", NextLevelAfterWin(60, true, false, 3));
        Assert.Equal("LevelsMenuR6", NextLevelAfterWin(120, true, false, 3));
    }

    [Fact]
    public void HintsAreRevealedInOrderUntilNoneAreLeftAndAnEmptyStockOpensTheStore()
    {
        Game.StartLevel(4);
        Game.Do("click UseHint", "wait 0.2", "click UseHint", "wait 0.2");
        Assert.True(Active("Hint1") && Active("Hint2"));
        Game.Do("click UseHint", "wait 0.2");
        Assert.Equal(8, Settings.HintsCount);
        Assert.Equal(500, Bonus());
        Settings.HintsCount = 0;
        Game.Do("click UseHint", "wait 0.2");
        Assert.True(Active("Store"));
        Assert.Equal(500, Bonus());
    }

    [Fact]
    public void ABonusDropsEveryTenthBurstOrEveryFifthWithDoubleBonus()
    {
        Game.StartLevel(4);
        foreach (var box in new[] { "Crate", "Box1", "Box2", "Box3", "Box4", "BatutBox", "BatutLedge", "BalloonBox", "ConveyorBox" })
            Game.Do("click " + box);
        Assert.Equal(0, Bonuses());
        Game.Do("click SupportBox");
        Assert.Equal(1, Bonuses());

        Game.Do("load Level_004", "wait 0.1");
        Settings.DoubleBonus = true;
        Game.Do("click Crate", "click Box1", "click Box2", "click Box3");
        Assert.Equal(0, Bonuses());
        Game.Do("click Box4");
        Assert.Equal(1, Bonuses());
        Game.Do("click BatutLedge");
        Assert.Equal(1, Bonuses());
    }

    [Fact]
    public void BoxesWithTheirSpriteOrColliderElsewhereBurstAndABalloonCarryingNothingPops()
    {
        Game.StartLevel(4);
        // Adds boxes built in code: one with its sprite and collider on itself, one whose collider
        // sits on a child, and a balloon carrying nothing. Each must burst or pop on its click,
        // add 125 together, and log no NullReferenceException.
        var explode = Game.Get<DestroyBox>("Crate").Explode;
        var plain = Make.Mesh("PlainBox", "BoxWood", null, -12, 5.5f);
        Make.Box(plain, 1.2f, 1.2f);
        plain.AddComponent<DestroyBox>().Explode = explode;
        var outer = Make.Obj("OuterBox", null, 12, 5.5f);
        Make.Box(Make.Mesh("InnerBox", "BoxWood", outer, 0, 0), 1.2f, 1.2f);
        outer.AddComponent<DestroyBox>().Explode = explode;
        var loose = Make.Obj("LooseBalloon", null, -2, 7);
        Make.Box(Make.Obj("LooseBody", loose, 0, 0), 1.2f, 1.6f);
        loose.AddComponent<BaloonScript>();
        Game.Do("wait 0.1", "click PlainBox", "click InnerBox", "click LooseBody", "wait 0.6");
        Assert.True(Game.Find("PlainBox") == null && Game.Find("OuterBox") == null && Game.Find("LooseBalloon") == null);
        Assert.Equal(125, Bonus());
        Assert.False(Game.Logged("NullReferenceException"));
    }

    [Fact]
    public void WhatLeavesTheShelfOrTheConveyorIsLetGoAndTheFinishWindowNeedsNoStore()
    {
        Game.StartLevel(4);
        // Reaching the target leaves Target in Santa's collisions. Moving him off the shelf while
        // kinematic must clear it and keep the level from being won.
        Game.Do("click SupportBox", "wait 1.5");
        var santa = Game.Get<PlayerScript>("Santa");
        Assert.Contains(EntityClass.CollisionType.Target, santa.CurrentCollision);
        santa.rigidbody.isKinematic = true;
        santa.rigidbody.velocity = Vector3.zero;
        santa.transform.position = new Vector3(-12, 4, 0);
        Game.Do("wait 5");
        Assert.DoesNotContain(EntityClass.CollisionType.Target, santa.CurrentCollision);
        Assert.False(LevelManager.Instance.IsWin);

        // The conveyor box has gone past the end (x > 16, y < −7) and no longer moves.
        float x = At("ConveyorBox").x;
        Assert.True(x > 16 && At("ConveyorBox").y < -7);
        Game.Do("wait 1");
        Assert.Equal(x, At("ConveyorBox").x, 2);

        // The finish window must open without a Store set on the level.
        LevelManager.Instance.Store = null;
        Game.Find("FinishWindow").SetActive(true);
        Game.Do("wait 0.1");
        Assert.False(Game.Logged("NullReferenceException"));
    }
}

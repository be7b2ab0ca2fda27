/*
 * Covers the menus: start-up, the main menu reading saved state, the levels pages with balls,
 * stars and tree, scene buttons, the rate-me panel, shared Globals helpers, debug keys, the rules
 * for moving to the next page, and saved progress read back by a later run. A later run is copied
 * by calling Game.Start again with keepPrefs. Save writes progress the way the game stores it, and
 * Clear changes only the in-memory LState of one page.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartUpLoadsTheMainMenuAndKeepsTheAdController()
    {
        // The preloader is still showing at 0.1 s and gives way to MainMenu by 0.3 s. The AdMob
        // controller object outlives that scene change.
        Game.Start("Preloader");
        Game.Do("wait 0.1");
        Assert.Equal("Preloader", Application.loadedLevelName);
        Game.Do("wait 0.2");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.NotNull(Globals.AdMobC);
        Assert.NotNull(Game.Find("AdMobController"));
    }

    /// <summary>
    /// level is the zero-based index used in the prefs keys; Save(20, …) is the first level of page
    /// 2.
    /// </summary>
    static void Save(int level, int stars, bool cleared)
    {
        PlayerPrefs.SetInt("Level" + level + "Open", 1);
        PlayerPrefs.SetInt("Level" + level + "Score", 100);
        PlayerPrefs.SetInt("Level" + level + "Stars", stars);
        PlayerPrefs.SetFloat("Level" + level + "Time", 5f);
        PlayerPrefs.SetInt("Level" + level + "Cleared", cleared ? 1 : 0);
    }

    static void Clear(int page, int stars)
    {
        // Page p covers indexes (p − 1) × 20 to p × 20 − 1. Example: Clear(2, 3) sets LState[20]
        // to LState[39].
        for (int i = (page - 1) * 20; i < page * 20; i++)
        {
            Globals.LState[i].Cleared = true;
            Globals.LState[i].Stars = stars;
            Globals.LState[i].Score = 100;
        }
    }

    static bool Active(string name) { return Game.Find(name).activeSelf; }

    [Fact]
    public void MainMenuReadsSavedStateOnceARunAndMakesMusicRateMeAndFlurryOnce()
    {
        // The first run writes the defaults (10 hints), hides the banner and generates trash.
        Game.Start("Preloader");
        Game.Do("wait 0.4");
        Assert.Equal(10, Settings.HintsCount);
        Assert.Equal(10, PlayerPrefs.GetInt("Hints"));
        Assert.Equal("HideAd", Singletone<AndroidAdMobController>.instance.Calls.Last());
        Assert.True(CryptoPrefs.IsTrashGenerated());
        // These prefs changes and the cleared _trash list make the next Start act like a later
        // run. That run reads 4 hints, music mute and Episode2 from its encrypted key.
        PlayerPrefs.SetInt("Hints", 4);
        PlayerPrefs.SetInt("MusMute", 1);
        PlayerPrefs.SetString(CryptoPrefs.GetValidKey("Episode2", CryptoPrefs.MagicLine), "x");

        ((System.Collections.IList)typeof(CryptoPrefs).GetField("_trash",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        Game.Start("MainMenu", keepPrefs: true);
        Game.Do("wait 0.1");
        Assert.Equal(4, Settings.HintsCount);
        Assert.True(Settings.MusicMute && Settings.Episode2);
        Assert.False(Settings.SfxMute || Settings.Episode3);
        // Changing Hints after the state is loaded has no effect when the menu is visited again,
        // since the saved state is read once a run.
        PlayerPrefs.SetInt("Hints", 7);
        Assert.Equal(0.75f, Game.Get<tk2dSprite>("Facebook").color.a);
        Game.Do("click Facebook", "wait 0.1", "click Play", "wait 1", "click ArrowLeftMenu", "wait 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(4, Settings.HintsCount);
        Assert.Equal(Color.white, Game.Get<tk2dSprite>("Facebook").color);
        // Returning to the main menu must not create a second music, RateMe or Flurry object, or
        // start the menu music again.
        Assert.Single(Engine.Sounds, "MenuMusic");
        Assert.Single(Engine.Objects, g => g.GetComponent<MusicManager>() != null);
        Assert.Single(Engine.Objects, g => g.GetComponent<RateMe>() != null);
        Assert.Single(Engine.Objects, g => g.GetComponent<FlurryController>() != null);
    }

    [Fact]
    public void LevelsPageShowsEachBallTheStarCountsAndTheTreeLitOnAClearPage()
    {
        // Indexes 0 to 19 are cleared with 3 stars, except index 1 with 1 star. Index 20 is open
        // but not cleared, with 2 stars. Page 1 therefore shows 19 × 3 + 1 = 58 of 60.
        PlayerPrefs.DeleteAll();
        for (int i = 0; i <= 20; i++)
            Save(i, i == 1 ? 1 : i == 20 ? 2 : 3, i < 20);
        PlayerPrefs.SetInt("CountStarFB", 5);
        Game.Start("MainMenu", keepPrefs: true);
        Game.Do("wait 0.1", "click Play", "wait 1");
        Assert.Equal("BallGreenGlow", Game.Sprite("Ball1/SpriteBall"));
        Assert.False(Game.Get<MeshRenderer>("Ball1/SnowSmall").enabled);
        Assert.True(Active("Ball1/Star3") && Active("Ball2/Star1"));
        Assert.False(Active("Ball2/Star2"));
        Assert.Equal("58/60", Game.Text("TotalStarsText"));
        Assert.Equal("58/50", Game.Text("StarsToNextLevelText"));
        Assert.False(Active("StarsToNextLevel") || Active("ArrowRightBox") || Active("ArrowLeftBack"));
        // Only cleared levels count toward the total, so 20 × 100 = 2000 and the uncleared index
        // 20 is left out.
        Assert.Equal("All score  2000", Game.Text("TotalScore"));
        Assert.Equal("5", Game.Text("StarsFromFriends"));
        Assert.Equal(Color.white, Game.Get<tk2dSprite>("TreeStar").color);
        Assert.Equal(Color.white, Game.Get<tk2dSprite>("Garland").color);
        Assert.Equal("PageGlow", Game.Sprite("PageDot1"));
        Assert.True(Active("ArrowLeftMenu"));

        Game.Do("load LevelsMenuR2", "wait 0.1");
        // Ball numbers are one-based. Ball21 (index 20) is open, so it has no snow and its
        // collider is on. Ball22 (index 21) was never saved, so it is snowed over and cannot be
        // clicked.
        Assert.False(Game.Get<MeshRenderer>("Ball21/SnowBig").enabled);
        Assert.True(Game.Get<BoxCollider>("Ball21").enabled);
        Assert.True(Game.Get<MeshRenderer>("Ball22/SnowBig").enabled);
        Assert.False(Game.Get<BoxCollider>("Ball22").enabled);
        Assert.Equal("2/60", Game.Text("TotalStarsText"));
        Assert.True(Active("StarsToNextLevel") && Active("ArrowLeftBack"));
        Assert.False(Active("ArrowLeftMenu"));
        Assert.Equal(0.4f, Game.Get<tk2dSprite>("TreeStar").color.a);
        Assert.Equal("PageOff", Game.Sprite("PageDot1"));
        Assert.Equal("PageGlow", Game.Sprite("PageDot2"));
        Assert.Equal(1f, Game.Get<tk2dSprite>("PageDot2").color.a);
    }

    [Fact]
    public void MenuButtonsLeadToTheirScenesAndToggleTheStore()
    {
        Game.Start("MainMenu");
        Game.Do("wait 1.1", "click OpenStore", "wait 0.2");
        Assert.True(Active("Store"));
        Game.Do("click CloseStore", "wait 0.2");
        Assert.False(Active("Store"));
        Game.Do("click Credits", "wait 1");
        Assert.Equal("Credits", Application.loadedLevelName);
        Game.Do("click Menu", "wait 1", "click Play", "wait 1");
        Assert.Equal("LevelsMenuR1", Application.loadedLevelName);
        // Page 1 fully cleared with three stars lets ArrowRightNext open page 2.
        Clear(1, 3);
        Game.Do("click ArrowRightNext", "wait 0.2");
        Assert.Equal("LevelsMenuR2", Application.loadedLevelName);
        Game.Do("click ArrowLeftBack", "wait 0.2");
        Assert.Equal("LevelsMenuR1", Application.loadedLevelName);
        Game.Do("click ArrowLeftMenu", "wait 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void ClickingAnOpenLevelBallOrADebugGridButtonLoadsThatLevel()
    {
        Game.Start("MainMenu");
        Game.Do("wait 0.1");
        // LState[11] is level 12. Ball13 is still closed, so its click loads nothing.
        Globals.LState[11].Open = true;
        Game.Do("click Play", "wait 1", "click Ball13", "wait 1");
        Assert.Equal("LevelsMenuR1", Application.loadedLevelName);
        Game.Do("click Ball12", "wait 1");
        Assert.Equal("Level_012", Application.loadedLevelName);
        Assert.Equal(12, Globals.CurrentLevel);

        Game.Start("LevelsMenuUI");
        // On the LevelsMenuUI grid, clicking the button named 18 loads that level.
        Game.Do("wait 0.1", "click 18", "wait 0.1");
        Assert.Equal("Level_018", Application.loadedLevelName);
    }

    [Fact]
    public void RateMeLaterKeepsQuietVoteAsksForTheReviewPageNoSavesStartVote()
    {
        Game.Start("MainMenu");
        // "Later" neither saves StartVote nor asks for the review page. "No" saves StartVote as 0;
        // the default of 1 in the read shows the key was written.
        Game.Do("wait 0.1", "click ThreeButtonRecall", "wait 0.2");
        Assert.False(PlayerPrefs.HasKey("StartVote") || Game.Logged("Review page"));
        Game.Do("click ThreeButtonVote", "wait 0.2");
        Assert.True(Game.Logged("Review page asked for"));
        Game.Do("click ThreeButtonNo", "wait 0.2");
        Assert.Equal(0, PlayerPrefs.GetInt("StartVote", 1));
    }

    [Fact]
    public void SharedHelpersCountThePageFindChildrenAndGuardSceneLoads()
    {
        Game.Start("MainMenu");
        Game.Do("wait 0.1");
        Globals.LevelsPage = 2;
        Clear(2, 2);
        Globals.LState[5].Cleared = true;
        Globals.LState[5].Score = 7;
        // 40 is 20 levels × 2 stars on page 2. For the score, the 20 cleared levels give 2000 and
        // index 5 adds 7; un-clearing index 39 removes 100, leaving 1907.
        Assert.Equal(40, Globals.StarsCount());
        Assert.True(Globals.CheckIsPageClear());
        Globals.LState[39].Cleared = false;
        Assert.False(Globals.CheckIsPageClear());
        Assert.Equal(1907, Globals.TotalScoreCount());

        var store = Game.Find("Store");
        // Traverse returns the root itself on a name match, a descendant by name, and null for an
        // object outside the tree.
        Assert.Same(store, Globals.Traverse(store, "Store"));
        Assert.Same(Game.Find("CloseStore"), Globals.Traverse(store, "CloseStore"));
        Assert.Null(Globals.Traverse(store, "Play"));
        var sprite = new GameObject("Animated").AddComponent<tk2dAnimatedSprite>();
        sprite.SetSprite("One");
        sprite.SetSprite("Two");
        Assert.Equal("Two", Globals.GetSpriteName(sprite));
        // AddStar adds to CountStarFB and saves the total: 3 + 2 = 5.
        Globals.CountStarFB = 3;
        Globals.AddStar(2);
        Assert.Equal(5, PlayerPrefs.GetInt("CountStarFB"));

        var parent = new GameObject("Parent");
        var child = new GameObject("Child");
        child.transform.parent = parent.transform;
        child.transform.position = new Vector3(4, 2, 0);
        child.AddComponent<MeshRenderer>();
        // Example: the child at (4, 2, 0) has a unit-sized mesh renderer, and the returned bounds
        // reach from the parent's origin to its far corner.
        var bounds = Game.Get<AnchorScript>("CodeTopLeft").GetParentSize(parent);
        Assert.Equal(new Vector3(0, 0, -0.5f), bounds.min);
        Assert.Equal(new Vector3(4.5f, 2.5f, 0.5f), bounds.max);

        // While LevelLoading is set, Play loads nothing.
        Globals.LevelLoading = true;
        Game.Do("click Play", "wait 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void KeysWipePrefsInTheMenuAndLogOrQuitInALevel()
    {
        Game.Start("MainMenu");
        // In the menu, key D deletes the prefs. In level 20, key T logs the page of the next level
        // and of this one, and Space logs the last clip played. Escape requests quit.
        Game.Do("wait 0.1", "key D");
        Assert.False(PlayerPrefs.HasKey("Hints"));
        Game.StartLevel(20);
        Game.Do("key T", "click Crate", "wait 0.1", "key Space");
        Assert.True(Game.Logged("next level page: 2") && Game.Logged("this page: 1"));
        Assert.True(Game.Logged("clip name 2: BoxClick"));
        Assert.False(Engine.QuitRequested);
        Game.Do("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void NextLevelsNeedsAClearPageEnoughStarsWithFriendsAndTheEpisode()
    {
        Game.Start("MainMenu");
        // Page 1 is not cleared, so the arrow does nothing.
        Game.Do("wait 0.1", "click Play", "wait 1", "click ArrowRightNext", "wait 0.2");
        Assert.Equal("LevelsMenuR1", Application.loadedLevelName);
        Assert.False(Active("WindowNeedStars"));
        // With two stars each, the page's 40 stars are not enough and the need-stars window opens.
        // Adding 10 stars from friends lets the next page load.
        Clear(1, 2);
        Game.Do("click ArrowRightNext", "wait 0.2");
        Assert.True(Active("WindowNeedStars"));
        Game.Do("click CloseNeedStars", "wait 0.2");
        Globals.CountStarFB = 10;
        Game.Do("click ArrowRightNext", "wait 0.2");
        Assert.Equal("LevelsMenuR2", Application.loadedLevelName);

        // Pages 3 and 6 need an episode the player lacks (Episode2 is only set after page 3), so
        // the arrow opens the Store. Page 9, the last, has no next page.
        foreach (int page in new[] { 3, 6, 9 })
        {
            Clear(page, 3);
            Game.Do("load LevelsMenuR" + page, "wait 1.1", "click ArrowRightNext", "wait 0.2");
            Assert.Equal("LevelsMenuR" + page, Application.loadedLevelName);
            Assert.Equal(page, Globals.LevelsPage);
            Assert.Equal(page != 9, Active("Store"));
            Settings.Episode2 = true;
        }
    }

    [Fact]
    public void ProgressWrittenInAFirstRunIsReadBackByALaterRun()
    {
        Game.Start("MainMenu");
        Game.Do("wait 0.1");
        // The first run writes defaults for all 180 indexes: index 0 open, index 1 closed.
        Assert.Equal(1, PlayerPrefs.GetInt("Level0Open"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level1Open", 1));
        Assert.True(PlayerPrefs.HasKey("Level179Cleared"));
        Save(0, 3, true);
        Save(1, 0, false);

        // The second run must load what Save wrote: index 0 open and cleared with its stars, score
        // and time, index 1 open but not cleared, and index 2 still closed.
        Game.Start("MainMenu", keepPrefs: true);
        Game.Do("wait 0.1");
        var first = Globals.LState[0];
        Assert.True(first.Open && first.Cleared);
        Assert.Equal(3, first.Stars);
        Assert.Equal(100, first.Score);
        Assert.Equal(5f, first.TimePlay);
        Assert.True(Globals.LState[1].Open);
        Assert.False(Globals.LState[1].Cleared || Globals.LState[2].Open);
    }
}

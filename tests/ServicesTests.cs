/*
 * Checks how the game drives its ad and analytics services. AdMob calls are read back from the
 * Calls list on the AndroidAdMobController singleton, and Flurry events are read back from the
 * log. The Tapjoy display ad size is expected to follow the screen size. Each button on the crypto
 * debug screen is run in turn. Globals and Screen are shared static state, so a test that changes
 * them puts them back afterwards.
 */
using UnityEngine;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void TheBannerIsShownInLevelsHiddenInMenusAndFlurryCountsScenes()
    {
        Game.Start("Preloader");
        Game.Do("wait 1", "message AdMobController RefreshAdMob", "message AdMobController StartInterstitialAdMob",
            "load Level_002", "wait 0.1", "load MainMenu", "wait 0.1", "quit");
        var calls = Singletone<AndroidAdMobController>.instance.Calls;
        Assert.Contains("Refresh", string.Join(";", calls));
        Assert.Contains("StartInterstitialAd", string.Join(";", calls));
        // Loading the menu after a level must leave HideAd as the most recent ad call and clear
        // AdMobShowed.
        Assert.Equal("HideAd", calls[calls.Count - 1]);
        Assert.Contains(calls, c => c.StartsWith("StartAdMob") && c.EndsWith("85"));
        Assert.False(Globals.AdMobShowed);
        // Each scene load should log one OpenScene event keyed by the scene name.
        Assert.True(Game.Logged("Flurry event OpenScene {Level_002=1}"));
        Assert.True(Game.Logged("Flurry event OpenScene {MainMenu=1}"));
        Assert.True(Game.Logged("Flurry session ended"));
    }

    [Fact]
    public void TheTapjoyDisplayAdFollowsTheScreenSize()
    {
        Globals.TapJoyConnected = true;
        Globals.EnableAdMob = false;
        try
        {
            // A 1280x800 screen expects the 768x90 ad and an 800x480 screen expects the 320x50 ad.
            Screen.width = 1280; Screen.height = 800;
            Game.Start("MainMenu");
            Game.Do("wait 0.1");
            Assert.Equal(TapjoyDisplayAdSize.SIZE_768X90, TapjoyPlugin.DisplayAdSize);
            Screen.width = 800; Screen.height = 480;
            Game.Start("MainMenu");
            Game.Do("wait 0.1");
            Assert.Equal(TapjoyDisplayAdSize.SIZE_320X50, TapjoyPlugin.DisplayAdSize);
        }
        finally
        {
            // Restores the shared flags and the default 1280x720 screen so later tests start from
            // the usual state.
            Globals.TapJoyConnected = false;
            Globals.EnableAdMob = true;
            Screen.width = 1280; Screen.height = 720;
        }
    }

    [Fact]
    public void TheCryptoDebugScreenRunsEachOfItsButtons()
    {
        Game.Start("TestScript");
        Game.Do("wait 0.1");
        // Buttons are clicked in this order, each followed by a 0.1 second wait.
        foreach (string button in new[] { "Encode", "Decode", "Generate trash keys", "Generate date key", "Get valide key",
            "Load trash keys", "Load date key", "Test date" })
            Game.Do("click " + button, "wait 0.1");
        Assert.True(Game.Logged("Code is: Hello world"));
        Assert.True(Game.Logged("Trash keys generated"));
        Assert.True(Game.Logged("valid code: "));
        // Takes the first "install date " line followed by a digit; 13 is the length of that
        // prefix, so the rest of the line is the date, which the load step must log back
        // unchanged.
        string date = Engine.Log.Find(l => l.StartsWith("install date ") && char.IsDigit(l[13])).Substring(13);
        Assert.True(Game.Logged("install date loaded " + date));
        Assert.True(Game.Logged("install is earlier"));
    }
}

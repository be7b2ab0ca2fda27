/*
 * Drives the Facebook features through the FB double: friends' star requests in the levels menu
 * slider, score posting and the friends window after a win, and the need-stars window that asks
 * every friend. Each test begins with Game.Start, which resets FB, PlayerPrefs and the static
 * globals. Each test then logs in by clicking the Facebook button once 1.2 s have passed. Friend
 * ids come back from FB.AddFriend and are matched against the FromId and ToId of the recorded
 * requests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FacebookTests
{
    [Fact]
    public void AFriendsStarRequestIsAcceptedForAStarAndOneIsSentBack()
    {
        Game.Start("MainMenu");
        string ann = FB.AddFriend("Ann Lee");
        string bob = FB.AddFriend("Bob Stone");
        // Both friends send a request before login, so the slider opens with two pending requests.
        FB.FriendRequestsStar(ann);
        FB.FriendRequestsStar(bob);
        Game.Do("wait 1.2", "click Facebook", "wait 0.2");
        Assert.True(FB.IsLoggedIn);
        // A logged-in button is drawn in plain white; logging out fades it to alpha 0.75.
        Assert.Equal(Color.white, Game.Get<tk2dSprite>("Facebook").color);

        Game.Do("load LevelsMenuR1", "wait 0.2");
        var slider = Game.Find("RequestSlider");
        Assert.True(slider.activeSelf);
        // Only the first pending request is shown in the slider at a time.
        Assert.Equal("Ann\n gived you star", Game.Text("MessageText"));
        float pivot = Game.Find("ItemsPivot").transform.position.y;
        // Dragging the slider by 120 must move the items pivot vertically.
        Game.Do("drag RequestSlider 120");
        Assert.NotEqual(pivot, Game.Find("ItemsPivot").transform.position.y);

        // Accepting a request raises Globals.CountStarFB by one and saves it under CountStarFB. It
        // also drops that friend's request and sends an "add star" request back. The next click
        // then handles the second friend.
        Game.Do("wait 1.2", "click RequestButton", "wait 0.3");
        Assert.Equal(1, Globals.CountStarFB);
        Assert.Equal(1, PlayerPrefs.GetInt("CountStarFB"));
        Assert.DoesNotContain(FB.Requests, r => r.FromId == ann);
        Assert.Contains(FB.Requests, r => r.ToId == ann && r.Data == "add star");
        Game.Do("click RequestButton", "wait 0.3");
        Assert.Equal(2, Globals.CountStarFB);
        Assert.Contains(FB.Requests, r => r.ToId == bob && r.Data == "add star");

        // Closing the requests deactivates the slider, and a second click on Facebook logs out.
        Game.Do("click CloseRequests", "wait 0.2");
        Assert.False(slider.activeSelf);
        Game.Do("click Facebook", "wait 0.2");
        Assert.False(FB.IsLoggedIn);
        Assert.Equal(0.75f, Game.Get<tk2dSprite>("Facebook").color.a);
    }

    [Fact]
    public void AWinWhileLoggedInPostsTheScoreFillsTheFriendsWindowAndPostsAScreenshot()
    {
        Game.Start("MainMenu");
        // The score commands seed friends' scores. The window has only three rows, so the lowest
        // score, 100, is left out. The player's total lands between 3000 and 200.
        Game.Do("score Cid Day 100", "score Ann Lee 3000", "score Bob Stone 200");
        // Clicking SupportBox on level 3 wins it, and the 9 s wait covers the finish sequence up
        // to the friends window.
        Game.Do("wait 1.2", "click Facebook", "wait 0.2", "load Level_003", "wait 0.2", "click SupportBox", "wait 9");
        var window = Game.Find("FriendsWindow");
        Assert.True(window.activeSelf);
        Assert.Equal(new[] { "Ann\n", "Player\n", "Bob\n" }, new[] { Game.Text("Name1"), Game.Text("Name2"), Game.Text("Name3") });
        Assert.Equal(new[] { "3000", Globals.TotalScoreCount().ToString(), "200" },
            new[] { Game.Text("Score1"), Game.Text("Score2"), Game.Text("Score3") });
        Assert.False(Game.Logged("NullReferenceException"), "the panel has three rows only");

        Game.Do("click PostWall", "wait 0.3");
        Assert.Single(FB.Photos);
        // The posted photo must start with the PNG signature bytes, so the screenshot was encoded
        // as PNG.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, FB.Photos[0].Take(4).ToArray());
    }

    [Fact]
    public void TheNeedStarsWindowAsksEveryFriendAndTheCreditsPurchaseIsRefused()
    {
        Game.Start("LevelsMenuR1");
        string ann = FB.AddFriend("Ann"), bob = FB.AddFriend("Bob");
        Game.Do("wait 1.2", "click Facebook", "wait 0.2");
        // Activating the window sets NeedStarsOpened, and AskFriends sends one "add star" request
        // to each friend.
        Game.Find("WindowNeedStars").SetActive(true);
        Assert.True(Globals.NeedStarsOpened);
        Game.Do("click AskFriends", "wait 0.3");
        Assert.Contains(FB.Requests, r => r.ToId == ann && r.Data == "add star");
        Assert.Contains(FB.Requests, r => r.ToId == bob && r.Data == "add star");

        // With zero tap points the credits purchase is refused and logged, and TapPoints stays at
        // 0.
        Game.Do("click ForCredits", "wait 0.2");
        Assert.True(Game.Logged("not enough tap points"));
        Assert.Equal(0, TapjoyPlugin.TapPoints);
        Game.Do("click CloseNeedStars", "wait 0.2");
        Assert.False(Globals.NeedStarsOpened);

        // The market is read when the window activates, so GooglePlay hides ForCredits. It is set
        // back to TapJoy because Game.Start does not reset AndroidMarket for later tests.
        Globals.AndroidMarket = Globals.AndroidMarketType.GooglePlay;
        Game.Find("WindowNeedStars").SetActive(true);
        Globals.AndroidMarket = Globals.AndroidMarketType.TapJoy;
        Assert.False(Game.Find("ForCredits").activeSelf);
    }
}

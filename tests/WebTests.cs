/*
 * Tests the gift timer and the promotion banner against rows served by Web, which is active only
 * inside its using block. The Gift pref holds the Unix second at which the countdown started. The
 * banner is picked from the served rows, and a click on it opens that row's store page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class WebTests
{
    /// <summary>
    /// The current Unix time in seconds, the same unit the Gift pref uses.
    /// </summary>
    static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    [Fact]
    public void J8_TheGiftCountsDownEightHoursThenPaysAHundredGems()
    {
        using (new Web())
        {
            Game.Start(prefs: "Gem=5");
            // With no Gift pref the countdown starts now. It shows 07:59:5x after 5 s and
            // schedules an 8 h notification, and the saved start lies within the last 10 s.
            string output = Game.Do("wait 5");
            Assert.True(Game.Active("objGift"));
            Assert.StartsWith("07:59:5", Game.Text("txtGift"));
            Assert.Contains("[Notification] in 08:00:00: New Gift", output);
            int start = PlayerPrefs.GetInt("Gift");
            Assert.InRange(start, Now - 10, Now);
            // During the countdown the button is not interactable, so a click pays nothing and
            // leaves the start unchanged.
            Assert.False(Game.Get<Button>("objGift").interactable);
            Assert.Contains("no click", Game.Do("click StaticScript.ButtonClaimGift objGift"));
            Assert.Equal(5, StaticScript.gem);
            Assert.Equal(start, PlayerPrefs.GetInt("Gift"));

            // A start 30000 s ago is past the 28800 s of 8 h, so the gift reads CLAIM.
            Game.Start(prefs: new[] { "Gem=5", "Gift=" + (Now - 30000) });
            Game.Do("wait 5");
            Assert.Equal("CLAIM", Game.Text("txtGift"));
            // A double click pays 100 only once (5 to 105). The open effect plays after 1.2 s, the
            // menu gem text updates by 4.7 s, and by 5.7 s the next countdown is running.
            Game.Do("click StaticScript.ButtonClaimGift objGift", "click StaticScript.ButtonClaimGift objGift");
            Assert.Equal(105, StaticScript.gem);
            Assert.Equal(105, PlayerPrefs.GetInt("Gem"));
            Assert.False(Game.Get<Button>("objGift").interactable);
            Game.Do("wait 1.2");
            Assert.True(Game.Active("effOpenGift"));
            Game.Do("wait 3.5");
            Assert.Equal("105", Game.Text("txtGemMenu"));
            Game.Do("wait 1");
            Assert.StartsWith("07:59:5", Game.Text("txtGift"));
        }
    }

    [Fact]
    public void AGiftStartedAnHourAgoHasSevenHoursLeft()
    {
        using (new Web())
        {
            // A start 3600 s ago leaves 7 h minus the startup seconds. The notification therefore
            // reads 07:00:00 or 06:59:5x, depending on timing.
            Game.Start(prefs: "Gift=" + (Now - 3600));
            string output = Game.Do("wait 5");
            Assert.StartsWith("06:59:5", Game.Text("txtGift"));
            Assert.Matches(@"\[Notification\] in (07:00:00|06:59:5)", output);
        }
    }

    [Fact]
    public void WithTheServerDownTheGiftIsHiddenAndAskedForAgainLater()
    {
        // Without Web the gift stays hidden. Once Web is up the gift is still hidden 100 s after
        // start but shown by 106 s, so the request is retried in that window.
        Game.Start();
        Game.Do("wait 5");
        Assert.False(Game.Active("objGift"));
        using (new Web())
        {
            Game.Do("wait 95");
            Assert.False(Game.Active("objGift"));
            Game.Do("wait 6");
            Assert.True(Game.Active("objGift"));
        }
    }

    [Fact]
    public void J9_TheFlaggedPromotionPlaysItsVideoAndOpensItsStorePage()
    {
        using (new Web())
        {
            Game.Start();
            // The banner image is still transparent at 2 s. By 5 s the flagged row's video plays,
            // the image is opaque and the row's icon is loaded.
            Game.Do("wait 2");
            Assert.Equal(0f, Game.Get<RawImage>("ImageAds").color.a);
            string output = Game.Do("wait 3");
            Assert.Contains("[Video] Play https://video.example/tilematch.mp4", output);
            Assert.Equal(1f, Game.Get<RawImage>("ImageAds").color.a);
            Assert.EndsWith("tilematch-icon.png", Game.Get<Image>("ImageAds2").sprite.name);
            output = Game.Do("click StaticScript.ButtonAdsClick");
            Assert.Contains("[Firebase] LogEvent AdsLogoClick", output);
            Assert.Contains("[Application] OpenURL market://details?id=com.example.tilematch", output);
        }
        // A row with only two fields gives no banner, but the gift still appears.
        using (new Web("Short,com.example.short"))
        {
            Game.Start();
            Game.Do("wait 5");
            Assert.False(Game.Active("ImageAds"));
            Assert.True(Game.Active("objGift"));
        }
    }

    [Theory]
    [InlineData("A,com.example.a,A,4,0,https://p.example/a.png,https://p.example/a2.png,")]
    [InlineData("A,com.example.a,A,4,0,https://p.example/a.png,https://p.example/a2.png,https://v.example/")]
    public void WithoutAVideoTheBannerShowsTheImage(string row)
    {
        // When row A's video field is empty or bare, the banner shows A's image with no
        // VideoPlayer, and the click opens A's store page.
        using (new Web(row, "Self,com.example.basketball,Self,5,1,https://p.example/self.png,https://p.example/self2.png,"))
        {
            Game.Start();
            string output = Game.Do("wait 5", "click StaticScript.ButtonAdsClick");
            Assert.EndsWith("a.png", Game.Get<Image>("ImageAds").sprite.name);
            Assert.Null(Game.Get<VideoPlayer>("ImageAds"));
            Assert.Contains("OpenURL market://details?id=com.example.a", output);
        }
    }

    [Fact]
    public void WithoutAFlaggedRowARandomRowAfterTheHeaderIsTaken()
    {
        // Neither row is flagged here, so either may be taken; the check accepts a or b.
        using (new Web("A,com.example.a,A,4,0,https://p.example/a.png,https://p.example/a2.png,", "B,com.example.b,B,4,0,https://p.example/b.png,https://p.example/b2.png,"))
        {
            Game.Start();
            string output = Game.Do("wait 5", "click StaticScript.ButtonAdsClick");
            Assert.Matches("OpenURL market://details\\?id=com.example.[ab]", output);
        }
    }
}

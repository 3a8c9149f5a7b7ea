/*
 * Tests of the end of a run. Each stage starts with one ball (AllBall=1), that ball is shot out
 * with "hit OutSide", and Game's helpers check what follows. There are three outcomes: an offer of
 * two more balls for a video, game over straight away with the run's counters reset in memory and
 * in PlayerPrefs, or a rating request shown first. Saved prefs such as Continue and Rate decide
 * which one comes.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class GameOverTests
{
    [Fact]
    public void J5_OutOfBallsOffersAVideoForTwoMoreBalls()
    {
        Game.Play("AllBall=1");
        Game.Shoot("hit OutSide");
        Assert.True(Game.Active("cvGameAskAddBall"));
        string output = Game.Do("click StaticScript.ButtonAskAddBall");
        Assert.Contains("[Ads] video Show", output);
        Assert.False(Game.Active("cvGameAskAddBall"));
        Assert.Equal(2, StaticScript.allBall);
        // A saved Continue=1 is what makes a later run end with no offer, as
        // WithoutAnOfferTheRunEndsAtOnce shows.
        Assert.Equal(1, PlayerPrefs.GetInt("Continue"));
        Assert.True(Game.Active("Ball"));
        Assert.False(Game.Active("cvGameOver"));
    }

    [Fact]
    public void DecliningTheOfferEndsTheRunAndResetsIt()
    {
        Game.Play("AllBall=1", "Score=12345", "Best=12345", "Level=3", "Combo=4");
        Game.Shoot("hit OutSide", "click StaticScript.ButtonAskAddBallNo");
        Assert.True(Game.Active("cvGameOver"));
        Assert.Equal("12345", Game.Text("txtScoreOver"));
        // The score over shows plain digits and the best shows a dot every three digits: 12345
        // against 12.345.
        Assert.Equal("12.345", Game.Text("txtBestOver"));
        Assert.Equal(new[] { 10, 1, 0, 1, 10 }, new[] { StaticScript.allBall, StaticScript.level, StaticScript.score, StaticScript.combo, StaticScript.ballLeft });
        // The same reset is saved, and Continue goes back to 0, so a later run can be offered
        // balls again.
        Assert.Equal(new[] { 10, 1, 0, 1, 10, 0 }, new[] { PlayerPrefs.GetInt("AllBall"), PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("Combo"), PlayerPrefs.GetInt("BallLeft"), PlayerPrefs.GetInt("Continue") });
        Assert.Equal("", PlayerPrefs.GetString("Posball"));
        Assert.True(Game.Active("objBtnRewardOver"));
    }

    [Fact]
    public void TheOfferEndsTheRunWhenItsCountdownRunsOut()
    {
        Game.Play("AllBall=1");
        // The offer is still up after "wait 4" and gone 1.5 seconds later, when game over takes
        // its place.
        Game.Shoot("hit OutSide", "wait 4");
        Assert.True(Game.Active("cvGameAskAddBall"));
        Game.Do("wait 1.5");
        Assert.False(Game.Active("cvGameAskAddBall"));
        Assert.True(Game.Active("cvGameOver"));
    }

    [Theory]
    [InlineData("Continue=1", "wait 0")]
    [InlineData("Continue=0", "click StaticScript.ButtonShopAds")]
    public void WithoutAnOfferTheRunEndsAtOnce(string saved, string before)
    {
        Game.Play("AllBall=1", saved);
        // "wait 0" passes no time, so the rows differ only by the saved Continue=1 or by the
        // ButtonShopAds click.
        Game.Do(before);
        Game.Shoot("hit OutSide");
        Assert.False(Game.Active("cvGameAskAddBall"));
        Assert.True(Game.Active("cvGameOver"));
    }

    [Fact]
    public void AVideoClosedEarlyEndsTheRunWithTheSameReset()
    {
        Game.Play("AllBall=1", "Score=7");
        Game.Shoot("hit OutSide", "ad early", "click StaticScript.ButtonAskAddBall");
        Assert.True(Game.Active("cvGameOver"));
        Assert.False(Game.Active("objCvPlay"));
        Assert.Equal("7", Game.Text("txtScoreOver"));
        Assert.Equal(10, StaticScript.allBall);
        // A new run from the menu shows that the reset held: 10/10 balls, and the level stays 1
        // after a miss.
        Game.Do("click StaticScript.ButtonOverHome", "wait 1", "click StaticScript.ButtonMenuSinglePlay", "wait 3");
        Assert.Equal("10/10", Game.Text("txtBall"));
        Game.Shoot("hit OutSide");
        Assert.Equal(1, StaticScript.level);
    }

    [Fact]
    public void EveryFourthGameOverAsksForARating()
    {
        Game.Play("AllBall=1", "Rate=3", "Continue=1");
        Game.Shoot("hit OutSide");
        Assert.True(Game.Active("cvGameRating"));
        Assert.False(Game.Active("cvGameOver"));
        // Rate=3 plus this game over reaches the request, and the saved counter goes back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Rate"));
        string output = Game.Do("click StaticScript.ButtonRate", "wait 1");
        Assert.Contains("[Application] OpenURL market://details?id=" + Application.identifier, output);
        Assert.False(Game.Active("cvGameRating"));
        Assert.True(Game.Active("cvGameOver"));

        Game.Play("AllBall=1", "Rate=3", "Continue=1");
        Game.Shoot("hit OutSide", "click StaticScript.ButtonRateClose", "wait 1");
        Assert.False(Game.Active("cvGameRating"));
        Assert.True(Game.Active("cvGameOver"));
    }
}

/*
 * Checks how each stage is set up: the banner and touch delay, the ball's band and aim-dot count,
 * and the saved ball position reused after a restart.
 */
using System;
using UnityEngine;
using Xunit;

public class StageTests
{
    [Fact]
    public void J2_StartingAStagePlacesTheBallInItsBandAndTurnsTouchOnAfterTheBanner()
    {
        Game.Start();
        // Touch stays off while the STAGE banner shows and is on 3 s after play starts.
        Game.Do("wait 3", "click StaticScript.ButtonMenuSinglePlay", "wait 1");
        Assert.Equal("STAGE 1", Game.Text("txtStage"));
        Assert.False(StaticScript.isTouch);
        Game.Do("wait 2");
        Assert.False(Game.Active("cvGameStart"));
        Assert.True(StaticScript.isTouch);
        Vector3 ball = Game.Position("Ball");
        Assert.InRange(ball.x, -3.7f, -1.4f);
        Assert.InRange(ball.y, -1.7f, 1.4f);
        Assert.Equal("10/10", Game.Text("txtBall"));
        Assert.Equal("10", Game.Text("txtBallLeft"));
        // The ball's position is saved to Posball as two-decimal x and y joined by "x", for
        // example "-2.50x0.75".
        Assert.Equal(string.Format("{0:0.00}x{1:0.00}", ball.x, ball.y), PlayerPrefs.GetString("Posball"));
        // When a gem spawns, it lies at least 0.5 to the left of the ball.
        if (Game.Active("objGem"))
        {
            Assert.True(Game.Position("objGem").x <= ball.x - 0.5f);
        }

        // A restart from the saved prefs file puts the ball back at the saved x.
        Game.Start(prefsFile: Game.PrefsFile);
        Game.Do("wait 3", "click StaticScript.ButtonMenuSinglePlay", "wait 3");
        Assert.Equal(string.Format("{0:0.00}", ball.x), string.Format("{0:0.00}", Game.Position("Ball").x));
    }

    [Theory]
    [InlineData(4, 25, -3.7f, 4.7f)]
    [InlineData(7, 10, -3.7f, 1.8f)]
    [InlineData(12, 8, -3.7f, 4.7f)]
    public void EachStageHasItsDotCountAndBand(int level, int dots, float min, float max)
    {
        // Counts the enabled aim dots among all children of line.
        Game.Play("Level=" + level);
        Transform line = Scene.Find("line").transform;
        int enabled = 0;
        for (int i = 0; i < line.childCount; i++)
        {
            enabled += line.GetChild(i).gameObject.activeSelf ? 1 : 0;
        }
        Assert.Equal(dots, enabled);
        Assert.InRange(Game.Position("Ball").x, min, max);
    }

    [Fact]
    public void StageFiveKeepsTheBallAtTheFarSides()
    {
        Game.Play("Level=5");
        for (int i = 0; i < 100; i++)
        {
            // Posball is deleted every time, so CreateBall picks a new spot instead of reusing the
            // saved one as the J2 restart does. All 100 draws must avoid the middle gap between
            // -1.4 and 1.8.
            PlayerPrefs.DeleteKey("Posball");
            Game.Get<ControllerScript>("Controller").CreateBall();
            float x = Game.Position("Ball").x;
            Assert.True(x <= -1.4f || x >= 1.8f, "x " + x);
        }
    }
}

/*
 * Covers single-player throwing: the aim line while dragging, launch velocity, capped and rejected
 * drags, and how score, combo, balls, gems and stage change when a shot passes or hits named
 * triggers. Each test starts with Game.Play and scripts the throw and its contacts with Game.Do or
 * Game.Shoot.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class ShotTests
{
    static Rigidbody2D Ball => Game.Get<Rigidbody2D>("Ball");

    /// <summary>
    /// True while any pooled sound object registered under that number is active.
    /// </summary>
    static bool Playing(int sound)
    {
        return StaticScript.lstSound.Any(s => s.Value == sound && s.Key.activeSelf);
    }

    [Fact]
    public void J3_DraggingAimsAlongTheArcAndReleaseLaunchesTheBall()
    {
        Game.Play();
        Vector3 ball = Game.Position("Ball");
        // The aim dots follow a ballistic arc from the ball. Dot 15 is the (-4.472, 2.236) launch
        // followed for 0.5 s under 9.81 gravity, with x scaled by 0.99 and y by 0.98. Its y offset
        // is (1.118 - 1.226) * 0.98, about -0.106.
        Game.Do("down 960 540", "drag 1260 390");
        Assert.True(Game.Active("line"));
        Assert.Equal(ball.x, Game.Position("lineDot0").x, 3);
        Assert.Equal(ball.x + (-4.472f * 0.5f - 0) * 0.99f, Game.Position("lineDot15").x, 2);
        Assert.Equal(ball.y + (2.236f * 0.5f - 9.81f * 0.125f) * 0.98f, Game.Position("lineDot15").y, 2);
        // Release hides the line, starts physics with the reversed drag and plays sound 7.
        Game.Do("up");
        Assert.True(Ball.simulated);
        Assert.Equal(-4.47f, Ball.velocity.x, 2);
        Assert.Equal(2.24f, Ball.velocity.y, 2);
        Assert.True(Playing(7));
        Assert.False(Game.Active("line"));
    }

    [Theory]
    [InlineData("drag 1060 540")]
    [InlineData("drag 660 390")]
    public void AShortOrLeftwardDragLaunchesNothingAndGivesTheTouchBack(string drag)
    {
        Game.Play();
        // Neither a 100 px rightward drag nor a leftward drag launches the ball. Touch is given
        // back, so a normal shot still works afterwards.
        Game.Do("down 960 540", drag, "up");
        Assert.False(Ball.simulated);
        Assert.True(StaticScript.isDoneTouched);
        Game.Shoot();
        Assert.True(Ball.simulated);
    }

    [Fact]
    public void TheLaunchDistanceIsClampedAtTheScreensLimit()
    {
        Game.Play();
        // A 1050 px rightward drag is capped, which gives a flat -35 instead of a speed that grows
        // with the distance.
        Game.Do("down 960 540", "drag 2010 540", "up");
        Assert.Equal(-35f, Ball.velocity.x, 2);
        Assert.Equal(0f, Ball.velocity.y, 2);
    }

    [Fact]
    public void J4_ACleanShotScoresTwiceTheComboAndEarnsABall()
    {
        Game.Play("AllBall=8");
        // A shot through Check and Duoi that hits nothing else scores 2, raises combo to 2 and
        // earns a ball (8 to 9). Duoi then plays 4, 5 or 6 with 7 queued, and every value is
        // saved.
        Game.Shoot("wait 1", "pass Check", "pass Duoi", "hit OutSide");
        Assert.Equal(2, StaticScript.score);
        Assert.Equal(9, StaticScript.allBall);
        Assert.Equal(2, StaticScript.combo);
        Assert.Equal("+2", Game.Text("objEffScore"));
        Assert.True(Game.Active("objEffPerfect"));
        Spine.AnimationState duoi = Game.Get<SkeletonAnimation>("Duoi").AnimationState;
        Assert.Contains(duoi.GetCurrent(0).Name, new[] { "4", "5", "6" });
        Assert.Equal("7", duoi.Queue(0).Single().Name);
        Assert.True(Playing(5));
        Assert.Equal(2, PlayerPrefs.GetInt("Score"));
        Assert.Equal(2, PlayerPrefs.GetInt("Best"));
        Assert.Equal(2, PlayerPrefs.GetInt("Combo"));
        Assert.Equal(9, PlayerPrefs.GetInt("AllBall"));
        Assert.Equal(9, PlayerPrefs.GetInt("BallLeft"));
        Assert.True(Game.Active("Ball"));
        Assert.False(Ball.simulated);
    }

    [Fact]
    public void ShotResultsFollowTheComboAndBallRules()
    {
        Game.Play("Combo=3", "AllBall=10", "Score=5");
        // Touching Tren on the way scores only the combo (5 + 3 = 8). Combo still rises to 4, but
        // no ball is earned.
        Game.Shoot("hit Tren", "pass Check", "pass Duoi", "hit OutSide");
        Assert.Equal(8, StaticScript.score);
        Assert.Equal(4, StaticScript.combo);
        Assert.Equal(10, StaticScript.allBall);
        // A miss scores nothing, costs a ball (10 to 9), shows -1 and resets combo to 1.
        Game.Shoot("hit OutSide");
        Assert.Equal(8, StaticScript.score);
        Assert.Equal(9, StaticScript.allBall);
        Assert.Equal(1, StaticScript.combo);
        Assert.Equal("-1", Game.Text("txtBallAdd"));
        Assert.Equal(1, PlayerPrefs.GetInt("Combo"));
    }

    [Fact]
    public void PassingTheGemAddsOne()
    {
        // The gem appears on some layouts only, so the stage is restarted up to 20 times until it
        // shows.
        for (int i = 0; i < 20 && !Game.Active("objGem"); i++)
        {
            Game.Play();
        }
        Game.Shoot("pass objGem");
        Assert.Equal(1, StaticScript.gem);
        Assert.Equal(1, PlayerPrefs.GetInt("Gem"));
        Assert.Equal("1", Game.Text("txtGem"));
        // After 1 s the gem is gone, so passing it again reports no contact.
        Game.Do("wait 1");
        Assert.Contains("no contact with objGem", Game.Do("pass objGem"));
    }

    [Fact]
    public void TheTenthShotMovesToTheNextStage()
    {
        Game.Play("BallLeft=1");
        // Using the stage's last ball moves to stage 2 with 10 balls. Touch stays off during the 3
        // s banner, and the ball lands in the stage 2 band.
        Game.Shoot("hit OutSide");
        Assert.Equal(2, StaticScript.level);
        Assert.Equal(10, StaticScript.ballLeft);
        Assert.Equal("STAGE 2", Game.Text("txtStage"));
        Assert.False(StaticScript.isTouch);
        Game.Do("wait 3");
        Assert.True(StaticScript.isTouch);
        Assert.InRange(Game.Position("Ball").x, -3.7f, 1.8f);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
    }
}

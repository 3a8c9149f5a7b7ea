/*
 * Covers the pause menu, the sound toggle and its pool, and scene effects that hide, fade or turn
 * on a timer. Each test starts a new game with Game.Start or Game.Play and moves time forward with
 * "wait" commands.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseTests
{
    [Fact]
    public void J6_PauseResumeReplayHomeAndSound()
    {
        Game.Play("Score=9", "Level=2");
        // Game.Shoot while paused must leave the ball unsimulated, so throws are blocked under the
        // pause panel.
        Game.Do("click StaticScript.ButtonPlayPause objCvPlay");
        Assert.True(Game.Active("cvGamePause"));
        Game.Shoot();
        Assert.False(Game.Get<Rigidbody2D>("Ball").simulated);
        // Resuming shows an interstitial and gives touch back within 1 s.
        Assert.Contains("[Ads] interstitial Show", Game.Do("click StaticScript.ButtonPauseResume", "wait 1"));
        Assert.False(Game.Active("cvGamePause"));
        Assert.True(StaticScript.isTouch);

        Game.Do("click StaticScript.ButtonPlayPause objCvPlay");
        // Replay also shows an interstitial and resets to stage 1 with score 0 and 10 balls,
        // discarding Score=9 and Level=2. The ball is placed back in the stage 1 band.
        Assert.Contains("[Ads] interstitial Show", Game.Do("click StaticScript.ButtonPauseReplay"));
        Assert.Equal(new[] { 1, 0, 10 }, new[] { StaticScript.level, StaticScript.score, StaticScript.allBall });
        Assert.Equal("STAGE 1", Game.Text("txtStage"));
        Assert.InRange(Game.Position("Ball").x, -3.7f, -1.4f);

        // The 3 s wait lets the stage banner pass before pausing again; Home then returns to the
        // menu.
        Game.Do("wait 3", "click StaticScript.ButtonPlayPause objCvPlay", "click StaticScript.ButtonPauseHome", "wait 1");
        Assert.True(Game.Active("cvGameMenu"));
        Assert.False(Game.Active("cvGamePause"));

        // The menu toggle sets Sound to 1, swaps both sound icons and leaves no pooled sound
        // active. The pause toggle then sets it back to 0.
        Game.Do("click StaticScript.ButtonMenuSound objSound0");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("sprSounds0", Game.Get<Image>("objSound0").sprite.name);
        Assert.Equal("sprSounds2", Game.Get<Image>("objSound1").sprite.name);
        Assert.DoesNotContain(StaticScript.lstSound.Keys, s => s.activeSelf);
        Game.Do("click StaticScript.ButtonPauseSound");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("sprSounds3", Game.Get<Image>("objSound2").sprite.name);
        // A restart from the saved prefs file keeps the setting, which reads back as soundVol 0.
        Game.Start(prefsFile: Game.PrefsFile);
        Assert.Equal(0, StaticScript.soundVol);
    }

    [Fact]
    public void J16_SoundsArePooledByTypeAndReusedOnceTheirClipEnds()
    {
        Game.Start();
        // Two requests for sound 3 while the first is still playing make two pooled objects. Both
        // go inactive within 1.1 s, and a third request reuses one instead of adding to the pool.
        StaticScript.AddSound(3);
        StaticScript.AddSound(3);
        GameObject[] pool = StaticScript.lstSound.Where(s => s.Value == 3).Select(s => s.Key).ToArray();
        Assert.Equal(2, pool.Length);
        Assert.All(pool, s => Assert.True(s.activeInHierarchy));
        Game.Do("wait 1.1");
        Assert.All(pool, s => Assert.False(s.activeSelf));
        StaticScript.AddSound(3);
        Assert.Equal(2, StaticScript.lstSound.Count(s => s.Value == 3));
        Assert.Single(pool, s => s.activeSelf);
    }

    [Fact]
    public void J17_PopupsHideLightsFadeAndEffectsTurn()
    {
        Game.Start();
        Game.Do("wait 3");
        // Once turned on by hand, the reward warning hides itself between 1.9 and 2.1 s later.
        GameObject popup = Scene.Find("objWarningReward");
        popup.SetActive(true);
        Game.Do("wait 1.9");
        Assert.True(popup.activeSelf);
        Game.Do("wait 0.2");
        Assert.False(popup.activeSelf);

        GameObject light = Scene.Find("perfectLight");
        // Activating the perfect effect brings up perfectLight, partly faded at 0.1 s and
        // destroyed by 0.3 s. Assert.False relies on a destroyed Unity object converting to false.
        Scene.Find("objEffPerfect").SetActive(true);
        Game.Do("wait 0.1");
        Assert.InRange(light.GetComponent<Light>().intensity, 0.6f, 1.4f);
        Game.Do("wait 0.2");
        Assert.False(light);

        GameObject effect = Scene.Find("effOpenGift");
        // After 1 s the gift effect has turned to a z angle of 90 degrees.
        effect.SetActive(true);
        Game.Do("wait 1");
        Assert.Equal(90f, effect.transform.eulerAngles.z, 0);
    }

    [Theory]
    [InlineData(3, -3.7f, -1.4f, 50)]
    [InlineData(20, -0.6f, 4.8f, 35)]
    [InlineData(45, -1.7f, 4.8f, 15)]
    public void J18_RandomPosBallUsesTheWiderBands(int level, float min, float max, int dots)
    {
        // In each row, RandomPosBall for that stage places the ball in its band and enables that
        // many of the first 50 aim dots. txtBall reads x10 and sits 0.7 below the ball.
        Game.Play("Level=" + level);
        Game.Do("click ControllerScript.RandomPosBall");
        Vector3 ball = Game.Position("Ball");
        Assert.InRange(ball.x, min, max);
        Assert.Equal("x10", Game.Text("txtBall"));
        Assert.Equal(ball.y - 0.7f, Game.Position("txtBall").y, 3);
        Transform line = Scene.Find("line").transform;
        Assert.Equal(dots, Enumerable.Range(0, 50).Count(i => line.GetChild(i).gameObject.activeSelf));
    }
}

/*
 * Checks what the main menu's buttons send outward: leaderboard scores, the store rating page,
 * shares from both game-over panels and the no-ads button. The results are read from the log lines
 * Game.Do returns and from saved prefs.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void J10_LeaderboardRateShareAndNoAds()
    {
        Game.Start(prefs: new[] { "Best=321", "Win=4" });
        Game.Do("wait 3");
        // Best and Win from the prefs are reported to their two boards before the board opens. The
        // multiplayer game-over button also reports Win.
        string output = Game.Do("click StaticScript.ButtonMenuLeaderboard objSound0");
        Assert.Contains("[PlayGames] ReportScore 321 to LEADERBOARD_BEST_ID", output);
        Assert.Contains("[PlayGames] ReportScore 4 to LEADERBOARD_WIN_ID", output);
        Assert.Contains("[PlayGames] ShowLeaderboardUI", output);
        Assert.Contains("[PlayGames] ReportScore 4 to LEADERBOARD_WIN_ID", Game.Do("click StaticScript.ButtonMultiOverLeaderboard"));

        // Rating opens the store page for this app's identifier and stores rate=1.
        Assert.Contains("[Application] OpenURL market://details?id=" + Application.identifier, Game.Do("click StaticScript.ButtonMenuRate objSound0"));
        Assert.Equal(1, PlayerPrefs.GetInt("rate"));

        foreach (string share in new[] { "ButtonOverShare", "ButtonMultiOverShare" })
        {
            output = Game.Do("click StaticScript." + share);
            Assert.Contains("[Android] android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, Super sport Basketball Dunk Shoot game", output);
            Assert.Contains("id=" + Application.identifier, output);
            Assert.Contains("[Android] com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser)", output);
        }

        // The no-ads click is checked only through the clicked object: 0.2 s later its x scale
        // differs from its starting scale.
        Vector3 scale = Scene.Find("objBallSingle").transform.localScale;
        Game.Do("click StaticScript.ButtonMenuNoAds objBallSingle", "wait 0.2");
        Assert.NotEqual(scale.x, Scene.Find("objBallSingle").transform.localScale.x);
    }
}

/*
 * Tests of start-up. They check a splash of over a second, then the menu with saved progress,
 * loaded ads and Play Games active. They also check camera size and canvas match by screen shape,
 * and the one-time wipe of saved prefs on a first run.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void J1_LaunchShowsTheMenuAfterTheSplashWithSavedProgressAndScreenSettings()
    {
        Game.Start("2160x1080", null, "Best=12345", "Gem=7");
        Game.Do("wait 1");
        Assert.True(Game.Active("Loading"));
        Assert.False(Game.Active("cvGameMenu"));
        Game.Do("wait 2");
        Assert.Null(Scene.Find("Loading"));
        Assert.True(Game.Active("cvGameMenu"));
        Assert.Equal("12.345", Game.Text("txtBest"));
        Assert.Equal("7", Game.Text("txtGemMenu"));
        Assert.Equal(3.6f, Camera.main.orthographicSize);
        Assert.Equal(1f, Game.Get<CanvasScaler>("cvPlay").matchWidthOrHeight);
        Assert.Equal(5.625f, StaticScript.distanceMax, 3);
        Assert.True(StaticScript.videoAds.IsLoaded());
        Assert.True(StaticScript.fullAds.IsLoaded());
        Assert.IsType<PlayGamesPlatform>(Social.Active);
        Assert.Equal(Environment.MachineName, PhotonNetwork.playerName);
    }

    [Theory]
    [InlineData("1024x768", 4.9f, 0f)]
    [InlineData("1920x1280", 4.5f, 0f)]
    [InlineData("1800x1080", 3.9f, 0f)]
    public void CameraSizeAndCanvasMatchFollowTheScreenShape(string size, float camera, float match)
    {
        Game.Start(size);
        // 4:3 gives 4.9, 3:2 gives 4.5 and 5:3 gives 3.9, and the first test's 2:1 gives 3.6: the
        // wider the screen, the smaller the size.
        Assert.Equal(camera, Camera.main.orthographicSize);
        Assert.Equal(match, Game.Get<CanvasScaler>("cvPopup").matchWidthOrHeight);
    }

    [Fact]
    public void FirstRunWipesWhatWasSavedOnlyOnce()
    {
        string file = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(file, "Best\tint\t99\n");
        // A file of its own skips the helper's clear=1, so this start counts as a first run and
        // wipes the saved Best of 99.
        Game.Start(prefsFile: file);
        Assert.Equal(0, StaticScript.best);
        PlayerPrefs.SetInt("Best", 50);
        Game.Start(prefsFile: file);
        // With the same file the second start is not a first run, so the Best of 50 set in between
        // survives.
        Assert.Equal(50, StaticScript.best);
    }
}

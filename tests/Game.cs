// Test helper: starts the host's scene with its own PlayerPrefs file and runs host commands,
// returning what they print.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    /// <summary>A closed local port: with no web stand-in running, requests fail at once and stay
    /// on this machine.</summary>
    public const string Offline = "http://127.0.0.1:1";

    public static string PrefsFile { get; private set; }

    /// <summary>The tests choose where requests go, whatever the shell has set.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void GoOffline()
    {
        Environment.SetEnvironmentVariable("WWW_REDIRECT", Offline);
    }

    /// <summary>A new start; prefs are "Key=value" pairs written before it (ints where they parse).</summary>
    public static void Start(string size = "1920x1080", string prefsFile = null, params string[] prefs)
    {
        string[] wh = size.Split('x');
        Screen.currentResolution = new Resolution { width = int.Parse(wh[0]), height = int.Parse(wh[1]) };
        PrefsFile = prefsFile ?? Path.GetTempFileName();
        PlayerPrefs.UseFile(PrefsFile);
        if (prefsFile == null)
        {
            PlayerPrefs.SetInt("clear", 1);
        }
        foreach (string[] pair in prefs.Select(p => p.Split('=')))
        {
            if (int.TryParse(pair[1], out int number))
            {
                PlayerPrefs.SetInt(pair[0], number);
            }
            else
            {
                PlayerPrefs.SetString(pair[0], pair[1]);
            }
        }
        Capture(Scene.Build);
    }

    /// <summary>Runs host commands and returns their output; a script's exception fails the test.</summary>
    public static string Do(params string[] commands)
    {
        return Capture(() => Array.ForEach(commands, Commands.Run));
    }

    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("[Exception]", output.ToString());
        return output.ToString();
    }

    /// <summary>Starts a stage from the menu and waits until the ball is placed.</summary>
    public static void Play(params string[] prefs)
    {
        Start(prefs: prefs);
        Do("wait 3", "click StaticScript.ButtonMenuSinglePlay", "wait 3");
    }

    /// <summary>Launches the ball with a drag up and to the right, then runs the commands that follow.</summary>
    public static string Shoot(params string[] then)
    {
        return Do(new[] { "down 960 540", "drag 1260 390", "up" }.Concat(then).ToArray());
    }

    public static T Get<T>(string name) where T : class
    {
        return Scene.Find(name).GetComponent<T>();
    }

    public static string Text(string name)
    {
        return Get<UnityEngine.UI.Text>(name).text;
    }

    public static bool Active(string name)
    {
        return Scene.Find(name).activeInHierarchy;
    }

    public static Vector3 Position(string name)
    {
        return Scene.Find(name).transform.position;
    }
}

/// <summary>The web's stand-in, started in-process on a free port, with the game's requests
/// redirected to it while a test runs; an apps file of the test's own may be given.</summary>
public sealed class Web : IDisposable
{
    readonly Microsoft.AspNetCore.Builder.WebApplication app;

    public Web(params string[] appsRows)
    {
        string[] args = { "--urls", "http://127.0.0.1:0" };
        if (appsRows.Length > 0)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "name,id,title,rating,featured,banner,icon,video\n" + string.Join("\n", appsRows));
            args = args.Concat(new[] { "--apps", file }).ToArray();
        }
        app = WebServer.Start(args);
        Environment.SetEnvironmentVariable("WWW_REDIRECT", app.Urls.First());
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("WWW_REDIRECT", Game.Offline);
        app.StopAsync().Wait();
    }
}

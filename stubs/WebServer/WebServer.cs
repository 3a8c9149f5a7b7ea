// Stand-in for the web that the game reads (time server, promotion list, video look-up, images),
// on the framework's own server. Start it with --urls http://127.0.0.1:8089 and start the game
// with WWW_REDIRECT=http://127.0.0.1:8089; --apps FILE serves another promotion list.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

public static class WebServer
{
    // A blank 64x32 PNG.
    static readonly byte[] placeholder = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAEAAAAAgCAYAAACinX6EAAAAHklEQVR42u3BAQ0AAADCoPdPbQ8HFAAAAAAAAADwbiAgAAGwRW23AAAAAElFTkSuQmCC");

    public static void Main(string[] args)
    {
        Start(args).WaitForShutdown();
    }

    /// <summary>Starts the server and returns it running.</summary>
    public static WebApplication Start(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        string apps = builder.Configuration["apps"] ?? Path.Combine(AppContext.BaseDirectory, "apps.csv");
        WebApplication app = builder.Build();
        // The real current Unix time in microseconds.
        app.MapGet("/actualtime.cgi", () => Results.Text("<timestamp time=\"" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 1000 + "\" delay=\"0\"/>", "text/xml"));
        // The list without its trailing line breaks.
        app.MapGet("/apps/pub", () => Results.Text(File.ReadAllText(apps).TrimEnd('\r', '\n'), "text/csv"));
        // A page URL with a video id after its host gives that video's file; any other is not found.
        app.MapGet("/extract", (string url) => url != null && Regex.IsMatch(url, "^https?://[^/]+/.+")
            ? Results.Text("{\"playback_url\": \"" + url + ".mp4\"}", "application/json")
            : Results.NotFound());
        app.MapGet("/{**path}", (string path) => path.EndsWith(".png") || path.EndsWith(".jpg") ? Results.Bytes(placeholder, "image/png") : Results.NotFound());
        app.Start();
        return app;
    }
}

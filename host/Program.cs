// The start: builds the scene, then reads commands on standard input until its end.
// dotnet run --project host [-- WxH]; PlayerPrefs go to the file named by PLAYERPREFS.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            string[] size = args[0].ToLowerInvariant().Split('x');
            Screen.currentResolution = new Resolution { width = int.Parse(size[0]), height = int.Parse(size[1]) };
        }
        PlayerPrefs.UseFile(Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt");
        Scene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
    }
}

// Stand-in for Google Play Games, the sign-in and leaderboard service: it answers at once with
// an empty user name and prints each call with "[PlayGames]".
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public ILocalUser localUser => this;
        /// <summary>
        /// The user name is always empty here, whereas the real plugin gives the signed-in player's
        /// name.
        /// </summary>
        public string userName => string.Empty;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            Console.WriteLine("[PlayGames] InitializeInstance");
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Console.WriteLine("[PlayGames] Activate");
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("[PlayGames] Authenticate");
            // Reports success at once without any sign-in, where the real call can fail.
            callback(true);
        }

        public void SetDefaultLeaderboardForUI(string leaderboardId)
        {
            Console.WriteLine("[PlayGames] SetDefaultLeaderboardForUI " + leaderboardId);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("[PlayGames] ShowLeaderboardUI");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[PlayGames] ReportScore " + score + " to " + board);
            callback(true);
        }
    }
}

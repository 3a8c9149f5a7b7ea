// Stand-in for Unity's Social API: the active platform (set by Play Games' Activate), the local
// user and score reports, all handed on to that platform.
using System;

namespace UnityEngine
{
    public interface ILocalUser
    {
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The scripts name this namespace and use nothing from it.
    internal static class SceneManager
    {
    }
}

namespace UnityEngine.Networking
{
    // The scripts name this namespace and use nothing from it.
    internal static class UnityWebRequest
    {
    }
}

// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms and UnityEngine.Social): Social forwards
// to the active platform, which is null until a platform activates itself (GooglePlayGames).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>The platform Social forwards to; null until one is activated.</summary>
        public static ISocialPlatform Active { get; set; }

        /// <summary>The active platform's user, or null when no platform is active.</summary>
        public static ILocalUser localUser => Active?.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active == null)
            {
                Debug.Log("Social: no active platform, score not reported");
                callback?.Invoke(false);
                return;
            }
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            if (Active == null)
            {
                Debug.Log("Social: no active platform, no leaderboard to show");
                return;
            }
            Active.ShowLeaderboardUI();
        }
    }
}

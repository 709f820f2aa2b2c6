// Stand-in for the Google Play Games plugin (GooglePlayGames): Activate makes the one platform the
// active Social platform; its local user signs in when asked; ReportScore keeps the best score per
// leaderboard id (while signed in) and answers true; ShowLeaderboardUI logs the kept scores.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static readonly PlayGamesPlatform _platform = new PlayGamesPlatform();

        private readonly LocalUser _localUser = new LocalUser();
        private readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();

        private PlayGamesPlatform()
        {
        }

        /// <summary>Makes the platform the one behind Social and answers it.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = _platform;
            return _platform;
        }

        /// <summary>Stand-in only: as on a new device: no platform active, nobody signed in, no scores kept.</summary>
        public static void Reset()
        {
            Social.Active = null;
            _platform._localUser.authenticated = false;
            _platform._bestScores.Clear();
        }

        /// <summary>Stand-in only: the best score kept for that leaderboard id, or null when none was reported.</summary>
        public static long? BestScore(string leaderboardId)
        {
            return _platform._bestScores.TryGetValue(leaderboardId, out var score) ? score : (long?)null;
        }

        public ILocalUser localUser => _localUser;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_localUser.authenticated)
            {
                Debug.Log("Play Games: not signed in, score " + score + " for " + board + " not reported");
                callback?.Invoke(false);
                return;
            }

            if (!_bestScores.TryGetValue(board, out var best) || score > best)
            {
                _bestScores[board] = score;
            }
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            var scores = _bestScores.Select(pair => pair.Key + "=" + pair.Value);
            Debug.Log("Play Games: leaderboards " + string.Join(", ", scores));
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }
    }
}

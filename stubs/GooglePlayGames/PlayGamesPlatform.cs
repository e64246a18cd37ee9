// Stand-in for the Google Play Games service (GooglePlayGames). No Google account or server is
// reached: sign-in always succeeds for a local player, and the leaderboards and achievements are kept
// in memory; the leaderboard and achievements screens are written to the log.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Successes are above zero, failures at zero or below.
    /// </summary>
    public enum ResponseStatus
    {
        Timeout = -1,
        Failure = 0,
        Success = 1
    }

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
        static PlayGamesPlatform instance;

        readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public bool authenticated { get; private set; }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        internal static void Reset()
        {
            instance = null;
            Social.Active = null;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        /// <summary>
        /// Keeps the best score of each board.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated && (!bestScores.TryGetValue(board, out long best) || score > best)) bestScores[board] = score;
            callback(authenticated);
        }

        public void ReportProgress(string achievementID, double achievementProgress, Action<bool> callback)
        {
            if (authenticated) progress[achievementID] = achievementProgress;
            callback(authenticated);
        }

        public void ShowLeaderboardUI()
        {
            foreach (var board in bestScores) Debug.Log("Leaderboard " + board.Key + ": " + board.Value);
        }

        public void ShowAchievementsUI()
        {
            foreach (var achievement in progress) Debug.Log("Achievement " + achievement.Key + ": " + achievement.Value + "%");
        }
    }
}

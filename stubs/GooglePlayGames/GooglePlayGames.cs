// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): Activate makes it
// Social.Active; Authenticate succeeds as a local player; scores and achievements sent are kept.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public sealed class PlayGamesClientConfiguration
    {
        public sealed class Builder
        {
            public Builder RequestEmail() => this;
            public Builder RequestServerAuthCode(bool forceRefresh) => this;
            public Builder RequestIdToken() => this;
            public Builder AddOauthScope(string scope) => this;
            public Builder EnableSavedGames() => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
        /// <summary>
        /// Read nowhere in this stub; in the plugin it turns on debug logging.
        /// </summary>
        public static bool DebugLogEnabled;
        /// <summary>
        /// The configuration is dropped here, so the builder's requests have no effect; the plugin
        /// applies them.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config) { }
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public readonly List<string> Shown = new List<string>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;
        public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
        public void ReportScore(long score, string board, Action<bool> callback) { Scores[board] = score; callback(authenticated); }
        public void ReportProgress(string id, double progress, Action<bool> callback) { Achievements[id] = progress; callback(authenticated); }
        public void ShowAchievementsUI() { Shown.Add("achievements"); Debug.Log("Achievements shown"); }
        public void ShowLeaderboardUI(string board) { Shown.Add(board); Debug.Log("Leaderboard shown: " + board); }
    }
}

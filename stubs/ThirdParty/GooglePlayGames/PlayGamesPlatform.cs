// Stand-in for Google Play Games (namespaces GooglePlayGames and GooglePlayGames.BasicApi): the
// platform behind UnityEngine.Social. Written from src/GPGSController.cs, src/GameController.cs,
// src/GameServiceMenu.cs, src/Loading.cs and src/BossFightEntryPopup.cs.
//
// - Activate() makes the platform Social.Active.
// - Sign-in is to one local stand-in player (id "local-player", name "Local Player"). An
//   interactive Authenticate succeeds while the network is reachable
//   (Application.internetReachability) and fails when it is not. A silent one (Authenticate(cb,
//   true)) succeeds only if the player signed in before on this device and has not signed out
//   since: that is remembered in the file "gpgs_signed_in" in Application.persistentDataPath.
//   SignOut really signs out (and forgets it).
// - Scores (the best per leaderboard) and achievement progress (100 = unlocked) are kept in
//   memory and logged; while signed out they are refused (callback false). LoadScores gives the
//   player's own score on that board, if any. The leaderboard and achievement UIs are logged
//   lines listing what they would show.
// - SavedGame is the local saved-game client (see SavedGame.cs).
// Answers come on a later frame, as from the real service.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public class PlayGamesClientConfiguration
    {
        private bool savedGamesEnabled;

        internal bool SavedGamesEnabled { get { return savedGamesEnabled; } }

        public class Builder
        {
            private bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
                config.savedGamesEnabled = savedGames;
                return config;
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public const string PlayerId = "local-player";
        public const string PlayerName = "Local Player";

        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().Build();

        public static bool DebugLogEnabled = false;

        private PlayGamesLocalUser user;
        private bool authenticated = false;
        private ISavedGameClient savedGameClient;
        private Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private Dictionary<string, DateTime> bestScoreDates = new Dictionary<string, DateTime>();
        private Dictionary<string, double> achievementProgress = new Dictionary<string, double>();

        private PlayGamesPlatform()
        {
            user = new PlayGamesLocalUser(this);
            savedGameClient = new LocalSavedGameClient(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Log("activated");
            return Instance;
        }

        private static void Log(string message)
        {
            Debug.Log("[GPGS stand-in] " + message);
        }

        private static string SignedInFile
        {
            get { return Path.Combine(Application.persistentDataPath, "gpgs_signed_in"); }
        }

        #region Sign-in
        public ILocalUser localUser { get { return user; } }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void Authenticate(Action<bool> callback)
        {
            Authenticate(callback, false);
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            SdkCallbackQueue.Post(() =>
            {
                bool success;
                if (authenticated)
                    success = true;
                else if (silent)
                    success = File.Exists(SignedInFile);
                else
                    success = Application.internetReachability != NetworkReachability.NotReachable;
                if (success && !authenticated)
                {
                    authenticated = true;
                    try
                    {
                        Directory.CreateDirectory(Application.persistentDataPath);
                        File.WriteAllText(SignedInFile, PlayerId);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("[GPGS stand-in] could not remember the sign-in: " + e.Message);
                    }
                    Log("signed in as " + PlayerId);
                }
                else if (!success)
                {
                    Log(silent ? "silent sign-in failed (not signed in before)" : "sign-in failed (network not reachable)");
                }
                if (callback != null)
                    callback(success);
            });
        }

        public void Authenticate(ILocalUser unused, Action<bool> callback)
        {
            Authenticate(callback, false);
        }

        public void SignOut()
        {
            authenticated = false;
            if (File.Exists(SignedInFile))
                File.Delete(SignedInFile);
            Log("signed out");
        }
        #endregion

        #region Scores and achievements
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = authenticated;
            if (ok)
            {
                long best;
                if (!bestScores.TryGetValue(board, out best) || score > best)
                {
                    bestScores[board] = score;
                    bestScoreDates[board] = DateTime.Now;
                }
                Log("score " + score + " reported to leaderboard " + board);
            }
            else
            {
                Log("score " + score + " for leaderboard " + board + " refused: not signed in");
            }
            if (callback != null)
                SdkCallbackQueue.Post(() => callback(ok));
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = authenticated;
            if (ok)
            {
                double before;
                if (!achievementProgress.TryGetValue(achievementID, out before) || progress > before)
                    achievementProgress[achievementID] = progress;
                Log("achievement " + achievementID + " progress " + progress + (progress >= 100 ? " (unlocked)" : ""));
            }
            else
            {
                Log("achievement " + achievementID + " refused: not signed in");
            }
            if (callback != null)
                SdkCallbackQueue.Post(() => callback(ok));
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            List<IScore> scores = new List<IScore>();
            long best;
            if (authenticated && bestScores.TryGetValue(leaderboardID, out best))
                scores.Add(new PlayGamesScore(leaderboardID, best, bestScoreDates[leaderboardID]));
            IScore[] result = scores.ToArray();
            SdkCallbackQueue.Post(() => callback(result));
        }

        public void ShowLeaderboardUI()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, long> pair in bestScores)
                lines.Add(pair.Key + "=" + pair.Value);
            Log("leaderboards UI: " + (lines.Count == 0 ? "no scores" : string.Join(", ", lines.ToArray())));
        }

        public void ShowAchievementsUI()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, double> pair in achievementProgress)
                lines.Add(pair.Key + "=" + pair.Value + "%");
            Log("achievements UI: " + (lines.Count == 0 ? "no achievements" : string.Join(", ", lines.ToArray())));
        }
        #endregion

        public ISavedGameClient SavedGame
        {
            get
            {
                if (!configuration.SavedGamesEnabled)
                    Debug.LogError("[GPGS stand-in] saved games used without EnableSavedGames() in the configuration");
                return savedGameClient;
            }
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        private PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public void Authenticate(Action<bool> callback)
        {
            platform.Authenticate(callback, false);
        }

        public bool authenticated { get { return platform.IsAuthenticated(); } }

        public string id { get { return platform.IsAuthenticated() ? PlayGamesPlatform.PlayerId : ""; } }

        public string userName { get { return platform.IsAuthenticated() ? PlayGamesPlatform.PlayerName : ""; } }
    }

    /// <summary>A score on a leaderboard; the stand-in player is alone on every board, so rank 1.</summary>
    public class PlayGamesScore : IScore
    {
        internal PlayGamesScore(string board, long score, DateTime date)
        {
            leaderboardID = board;
            value = score;
            this.date = date;
        }

        public string leaderboardID { get; set; }
        public long value { get; set; }
        public string userID { get { return PlayGamesPlatform.PlayerId; } }
        public string formattedValue { get { return value.ToString(); } }
        public DateTime date { get; private set; }
        public int rank { get { return 1; } }
    }
}

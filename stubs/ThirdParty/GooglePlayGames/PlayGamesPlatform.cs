// Stand-in for Google Play Games (GooglePlayGames, .BasicApi, .BasicApi.SavedGame), the platform behind
// UnityEngine.Social once Activate runs. Sign-in is to the local player "local-player": an interactive one
// succeeds while the network is reachable; a silent one only if the player signed in on this device and has
// not signed out since (file "gpgs_signed_in" in persistentDataPath). Best scores and achievement progress are
// kept in memory and logged. Saved games are files "<name>.save" (+ ".meta": description, played time) in
// GAME_CLOUD_DIR (default <persistentDataPath>/cloud). The save picker answers with the newest saved game, or,
// with none, as a player closing it (UserClosedUI). Answers come a frame later; signed out: AuthenticationError.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus { SavedGameSelected, UserClosedUI, AuthenticationError }

    public enum SavedGameRequestStatus { Success, AuthenticationError, BadInputError }

    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public class SavedGameMetadataUpdate
    {
        internal string description;
        internal TimeSpan? playedTime;

        public class Builder
        {
            private SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedDescription(string description) { update.description = description; return this; }
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { update.playedTime = playedTime; return this; }
            /// <summary>
            /// The cover image is dropped: only the description and played time reach the stored
            /// save.
            /// </summary>
            public Builder WithUpdatedPngCoverImage(byte[] pngCoverImage) { return this; }
            public SavedGameMetadataUpdate Build() { return update; }
        }
    }

    public interface ISavedGameClient
    {
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    internal class LocalSavedGame : ISavedGameMetadata
    {
        public bool IsOpen { get; set; }
        public string Filename { get; set; }
        public string Description = "";
        public TimeSpan TotalTimePlayed { get; set; }
        public DateTime LastModifiedTimestamp { get; set; }
    }

    internal class LocalSavedGameClient : ISavedGameClient
    {
        private static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_CLOUD_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Application.persistentDataPath, "cloud") : dir;
            }
        }

        /// <summary>The save of that name (an empty new one if there is none).</summary>
        private static LocalSavedGame Load(string filename, bool open)
        {
            LocalSavedGame save = new LocalSavedGame() { IsOpen = open, Filename = filename, LastModifiedTimestamp = DateTime.Now };
            string meta = Path.Combine(Folder, filename + ".meta");
            if (File.Exists(meta))
            {
                string[] lines = File.ReadAllLines(meta);
                save.Description = lines[0];
                save.TotalTimePlayed = new TimeSpan(long.Parse(lines[1]));
                save.LastModifiedTimestamp = File.GetLastWriteTime(meta);
            }
            return save;
        }

        /// <summary>Answers next frame: AuthenticationError while signed out, BadInputError for a save not open.</summary>
        private static void Answer<T>(ISavedGameMetadata mustBeOpen, Action<SavedGameRequestStatus, T> callback, Func<T> work)
        {
            SdkCallbackQueue.Post(() =>
            {
                if (!PlayGamesPlatform.Instance.IsAuthenticated())
                    callback(SavedGameRequestStatus.AuthenticationError, default(T));
                else if (mustBeOpen != null && !mustBeOpen.IsOpen)
                    callback(SavedGameRequestStatus.BadInputError, default(T));
                else
                    callback(SavedGameRequestStatus.Success, work());
            });
        }

        /// <summary>
        /// The title, the display limit and the create and delete flags are ignored; no picker is
        /// shown, and it can never offer a new save, only an existing one.
        /// </summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            SdkCallbackQueue.Post(() =>
            {
                LocalSavedGame newest = null;
                if (Directory.Exists(Folder))
                {
                    foreach (string meta in Directory.GetFiles(Folder, "*.meta"))
                    {
                        LocalSavedGame save = Load(Path.GetFileNameWithoutExtension(meta), false);
                        if (newest == null || save.LastModifiedTimestamp > newest.LastModifiedTimestamp)
                            newest = save;
                    }
                }
                if (!PlayGamesPlatform.Instance.IsAuthenticated())
                    callback(SelectUIStatus.AuthenticationError, null);
                else
                    callback(newest != null ? SelectUIStatus.SavedGameSelected : SelectUIStatus.UserClosedUI, newest);
            });
        }

        /// <summary>
        /// Source and strategy are ignored: with one local copy per name there is no conflict to
        /// resolve, and a name with no files opens as an empty new save.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Answer<ISavedGameMetadata>(null, callback, () => Load(filename, true));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            Answer<byte[]>(metadata, completedCallback, () =>
            {
                string data = Path.Combine(Folder, metadata.Filename + ".save");
                return File.Exists(data) ? File.ReadAllBytes(data) : new byte[0];
            });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Answer<ISavedGameMetadata>(metadata, callback, () =>
            {
                LocalSavedGame save = Load(metadata.Filename, false);
                string description = updateForMetadata.description ?? save.Description;
                TimeSpan played = updateForMetadata.playedTime ?? save.TotalTimePlayed;
                Directory.CreateDirectory(Folder);
                File.WriteAllBytes(Path.Combine(Folder, metadata.Filename + ".save"), updatedBinaryData);
                // Line breaks in the description become spaces so it stays on the first line of
                // the .meta file, so a description does not come back exactly as written.
                File.WriteAllLines(Path.Combine(Folder, metadata.Filename + ".meta"), new[] { description.Replace('\n', ' '), played.Ticks.ToString() });
                Debug.Log("[GPGS stand-in] saved game written: " + metadata.Filename + " (" + updatedBinaryData.Length + " bytes)");
                return Load(metadata.Filename, false);
            });
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform instance = new PlayGamesPlatform();

        public static bool DebugLogEnabled;

        private bool signedIn;
        private ISavedGameClient savedGame = new LocalSavedGameClient();
        private Dictionary<string, long> scores = new Dictionary<string, long>();
        private Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance { get { return instance; } }

        /// <summary>
        /// The configuration is ignored, so saved games answer whether or not EnableSavedGames was
        /// part of it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config) { }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        private static string SignedInFile { get { return Path.Combine(Application.persistentDataPath, "gpgs_signed_in"); } }

        private static void Log(string message) { Debug.Log("[GPGS stand-in] " + message); }

        public ISavedGameClient SavedGame { get { return savedGame; } }

        #region Sign-in (the platform is also its local user)
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return signedIn; } }
        public string id { get { return signedIn ? "local-player" : ""; } }

        public bool IsAuthenticated() { return signedIn; }

        public void Authenticate(Action<bool> callback) { Authenticate(callback, false); }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            SdkCallbackQueue.Post(() =>
            {
                bool ok = signedIn || (silent ? File.Exists(SignedInFile) : Application.internetReachability != NetworkReachability.NotReachable);
                if (ok && !signedIn)
                {
                    signedIn = true;
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(SignedInFile, "local-player");
                }
                Log(ok ? "signed in as local-player" : "sign-in failed");
                if (callback != null)
                    callback(ok);
            });
        }

        public void SignOut()
        {
            signedIn = false;
            if (File.Exists(SignedInFile))
                File.Delete(SignedInFile);
            Log("signed out");
        }
        #endregion

        #region Scores and achievements
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = signedIn;
            // The higher score is always kept as the best, whatever order the real leaderboard is
            // set to rank by.
            if (ok && (!scores.ContainsKey(board) || score > scores[board]))
                scores[board] = score;
            Log("score " + score + " for " + board + (ok ? " reported" : " refused: signed out"));
            SdkCallbackQueue.Post(() => callback(ok));
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = signedIn;
            if (ok && (!achievements.ContainsKey(achievementID) || progress > achievements[achievementID]))
                achievements[achievementID] = progress;
            Log("achievement " + achievementID + " " + progress + "%" + (ok ? " reported" : " refused: signed out"));
            SdkCallbackQueue.Post(() => callback(ok));
        }

        /// <summary>The player's best score on the board, if any (the player is alone on it).</summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            IScore[] result = signedIn && scores.ContainsKey(leaderboardID) ? new IScore[] { new Score(scores[leaderboardID]) } : new IScore[0];
            SdkCallbackQueue.Post(() => callback(result));
        }

        /// <summary>
        /// No UI appears; the call returns at once and only writes the stored values to the log.
        /// </summary>
        public void ShowLeaderboardUI() { Log("leaderboards UI: " + Describe(scores)); }

        public void ShowAchievementsUI() { Log("achievements UI: " + Describe(achievements)); }

        private static string Describe<T>(Dictionary<string, T> values)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, T> pair in values)
                lines.Add(pair.Key + "=" + pair.Value);
            return lines.Count == 0 ? "empty" : string.Join(", ", lines.ToArray());
        }

        private class Score : IScore
        {
            /// <summary>
            /// The date is when LoadScores built this entry, not when the score was reported, and
            /// the rank is fixed at 1.
            /// </summary>
            public Score(long score) { value = score; date = DateTime.Now; }
            public long value { get; set; }
            public string userID { get { return "local-player"; } }
            public DateTime date { get; private set; }
            public string formattedValue { get { return value.ToString(); } }
            public int rank { get { return 1; } }
        }
        #endregion
    }
}

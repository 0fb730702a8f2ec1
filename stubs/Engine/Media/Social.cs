// Stand-in for Unity's Social API and UnityEngine.SocialPlatforms: calls go to Social.Active, by default Unity's
// "Local" platform (a local user, scores kept in memory); the GooglePlayGames stand-in sets its own platform.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform s_Active;

        public static ISocialPlatform Active
        {
            get
            {
                if (s_Active == null)
                    s_Active = new Local();
                return s_Active;
            }
            set { s_Active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        string userID { get; }
        DateTime date { get; }
        string formattedValue { get; }
        int rank { get; }
    }

    /// <summary>Unity's platform where there is no game service: it signs in a local user.</summary>
    public class Local : ISocialPlatform
    {
        private LocalUser m_User;
        private List<Score> m_Scores = new List<Score>();

        public ILocalUser localUser
        {
            get
            {
                if (m_User == null)
                    m_User = new LocalUser(this);
                return m_User;
            }
        }

        private void Authenticate(Action<bool> callback)
        {
            m_User.authenticated = true;
            m_User.id = "1000";
            callback(true);
        }

        private bool Authenticated(Action<bool> callback)
        {
            if (localUser.authenticated)
                return true;
            Debug.LogError("You need to authenticate the local user first");
            callback(false);
            return false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // This stub only answers true, while Unity's Local platform also records the
            // achievement's progress.
            if (Authenticated(callback))
                callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Authenticated(callback))
                return;
            Score entry = new Score();
            entry.leaderboardID = board;
            entry.value = score;
            entry.userID = localUser.id;
            entry.date = DateTime.Now;
            m_Scores.Add(entry);
            callback(true);
        }

        /// <summary>The scores reported on the board, highest first.</summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            List<Score> board = m_Scores.FindAll(s => s.leaderboardID == leaderboardID);
            board.Sort((a, b) => b.value.CompareTo(a.value));
            for (int i = 0; i < board.Count; i++)
                board[i].rank = i + 1;
            callback(board.ToArray());
        }

        public void ShowAchievementsUI() { Debug.Log("ShowAchievementsUI not implemented"); }
        public void ShowLeaderboardUI() { Debug.Log("ShowLeaderboardUI not implemented"); }

        private class LocalUser : ILocalUser
        {
            private Local m_Platform;

            public LocalUser(Local platform) { m_Platform = platform; }

            public void Authenticate(Action<bool> callback) { m_Platform.Authenticate(callback); }
            public bool authenticated { get; set; }
            public string id { get; set; } = "0";
        }

        private class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string userID { get; set; }
            public DateTime date { get; set; }
            public string formattedValue { get { return value.ToString(); } }
            public int rank { get; set; }
        }
    }
}

// Stand-in for Unity's Social API and UnityEngine.SocialPlatforms: Social passes every call to the
// active platform. The default platform is Unity's "Local" one: it signs in a local user and keeps the
// scores and achievement progress reported in memory. The GooglePlayGames stand-in replaces it by
// setting Social.Active.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform s_Active;

        /// <summary>The platform the calls go to (the local one unless another is set).</summary>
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

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            Active.LoadScores(leaderboardID, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; set; }
        long value { get; set; }
        string userID { get; }
        DateTime date { get; }
        string formattedValue { get; }
        int rank { get; }
    }

    /// <summary>Unity's default platform where there is no game service: a local user and in-memory scores.</summary>
    public class Local : ISocialPlatform
    {
        private LocalUser m_LocalUser;
        private Dictionary<string, List<Score>> m_Scores = new Dictionary<string, List<Score>>();
        private Dictionary<string, double> m_Achievements = new Dictionary<string, double>();

        public ILocalUser localUser
        {
            get
            {
                if (m_LocalUser == null)
                    m_LocalUser = new LocalUser(this);
                return m_LocalUser;
            }
        }

        /// <summary>Signs the local user in (as Unity's local platform, "Lerpz").</summary>
        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            LocalUser local = (LocalUser)user;
            local.m_Authenticated = true;
            local.m_UserName = "Lerpz";
            local.m_ID = "1000";
            if (callback != null)
                callback(true);
        }

        private bool VerifyUser()
        {
            if (localUser.authenticated)
                return true;
            Debug.LogError("You need to authenticate the local user first");
            return false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!VerifyUser())
            {
                if (callback != null)
                    callback(false);
                return;
            }
            m_Achievements[achievementID] = progress;
            if (callback != null)
                callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!VerifyUser())
            {
                if (callback != null)
                    callback(false);
                return;
            }
            List<Score> scores;
            if (!m_Scores.TryGetValue(board, out scores))
            {
                scores = new List<Score>();
                m_Scores[board] = scores;
            }
            scores.Add(new Score(board, score, localUser.id, DateTime.Now));
            if (callback != null)
                callback(true);
        }

        /// <summary>The scores reported on the board, highest first, ranked.</summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            if (!VerifyUser())
            {
                if (callback != null)
                    callback(new IScore[0]);
                return;
            }
            List<Score> scores;
            if (!m_Scores.TryGetValue(leaderboardID, out scores))
                scores = new List<Score>();
            scores.Sort((a, b) => b.value.CompareTo(a.value));
            IScore[] result = new IScore[scores.Count];
            for (int i = 0; i < scores.Count; i++)
            {
                scores[i].m_Rank = i + 1;
                result[i] = scores[i];
            }
            if (callback != null)
                callback(result);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("ShowAchievementsUI not implemented");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("ShowLeaderboardUI not implemented");
        }

        private class LocalUser : ILocalUser
        {
            private Local m_Platform;
            internal bool m_Authenticated;
            internal string m_UserName = "Uninitialized";
            internal string m_ID = "0";

            public LocalUser(Local platform)
            {
                m_Platform = platform;
            }

            public void Authenticate(Action<bool> callback)
            {
                m_Platform.Authenticate(this, callback);
            }

            public bool authenticated { get { return m_Authenticated; } }
            public string userName { get { return m_UserName; } }
            public string id { get { return m_ID; } }
        }

        private class Score : IScore
        {
            internal int m_Rank;

            public Score(string leaderboardID, long value, string userID, DateTime date)
            {
                this.leaderboardID = leaderboardID;
                this.value = value;
                this.userID = userID;
                this.date = date;
            }

            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string userID { get; private set; }
            public DateTime date { get; private set; }
            public string formattedValue { get { return value.ToString(); } }
            public int rank { get { return m_Rank; } }
        }
    }
}

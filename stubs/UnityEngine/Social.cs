// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): a local platform that signs in a local user and keeps reported progress and scores.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Only these members are named; the default 0, which an unset leaderboard scope holds, is
    /// Global or Today in Unity but has no name here.
    /// </summary>
    public enum UserScope { FriendsOnly = 1 }
    public enum TimeScope { AllTime = 2 }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public interface IScore
    {
        long value { get; }
        string userID { get; }
    }

    public interface ILeaderboard
    {
        string id { set; }
        UserScope userScope { set; }
        TimeScope timeScope { set; }
        bool loading { get; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // The local platform: everything reported is kept in memory for this run.
    public class Local : ISocialPlatform
    {
        class User : ILocalUser
        {
            public string userName { get { return "Player"; } }
            public string id { get { return "local"; } }
            public Texture2D image { get { return null; } }
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }

        // The Play Games stand-in lists its achievements as these too.
        public class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed { get { return percentCompleted >= 100; } }
        }

        class Score : IScore
        {
            public string board;
            public long value { get; set; }
            public string userID { get; set; }
        }

        class Leaderboard : ILeaderboard
        {
            public Local platform;
            public string id { get; set; }
            /// <summary>
            /// User and time scope are stored, but the scores list below ignores them.
            /// </summary>
            public UserScope userScope { get; set; }
            public TimeScope timeScope { get; set; }
            /// <summary>
            /// This is always false, and LoadScores answers at once without fetching, whereas Unity
            /// reports true while a load is in flight.
            /// </summary>
            public bool loading { get { return false; } }
            // No round trip: the board reads the platform's kept scores as they stand.
            public IScore[] scores { get { return platform.scores.FindAll(s => s.board == id).ToArray(); } }
            public void LoadScores(Action<bool> callback) { callback?.Invoke(true); }
        }

        readonly User user = new User();
        readonly List<Achievement> achievements = new List<Achievement>();
        readonly List<Score> scores = new List<Score>();

        public ILocalUser localUser { get { return user; } }
        public void SignOut() { user.authenticated = false; }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achievement a = achievements.Find(x => x.id == achievementID);
            if (a == null) achievements.Add(a = new Achievement { id = achievementID });
            a.percentCompleted = progress;
            Debug.Log("Social: achievement " + achievementID + " at " + progress + "%");
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Score s = scores.Find(x => x.board == board && x.userID == user.id);
            if (s == null) scores.Add(s = new Score { board = board, userID = user.id, value = score });
            else if (score > s.value) s.value = score;
            Debug.Log("Social: score " + score + " on " + board);
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback) { callback?.Invoke(achievements.ToArray()); }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            callback?.Invoke(Array.IndexOf(userIDs, user.id) >= 0 ? new IUserProfile[] { user } : new IUserProfile[0]);
        }

        public ILeaderboard CreateLeaderboard() { return new Leaderboard { platform = this }; }
        public void ShowAchievementsUI() { Debug.Log("Social: achievements shown"); }
        public void ShowLeaderboardUI() { Debug.Log("Social: leaderboards shown"); }
    }
}

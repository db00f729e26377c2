// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): the active platform and the calls
// the game makes. Before a platform is activated the local one answers, with no signed-in user.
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
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    internal sealed class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return false; } }
        /// <summary>
        /// Authentication always fails here, whereas Unity's own local platform reports success.
        /// </summary>
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active = new LocalPlatform();

        public static ISocialPlatform Active
        {
            get { return active; }
            set { active = value ?? new LocalPlatform(); }
        }

        public static ILocalUser localUser { get { return active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI()
        {
            active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            active.ShowLeaderboardUI();
        }
    }
}

// Stand-in for Google Play Games' PlayGamesPlatform: the sign-in service as Unity's social
// platform. Signing in succeeds as a local player; achievements and scores are kept in memory and
// every call is printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// Serves as Unity's social platform through one lazily created instance. Signing in only sets
    /// a flag on the local user, and achievement progress and each leaderboard's best score stay in
    /// dictionaries, where the real plugin sends them to Google Play Games servers. A report made
    /// while signed out passes false to its callback and is dropped.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform sInstance;
        static bool sDebugLogEnabled = false;

        readonly LocalUser mLocalUser = new LocalUser();
        readonly Dictionary<string, double> mAchievements = new Dictionary<string, double>();
        readonly Dictionary<string, long> mScores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new PlayGamesPlatform();
                }
                return sInstance;
            }
        }

        public static bool DebugLogEnabled
        {
            get { return sDebugLogEnabled; }
            set { sDebugLogEnabled = value; }
        }

        // Makes this the platform behind UnityEngine.Social.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return mLocalUser; }
        }

        public void SignOut()
        {
            mLocalUser.signedIn = false;
            Debug.Log("Play Games: signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!mLocalUser.signedIn)
            {
                Debug.Log("Play Games: achievement " + achievementID + " not reported (not signed in)");
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            mAchievements[achievementID] = progress;
            if (progress >= 100.0)
            {
                Debug.Log("Play Games: achievement " + achievementID + " unlocked");
            }
            else
            {
                Debug.Log("Play Games: achievement " + achievementID + " progress " + progress);
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!mLocalUser.signedIn)
            {
                Debug.Log("Play Games: score " + score + " not posted (not signed in)");
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            long best;
            if (!mScores.TryGetValue(board, out best) || score > best)
            {
                mScores[board] = score;
            }
            Debug.Log("Play Games: score " + score + " posted to leaderboard " + board);
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ShowAchievementsUI()
        {
            // Only prints a count, where the real plugin opens the achievements screen.
            Debug.Log("Play Games: achievements screen shown (" + mAchievements.Count + " reported)");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games: leaderboard screen shown (" + mScores.Count + " boards)");
        }

        // The player of this device: signing in always succeeds.
        class LocalUser : ILocalUser
        {
            public bool signedIn;

            public bool authenticated
            {
                get { return signedIn; }
            }

            public void Authenticate(Action<bool> callback)
            {
                signedIn = true;
                Debug.Log("Play Games: signed in as the local player");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}

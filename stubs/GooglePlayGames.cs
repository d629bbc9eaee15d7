// Stand-in for Google Play Games: signs in the account the host names; keeps game data in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static string DeviceAccount;
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        static readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        static readonly SortedDictionary<string, long> kept = new SortedDictionary<string, long>();

        public ILocalUser localUser => user;

        internal static void Log(string s)
        {
            if (DebugLogEnabled)
                Debug.Log("PlayGames: " + s);
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config) => Log("initialized");

        public static void Activate()
        {
            Log("activated");
            Social.Active = Instance;
        }

        public static void Reset()
        {
            user.acc = DeviceAccount = null;
            DebugLogEnabled = false;
            kept.Clear();
            if (Social.Active == Instance)
                Social.Active = null;
        }

        public void SignOut()
        {
            Log("signed out");
            user.acc = null;
        }

        // Keys are "account|kind name": kept per account.
        void Keep(string key, Func<long, long> f, Action<bool> callback)
        {
            string k = user.acc + "|" + key;
            if (user.acc == null)
                Log(key + ": nobody signed in");
            else
            {
                kept.TryGetValue(k, out long v);
                Log(key + "=" + (kept[k] = f(v)));
            }
            callback?.Invoke(user.acc != null);
        }

        public void IncrementAchievement(string id, int steps, Action<bool> callback) => Keep("achievement " + id + " steps", v => v + steps, callback);

        public void UnlockAchievement(string id, Action<bool> callback) => Keep("achievement " + id + " unlocked", v => 1, callback);

        /// <summary>
        /// Keeps only the best score in memory for the signed-in account, unlike the real plugin,
        /// which submits it to the leaderboard service.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback) => Keep("leaderboard " + board + " best", v => Math.Max(v, score), callback);

        void Show(string kind)
        {
            string p = user.acc + "|" + kind;
            Debug.Log("PlayGames: " + kind + "s of " + user.acc + ": " + string.Join(", ", kept.Where(e => e.Key.StartsWith(p)).Select(e => e.Key.Substring(p.Length - kind.Length) + "=" + e.Value)));
        }

        /// <summary>
        /// Writes the kept achievements to the log instead of opening the Play Games screen.
        /// </summary>
        public void ShowAchievementsUI() => Show("achievement");

        public void ShowLeaderboardUI() => Show("leaderboard");
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        internal string acc;

        public bool authenticated => acc != null;
        public string userName => acc?.Split('@')[0];
        public string Email => acc == null || acc.Contains('@') ? acc : acc + "@gmail.com";
        public string id => acc?.Aggregate(14695981039346656037, (h, c) => (h ^ c) * 1099511628211UL).ToString();

        public string GetIdToken() => acc == null ? null : "token-" + id;

        /// <summary>
        /// Signs in whatever account DeviceAccount names, with no prompt; the real plugin signs in
        /// through Google Play services.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            acc = string.IsNullOrEmpty(PlayGamesPlatform.DeviceAccount) ? null : PlayGamesPlatform.DeviceAccount;
            PlayGamesPlatform.Log("authenticate: " + (acc ?? "no account on the device"));
            callback?.Invoke(acc != null);
        }
    }
}

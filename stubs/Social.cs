// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and the Google
// Play Games service behind it (GooglePlayGames): the local player signs in on the next frame, or is
// refused when sign-in is declined; the leaderboard and achievements are kept in a file, so the same
// player finds them on a new phone; an empty achievement id is refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        string formattedValue { get; }
    }

    class Entry : IAchievement, IScore
    {
        public string id { get; set; }
        public bool completed { get; set; }
        public string userID { get; set; }
        public long value { get; set; }
        public string formattedValue => value.ToString();
    }

    public class LocalUser
    {
        /// <summary>
        /// The id is always "player" here, unlike the platform, where it is the signed-in account's
        /// own id.
        /// </summary>
        public string id => "player";
        public bool authenticated { get; internal set; }
        public void Authenticate(Action<bool> callback) => Engine.Later(() => callback(authenticated = !Social.declined));
    }
}

namespace UnityEngine
{
    public static class Social
    {
        internal static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        internal static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public static LocalUser localUser { get; private set; } = new LocalUser();
        internal static bool declined;
        static string path;

        /// <summary>A new session of the player whose service state the file holds.</summary>
        internal static void Reset(string file)
        {
            achievements.Clear();
            scores.Clear();
            localUser = new LocalUser();
            declined = false;
            path = file;
            if (File.Exists(file))
                foreach (var entry in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(e => e.Length == 3))
                    if (entry[0] == "score") scores[entry[1]] = long.Parse(entry[2], CultureInfo.InvariantCulture);
                    else achievements[entry[1]] = double.Parse(entry[2], CultureInfo.InvariantCulture);
        }

        static void Save() => File.WriteAllLines(path, scores.Select(s => "score\t" + s.Key + "\t" + s.Value.ToString(CultureInfo.InvariantCulture))
            .Concat(achievements.Select(a => "achievement\t" + a.Key + "\t" + a.Value.ToString("R", CultureInfo.InvariantCulture))));

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = localUser.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok) { achievements[achievementID] = Math.Max(progress, achievements.GetValueOrDefault(achievementID)); Save(); }
            callback(ok);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated) { scores[board] = Math.Max(score, scores.GetValueOrDefault(board)); Save(); }
            callback(localUser.authenticated);
        }

        /// <summary>
        /// Gives at most one entry, the local player's best, unlike the real service, which lists
        /// other players too.
        /// </summary>
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) =>
            callback(scores.TryGetValue(leaderboardID, out var best) ? new IScore[] { new Entry { userID = localUser.id, value = best } } : new IScore[0]);

        public static void LoadAchievements(Action<IAchievement[]> callback) =>
            callback(achievements.Select(a => (IAchievement)new Entry { id = a.Key, completed = a.Value >= 100 }).ToArray());
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() => this;
            public Builder RequireGooglePlus() => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using UnityEngine;

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();
        /// <summary>
        /// Returns Instance as it stands, null before InitializeInstance, and does not set
        /// Social.Active as the real Activate does.
        /// </summary>
        public static PlayGamesPlatform Activate() => Instance;

        /// <summary>
        /// Writes one line to Engine.Out naming the board and the stored best, instead of opening
        /// the native leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId) =>
            Engine.Out.WriteLine("leaderboard " + leaderboardId + ": " + (Social.scores.TryGetValue(leaderboardId, out var best) ? Social.localUser.id + " " + best : "no scores"));
    }
}

// Stand-in for Unity's engine: Social, the platform's sign-in, leaderboards and achievements kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser user = new LocalUser();
        static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
        static readonly Dictionary<string, string> names = new Dictionary<string, string>();
        static readonly List<string> achievements = new List<string>();

        public static LocalUser localUser => user;

        // Keeps each user id's best score (and its name) on the board.
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                if (!boards.TryGetValue(board, out var b)) boards[board] = b = new Dictionary<string, long>();
                b[user.id] = b.TryGetValue(user.id, out var best) && best > score ? best : score;
                names[user.id] = user.userName;
            }
            callback?.Invoke(user.authenticated);
        }

        // Best first, ranked 1..n.
        public static void LoadScores(string board, Action<IScore[]> callback) =>
            callback(user.authenticated && boards.TryGetValue(board, out var b)
                ? b.OrderByDescending(p => p.Value).Select((p, i) => (IScore)new Score(p.Value, p.Key, i + 1)).ToArray()
                : new IScore[0]);

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            names[user.id] = user.userName;
            callback(user.authenticated
                ? userIDs.Where(names.ContainsKey).Select(id =>
                {
                    var p = new UserProfile();
                    p.SetUserID(id);
                    p.SetUserName(names[id]);
                    return (IUserProfile)p;
                }).ToArray()
                : new IUserProfile[0]);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // The progress value is ignored, so any report records the achievement. On Unity's
            // platforms, 100 marks it complete.
            if (user.authenticated && !achievements.Contains(achievementID)) achievements.Add(achievementID);
            callback?.Invoke(user.authenticated);
        }

        /// <summary>
        /// Prints the recorded achievement ids to the console instead of opening the platform's UI.
        /// </summary>
        public static void ShowAchievementsUI() => Console.Out.WriteLine("Achievements: " + string.Join(", ", achievements));

        internal static void Clear()
        {
            user = new LocalUser();
            boards.Clear();
            names.Clear();
            achievements.Clear();
        }

        class Score : IScore
        {
            public Score(long value, string userID, int rank)
            {
                this.value = value;
                this.userID = userID;
                this.rank = rank;
            }
            public long value { get; }
            public string userID { get; }
            public int rank { get; }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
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
        long value { get; }
        string userID { get; }
        int rank { get; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        public string userName { get; private set; }
        public string id { get; private set; }
        public void SetUserName(string name) => userName = name;
        public void SetUserID(string id) => this.id = id;
    }

    public class LocalUser : UserProfile, ILocalUser
    {
        public LocalUser()
        {
            SetUserID(Environment.UserName);
            SetUserName(Environment.UserName);
        }

        public bool authenticated { get; private set; }

        // Succeeds while the network is reachable.
        public void Authenticate(Action<bool> callback)
        {
            authenticated = Application.internetReachability != NetworkReachability.NotReachable;
            callback(authenticated);
        }
    }
}

// Stand-in for the Combu social platform: its client (CombuManager, User, News, Mail, scores and
// achievements) and its server, held in memory. Callbacks answer at once from the stored data.
// The host side (Seed*) adds accounts, news and achievement definitions. Not game logic.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Combu
{
    public enum eContactType { Friend, Ignore }
    public enum eMailList { Received, Sent }

    class Account
    {
        public long id;
        public string userName, password, email, resetCode;
        public Dictionary<string, object> customData = new Dictionary<string, object>();
        public List<(Account who, eContactType type)> contacts = new List<(Account, eContactType)>();
        public Dictionary<string, int> progress = new Dictionary<string, int>();
    }

    public class CombuManager : MonoBehaviour
    {
        public const string version = "stand-in";
        public static bool isInitialized { get; private set; }
        public static CombuPlatform platform { get; } = new CombuPlatform();
        static User user = new User();
        public static User localUser { get { return user; } internal set { user = value; } }

        internal static List<Account> accounts = new List<Account>();
        internal static List<News> news = new List<News>();
        internal static List<Mail> mails = new List<Mail>();
        internal static List<(string id, string title, int goal)> achievements = new List<(string, string, int)>();
        internal static Dictionary<string, Dictionary<Account, long>> scores = new Dictionary<string, Dictionary<Account, long>>();

        void Start() { isInitialized = true; }

        internal static Account Signed { get { return localUser.authenticated ? accounts.FirstOrDefault(a => a.id == localUser.id) : null; } }
        internal static Account Named(string name) { return accounts.FirstOrDefault(a => string.Equals(a.userName, name, StringComparison.OrdinalIgnoreCase)); }

        public static void ResetServer()
        {
            isInitialized = false; user = new User();
            accounts.Clear(); news.Clear(); mails.Clear(); achievements.Clear(); scores.Clear();
        }

        public static void SeedAccount(string userName, string password, string email = "")
        {
            accounts.Add(new Account { id = accounts.Count + 1, userName = userName, password = password, email = email });
        }
        public static void SeedNews(string subject, string message, DateTime date) { news.Add(new News { subject = subject, message = message, date = date }); }
        public static void SeedAchievement(string id, string title, int goal) { achievements.Add((id, title, goal)); }
    }

    public class CombuPlatform
    {
        public void Authenticate<T>(string userName, string password, Action<bool, string> callback) where T : User, new()
        {
            var account = CombuManager.Named(userName);
            if (account == null || account.password != password) { callback(false, "Invalid username or password"); return; }
            var signed = new T();
            signed.Load(account);
            signed.authenticated = true;
            CombuManager.localUser = signed;
            callback(true, "");
        }

        public void Logout(Action callback)
        {
            CombuManager.localUser = new User();
            callback?.Invoke();
        }

        public void ReportScore(string score, string leaderboardId, string userName, Action<bool> callback)
        {
            var account = CombuManager.Signed;
            if (account == null || !long.TryParse(score, out long value)) { callback(false); return; }
            if (!CombuManager.scores.TryGetValue(leaderboardId, out var board)) CombuManager.scores[leaderboardId] = board = new Dictionary<Account, long>();
            board[account] = board.TryGetValue(account, out long best) ? Math.Max(best, value) : value;
            callback(true);
        }

        public void LoadScores(string leaderboardId, int page, int countPerPage, Action<IScore[]> callback)
        {
            CombuManager.scores.TryGetValue(leaderboardId, out var board);
            var ranked = (board ?? new Dictionary<Account, long>()).OrderByDescending(p => p.Value)
                .Select((p, i) => new Score { rank = i + 1, value = p.Value, user = User.From(p.Key) });
            callback(ranked.Skip((page - 1) * countPerPage).Take(countPerPage).ToArray());
        }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            var account = CombuManager.Signed;
            if (account == null || !CombuManager.achievements.Any(a => a.id == id)) { callback(false); return; }
            account.progress[id] = account.progress.GetValueOrDefault(id) + (int)progress;
            callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            var account = CombuManager.Signed;
            callback(CombuManager.achievements.Select(a =>
            {
                int done = account?.progress.GetValueOrDefault(a.id) ?? 0;
                return new Achievement
                {
                    id = a.id, title = a.title, finished = done / a.goal,
                    completed = done >= a.goal, percentCompleted = Math.Min(1.0, (double)done / a.goal)
                };
            }).ToArray());
        }
    }

    public class Score : IScore
    {
        public int rank;
        public long value;
        public User user;
    }

    public class Achievement : IAchievement
    {
        public string id, title;
        public bool completed;
        public double percentCompleted;
        public int finished;
    }

    public class User
    {
        public long id;
        public string userName = "", password = "", email = "";
        public bool authenticated;
        public Dictionary<string, object> customData = new Dictionary<string, object>();
        public User[] friends = new User[0];

        internal void Load(Account a)
        {
            id = a.id; userName = a.userName; password = a.password; email = a.email;
            customData = new Dictionary<string, object>(a.customData);
        }
        internal static User From(Account a) { var u = new User(); u.Load(a); u.password = ""; return u; }

        /// <summary>Registers a new account, or saves the signed-in one.</summary>
        public void Update(Action<bool, string> callback)
        {
            var account = authenticated ? CombuManager.Signed : null;
            if (account == null)
            {
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password)) { callback(false, "Username and password are required"); return; }
                if (CombuManager.Named(userName) != null) { callback(false, "The username is already in use"); return; }
                CombuManager.SeedAccount(userName, password, email);
                account = CombuManager.accounts.Last();
                id = account.id;
            }
            else
            {
                var other = CombuManager.Named(userName);
                if (string.IsNullOrEmpty(userName) || other != null && other != account) { callback(false, "The username is not available"); return; }
                account.userName = userName; account.email = email;
            }
            account.customData = new Dictionary<string, object>(customData);
            callback(true, "");
        }

        public void ChangePassword(string newPassword, Action<bool, string> callback)
        {
            var account = authenticated ? CombuManager.Signed : null;
            if (account == null || string.IsNullOrEmpty(newPassword)) { callback(false, "Not signed in or empty password"); return; }
            account.password = password = newPassword;
            callback(true, "");
        }

        public void LoadFriends(eContactType contactType, Action<bool> callback)
        {
            var account = CombuManager.Signed;
            friends = account == null ? new User[0] : account.contacts.Where(c => c.type == contactType).Select(c => From(c.who)).ToArray();
            callback(account != null);
        }

        public void AddContact(string username, eContactType contactType, Action<bool, string> callback)
        {
            var account = CombuManager.Signed;
            var other = CombuManager.Named(username);
            if (account == null || other == null || other == account) { callback(false, "User not found"); return; }
            account.contacts.RemoveAll(c => c.who == other);
            account.contacts.Add((other, contactType));
            callback(true, "");
        }

        public void RemoveContact(string username, Action<bool, string> callback)
        {
            var account = CombuManager.Signed;
            bool removed = account != null && account.contacts.RemoveAll(c => string.Equals(c.who.userName, username, StringComparison.OrdinalIgnoreCase)) > 0;
            callback(removed, removed ? "" : "Contact not found");
        }

        public static void Exists(string username, string email, Action<bool, string> callback)
        {
            callback(CombuManager.Named(username) != null || !string.IsNullOrEmpty(email) && CombuManager.accounts.Any(a => a.email == email), "");
        }

        /// <summary>Issues a reset code; it is logged, as if mailed to the account.</summary>
        public static void ResetPassword(string username, Action<bool, string> callback)
        {
            var account = CombuManager.Named(username);
            if (account == null) { callback(false, "User not found"); return; }
            account.resetCode = UnityEngine.Random.Range(100000, 1000000).ToString();
            Debug.Log("Mail to " + account.userName + ": your reset code is " + account.resetCode);
            callback(true, "");
        }

        public static void ChangePassword(long id, string username, string code, string newPassword, Action<bool, string> callback)
        {
            var account = CombuManager.Named(username);
            if (account == null || account.resetCode == null || account.resetCode != code || string.IsNullOrEmpty(newPassword)) { callback(false, "Invalid reset code"); return; }
            account.password = newPassword; account.resetCode = null;
            callback(true, "");
        }
    }

    public class CombuDemoUser : User { }

    public class News
    {
        public string subject, message;
        public DateTime date;

        public static void Load(int page, int limit, Action<News[], int, int, string> callback)
        {
            var list = CombuManager.news.OrderByDescending(n => n.date).ToList();
            callback(list.Skip((page - 1) * limit).Take(limit).ToArray(), list.Count, (list.Count + limit - 1) / limit, "");
        }
    }

    public class Mail
    {
        public long id;
        public User fromUser;
        public DateTime sendDate;
        public string subject, message;
        internal Account from, to;

        public static void Load(eMailList list, int page, int limit, Action<Mail[], int, int, string> callback)
        {
            var account = CombuManager.Signed;
            var mine = CombuManager.mails.Where(m => account != null && (list == eMailList.Received ? m.to : m.from) == account)
                .OrderByDescending(m => m.id).ToList();
            callback(mine.Skip((page - 1) * limit).Take(limit).ToArray(), mine.Count, (mine.Count + limit - 1) / limit, "");
        }

        public static void Send(string[] toUsernames, string subject, string message, bool isPublic, Action<bool, string> callback)
        {
            var account = CombuManager.Signed;
            if (account == null) { callback(false, "Not signed in"); return; }
            var recipients = toUsernames.Select(n => (n, CombuManager.Named(n.Trim()))).ToList();
            var unknown = recipients.FirstOrDefault(r => r.Item2 == null);
            if (unknown.n != null) { callback(false, "User " + unknown.n.Trim() + " not found"); return; }
            foreach (var r in recipients)
                CombuManager.mails.Add(new Mail { id = CombuManager.mails.Count + 1, from = account, to = r.Item2, fromUser = User.From(account), sendDate = DateTime.Now, subject = subject, message = message });
            callback(true, "");
        }
    }
}

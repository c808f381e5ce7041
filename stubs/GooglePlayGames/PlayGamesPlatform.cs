// Stand-in for the Google Play Games plugin: sign-in and the game's weekly leaderboards, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart { PlayerCentered, TopScores }
	public enum LeaderboardCollection { Public }
	public enum LeaderboardTimeSpan { Weekly }

	public class LeaderboardScoreData
	{
		public bool Valid;
		public IScore[] Scores = new IScore[0];
		public IScore PlayerScore;
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		// Stand-in switches (reset by ResetStandIn).
		public static bool SignInAllowed = true;
		public static bool AnswerRequests = true;
		public static string PlayerName = "PLAYER";
		public static string PlayerId = "player";
		public static List<string> Achievements = new List<string>();
		public static int AchievementsUIShown;

		class Entry { public string UserId, UserName; public long Score; }
		static readonly Dictionary<string, List<Entry>> boards = new Dictionary<string, List<Entry>>();
		static PlayGamesPlatform instance;
		readonly LocalUser user = new LocalUser();

		static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void SignOut() { user.authenticated = false; }

		// Stand-in switch: another player's weekly score (kept if higher than the stored one).
		public static void AddRow(string leaderboardId, string userId, string userName, long score)
		{
			Store(leaderboardId, userId, userName, score);
		}

		public static void ResetStandIn()
		{
			SignInAllowed = AnswerRequests = true;
			PlayerName = "PLAYER";
			PlayerId = "player";
			boards.Clear();
			Achievements.Clear();
			AchievementsUIShown = 0;
			if (instance != null)
			{
				instance.user.authenticated = false;
				instance.user.image = null;
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated)
				Store(board, PlayerId, PlayerName, score);
			callback?.Invoke(user.authenticated);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievements.Add(achievementID + ":" + progress);
			Debug.Log("PlayGames achievement " + achievementID + ":" + progress);
			callback?.Invoke(true);
		}

		public void ShowAchievementsUI() { AchievementsUIShown++; Debug.Log("PlayGames achievements UI"); }

		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
			LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			if (!AnswerRequests || !Online)
				return;
			var data = new LeaderboardScoreData { PlayerScore = new Score(PlayerId, 0, -1) };
			if (!user.authenticated)
			{
				callback(data);
				return;
			}
			List<Entry> board;
			// Ranks come from the in-memory board, highest score first, with ties kept in the
			// order they were stored; the real plugin gets ranks from the Play Games servers.
			var ranked = boards.TryGetValue(leaderboardId, out board) ? board.OrderByDescending(e => e.Score).ToList() : new List<Entry>();
			var scores = ranked.Select((e, i) => new Score(e.UserId, e.Score, i + 1)).ToList();
			int me = ranked.FindIndex(e => e.UserId == PlayerId);
			int first = 0;
			if (start == LeaderboardStart.PlayerCentered && me >= 0)
				first = Math.Max(0, Math.Min(me - rowCount / 2, scores.Count - rowCount));
			data.Valid = true;
			data.Scores = scores.Skip(first).Take(rowCount).ToArray();
			if (me >= 0)
				data.PlayerScore = scores[me];
			callback(data);
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			if (!AnswerRequests || !Online)
				return;
			// Each profile gets a blank 64×64 texture and a name from the stored boards, or the id
			// itself when no board knows it; the real plugin loads each player's own name and
			// avatar.
			callback(userIDs.Select(id => (IUserProfile)new Profile(id, NameOf(id), new Texture2D(64, 64))).ToArray());
		}

		static string NameOf(string id)
		{
			if (id == PlayerId)
				return PlayerName;
			var known = boards.Values.SelectMany(b => b).FirstOrDefault(e => e.UserId == id);
			return known != null ? known.UserName : id;
		}

		static void Store(string board, string userId, string userName, long score)
		{
			List<Entry> list;
			if (!boards.TryGetValue(board, out list))
				boards[board] = list = new List<Entry>();
			var e = list.FirstOrDefault(x => x.UserId == userId);
			if (e == null)
				list.Add(new Entry { UserId = userId, UserName = userName, Score = score });
			else
			{
				e.UserName = userName;
				e.Score = Math.Max(e.Score, score);
			}
		}

		class Score : IScore
		{
			public Score(string id, long v, int r) { userID = id; value = v; rank = r; }
			public string userID { get; set; }
			public long value { get; set; }
			public int rank { get; set; }
		}

		class Profile : IUserProfile
		{
			public Profile(string id, string name, Texture2D img) { this.id = id; userName = name; image = img; }
			public string userName { get; }
			public string id { get; }
			public Texture2D image { get; }
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public string userName { get { return PlayerName; } }
			public string id { get { return PlayerId; } }
			public Texture2D image { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				// Sign-in here needs only SignInAllowed and network reachability, with no Google
				// account or sign-in screen, unlike the real plugin.
				authenticated = SignInAllowed && Online;
				if (authenticated && image == null)
					image = new Texture2D(64, 64);
				callback?.Invoke(authenticated);
			}
		}
	}
}

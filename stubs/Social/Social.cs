// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) (not Unity): a local platform where sign-in succeeds and reports are kept.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Only Authenticate is declared here, so code holding an ILocalUser cannot read authenticated
	/// through it. Unity's ILocalUser also has authenticated, friends and the IUserProfile members.
	/// </summary>
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	/// <summary>
	/// Unity's IScore also has ReportScore(callback), but here a score can be reported only through
	/// Social.ReportScore.
	/// </summary>
	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
		DateTime date { get; }
		string formattedValue { get; }
		string userID { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
		void ReportProgress(Action<bool> callback);
	}

	internal class LocalUser : ILocalUser
	{
		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			if (callback != null) callback(true);
		}
	}

	internal class Score : IScore
	{
		public string leaderboardID { get; set; }
		public long value { get; set; }
		public DateTime date { get; internal set; }
		public string formattedValue { get { return value.ToString(); } }
		public string userID { get; internal set; }
	}

	internal class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
		public DateTime lastReportedDate { get; internal set; }

		public void ReportProgress(Action<bool> callback)
		{
			UnityEngine.Social.ReportProgress(id, percentCompleted, callback);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly LocalUser user = new LocalUser();

		/// <summary>Stand-in record (not Unity): every score reported, in order.</summary>
		public static readonly List<IScore> reportedScores = new List<IScore>();

		/// <summary>Stand-in record (not Unity): the achievements reported, by id.</summary>
		public static readonly List<IAchievement> achievements = new List<IAchievement>();

		static Social()
		{
			StandIns.FrameQueue.EngineReset += () =>
			{
				user.authenticated = false;
				reportedScores.Clear();
				achievements.Clear();
			};
		}

		public static ILocalUser localUser { get { StandIns.FrameQueue.CheckReset(); return user; } }

		public static IAchievement CreateAchievement()
		{
			return new Achievement();
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!user.authenticated)
			{
				if (callback != null) callback(false);
				return;
			}
			Achievement a = achievements.Cast<Achievement>().FirstOrDefault(x => x.id == achievementID);
			if (a == null)
			{
				a = new Achievement { id = achievementID };
				achievements.Add(a);
			}
			if (progress > a.percentCompleted) a.percentCompleted = progress;
			a.lastReportedDate = DateTime.Now;
			if (callback != null) callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null) callback(achievements.ToArray());
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated)
			{
				if (callback != null) callback(false);
				return;
			}
			reportedScores.Add(new Score { leaderboardID = board, value = score, date = DateTime.Now, userID = "local" });
			if (callback != null) callback(true);
		}

		/// <summary>The scores kept for that leaderboard, highest first.</summary>
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			IScore[] scores = reportedScores.Where(s => s.leaderboardID == leaderboardID).OrderByDescending(s => s.value).ToArray();
			if (callback != null) callback(scores);
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("[Social] leaderboard UI");
		}
	}
}

// Stand-in for VoxelBusters Cross Platform Native Plugins' game services (not VoxelBusters): sign-in succeeds, reported scores are kept per leaderboard.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public enum eLeaderboardTimeScope { ALL_TIME }

	public class Score
	{
		public string LeaderboardGlobalID;
		public long Value;
	}

	public class LocalUser
	{
		public bool IsAuthenticated { get; internal set; }

		public void Authenticate(Action<bool, string> _onCompletion)
		{
			FrameQueue.Later(1, () =>
			{
				IsAuthenticated = true;
				if (_onCompletion != null) _onCompletion(true, null);
			});
		}
	}

	public class Leaderboard
	{
		public string GlobalID;
		public int MaxResults = 25;

		/// <summary>The kept scores of this leaderboard, highest first, up to MaxResults; the local user's best as well.</summary>
		public void LoadTopScores(Action<Score[], Score, string> _onCompletion)
		{
			FrameQueue.Later(1, () =>
			{
				List<Score> scores = NPBinding.GameServices.ScoresOf(GlobalID);
				Score[] top = scores.OrderByDescending(s => s.Value).Take(MaxResults).ToArray();
				if (_onCompletion != null) _onCompletion(top, top.Length > 0 ? top[0] : null, null);
			});
		}
	}

	public class GameServices
	{
		public readonly LocalUser LocalUser = new LocalUser();

		/// <summary>Stand-in record (not VoxelBusters): every score reported, in order.</summary>
		public readonly List<Score> ReportedScores = new List<Score>();

		internal void Reset()
		{
			LocalUser.IsAuthenticated = false;
			ReportedScores.Clear();
		}

		public bool IsAvailable()
		{
			return true;
		}

		internal List<Score> ScoresOf(string leaderboardGID)
		{
			return ReportedScores.Where(s => s.LeaderboardGlobalID == leaderboardGID).ToList();
		}

		public Leaderboard CreateLeaderboardWithGlobalID(string _leaderboardGID)
		{
			return new Leaderboard { GlobalID = _leaderboardGID };
		}

		public void ReportScoreWithGlobalID(string _leaderboardGID, long _value, Action<bool, string> _onCompletion)
		{
			FrameQueue.Later(1, () =>
			{
				if (!LocalUser.IsAuthenticated)
				{
					if (_onCompletion != null) _onCompletion(false, "The user is not authenticated.");
					return;
				}
				ReportedScores.Add(new Score { LeaderboardGlobalID = _leaderboardGID, Value = _value });
				Debug.Log("[GameServices] score " + _value + " reported to " + _leaderboardGID);
				if (_onCompletion != null) _onCompletion(true, null);
			});
		}

		/// <summary>Shows the leaderboard screen (all boards when the id is null); it closes at once with no error.</summary>
		public void ShowLeaderboardUIWithGlobalID(string _leaderboardGID, eLeaderboardTimeScope _timeScope, Action<string> _onCompletion)
		{
			Debug.Log("[GameServices] leaderboard UI " + (_leaderboardGID ?? "(all)") + " " + _timeScope);
			FrameQueue.Later(1, () =>
			{
				if (_onCompletion != null) _onCompletion(LocalUser.IsAuthenticated ? null : "The user is not authenticated.");
			});
		}
	}
}

// Stand-in for the GameAnalytics Unity SDK (not GameAnalytics): each event is recorded in GameAnalytics.events and printed as one line.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Source = 1, Sink = 2 }

	public class GameAnalytics : MonoBehaviour
	{
		/// <summary>Stand-in record (not GameAnalytics): every event sent, one line each, oldest first.</summary>
		public static readonly List<string> events = new List<string>();

		static GameAnalytics()
		{
			StandIns.FrameQueue.EngineReset += () => events.Clear();
		}

		static void Record(string line)
		{
			StandIns.FrameQueue.CheckReset();
			events.Add(line);
			Debug.Log("[GameAnalytics] " + line);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Record("business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Record("resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
		}

		public static void NewDesignEvent(string eventName)
		{
			Record("design " + eventName);
		}
	}
}
